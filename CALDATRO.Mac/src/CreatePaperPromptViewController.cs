/*
 * Builds the paper-type popup of the create-paper prompt and turns the user's choice into a
 * paper-creation request. ViewDidLoad paints the view gray and makes the popup borderless and
 * green. It gives the header item at index 0 a centered white title and the items at indices 2, 3,
 * 5 and 6 left-aligned dark titles, then selects the header and hooks the popup's Activated event
 * to PaperTypeClick. PaperTypeClick ignores the header and shows an alert if no word-processor
 * versions are recorded in the app context. Otherwise it derives a creation location from the nib
 * name of the main window's content controller and a paper type from the selected item's tag, and
 * calls CreatePaper on the main window controller.
 */
using System;
using Foundation;
using AppKit;
using CoreGraphics;

namespace CALDATRO.Mac
{
    /// <summary>
    /// Exposes the class to the Objective-C runtime under this name, so a nib can instantiate it
    /// and connect the outlets below by name.
    /// </summary>
    [Register("CreatePaperPromptViewController")]
    public class CreatePaperPromptViewController : NSViewController
    {
        #region Constructors

        /// <summary>
        /// Used by the runtime when it wraps a native instance that already exists; it only runs
        /// the empty Initialize hook.
        /// </summary>
        public CreatePaperPromptViewController(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        /// <summary>
        /// Called when the controller is unarchived from a nib.
        /// </summary>
        [Export("initWithCoder:")]
        public CreatePaperPromptViewController(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        /// <summary>
        /// Creates the controller in code and loads its view from the CreatePaperPromptView nib in
        /// the main bundle.
        /// </summary>
        public CreatePaperPromptViewController() : base("CreatePaperPromptView", NSBundle.MainBundle)
        {
            Initialize();
        }

        /// <summary>
        /// Empty hook that every constructor calls, so code placed here runs on every construction
        /// path.
        /// </summary>
        void Initialize()
        {
        }
        #endregion

        public override void ViewDidLoad()
        {
            // Outlets are connected by the time ViewDidLoad runs, so the styling below can use
            // them; the base call comes first.
            base.ViewDidLoad();
            //Set background colors
            View.SetNSViewBackgroundColor(NSColor.FromRgb(236, 236, 236));
            //Add Attributed Text to Popup Buttons
            string newPaperMenuText = "Create a New Paper";
            // The header title is white, 14-point HelveticaNeue and centered. Each attribute spans
            // the whole string, from 0 to its length, which is 18 characters here.
            NSMutableAttributedString attributedNewPaperMenuLabel = new NSMutableAttributedString(newPaperMenuText);
            attributedNewPaperMenuLabel.AddAttribute(NSStringAttributeKey.ForegroundColor, NSColor.FromRgb(255, 255, 255), new NSRange(0, newPaperMenuText.Length));
            attributedNewPaperMenuLabel.AddAttribute(NSStringAttributeKey.Font, NSFont.FromFontName("HelveticaNeue", 14), new NSRange(0, newPaperMenuText.Length));
            NSMutableParagraphStyle style1 = new NSMutableParagraphStyle();
            style1.Alignment = NSTextAlignment.Center;
            attributedNewPaperMenuLabel.AddAttribute(NSStringAttributeKey.ParagraphStyle, style1, new NSRange(0, newPaperMenuText.Length));

            //Set color on NSPopUpButton
            var greenColor = NSColor.FromRgb(70, 195, 95);
            // The borderless cell and the green view background together give the popup its flat
            // green look. Both outlets must be connected, or these lines throw.
            newPaperPopupButtonCell.Bordered = false;
            drpPaperTypeSelection.SetNSViewBackgroundColor(greenColor);
            //Set Create New Paper Header
            var menu = drpPaperTypeSelection.Items();
            // Item indices are positional: 0 is the header, and 2, 3, 5 and 6 are the paper types,
            // while indices 1 and 4 are not restyled. If the items in the nib are reordered, these
            // indices and the tags read in PaperTypeClick must change too.
            menu[0].AttributedTitle = attributedNewPaperMenuLabel;
            //Select the Header so it doesn't scroll through the list when you click on the popup.
            drpPaperTypeSelection.SelectItem(menu[0]);
            //Add Paper Type Selections
            //APA Research Paper
            string APAResearchMenuText = "APA 6 Research Paper";
            // Each paper-type title uses dark gray (57, 57, 57), the same font and left alignment.
            // An index beyond the popup's item count throws when assigned.
            NSMutableAttributedString attributedAPAResearchLabel = new NSMutableAttributedString(APAResearchMenuText);
            attributedAPAResearchLabel.AddAttribute(NSStringAttributeKey.ForegroundColor, NSColor.FromRgb(57, 57, 57), new NSRange(0, APAResearchMenuText.Length));
            attributedAPAResearchLabel.AddAttribute(NSStringAttributeKey.Font, NSFont.FromFontName("HelveticaNeue", 14), new NSRange(0, APAResearchMenuText.Length));
            NSMutableParagraphStyle style2 = new NSMutableParagraphStyle();
            style2.Alignment = NSTextAlignment.Left;
            attributedAPAResearchLabel.AddAttribute(NSStringAttributeKey.ParagraphStyle, style2, new NSRange(0, APAResearchMenuText.Length));
            menu[2].AttributedTitle = attributedAPAResearchLabel;

            //APA Discussion Post
            string discPostMenuText = "APA 6 Discussion Post";
            NSMutableAttributedString attributedDiscPostLabel = new NSMutableAttributedString(discPostMenuText);
            attributedDiscPostLabel.AddAttribute(NSStringAttributeKey.ForegroundColor, NSColor.FromRgb(57, 57, 57), new NSRange(0, discPostMenuText.Length));
            attributedDiscPostLabel.AddAttribute(NSStringAttributeKey.Font, NSFont.FromFontName("HelveticaNeue", 14), new NSRange(0, discPostMenuText.Length));
            attributedDiscPostLabel.AddAttribute(NSStringAttributeKey.ParagraphStyle, style2, new NSRange(0, discPostMenuText.Length));
            menu[3].AttributedTitle = attributedDiscPostLabel;

            //MLA Research Paper
            string mlaResearchMenuText = "MLA 8 Research Paper";
            NSMutableAttributedString attributedMLAResearchLabel = new NSMutableAttributedString(mlaResearchMenuText);
            attributedMLAResearchLabel.AddAttribute(NSStringAttributeKey.ForegroundColor, NSColor.FromRgb(57, 57, 57), new NSRange(0, mlaResearchMenuText.Length));
            attributedMLAResearchLabel.AddAttribute(NSStringAttributeKey.Font, NSFont.FromFontName("HelveticaNeue", 14), new NSRange(0, mlaResearchMenuText.Length));
            // A fresh left-aligned style replaces style2 here, so the two MLA items share this one
            // and the two APA items share the first.
            style2 = new NSMutableParagraphStyle();
            style2.Alignment = NSTextAlignment.Left;
            attributedMLAResearchLabel.AddAttribute(NSStringAttributeKey.ParagraphStyle, style2, new NSRange(0, mlaResearchMenuText.Length));
            menu[5].AttributedTitle = attributedMLAResearchLabel;

            //MLA Discussion Post
            string mlaDiscPostMenuText = "MLA 8 Discussion Post";
            NSMutableAttributedString attributedMLADiscPostLabel = new NSMutableAttributedString(mlaDiscPostMenuText);
            attributedMLADiscPostLabel.AddAttribute(NSStringAttributeKey.ForegroundColor, NSColor.FromRgb(57, 57, 57), new NSRange(0, mlaDiscPostMenuText.Length));
            attributedMLADiscPostLabel.AddAttribute(NSStringAttributeKey.Font, NSFont.FromFontName("HelveticaNeue", 14), new NSRange(0, mlaDiscPostMenuText.Length));
            attributedMLADiscPostLabel.AddAttribute(NSStringAttributeKey.ParagraphStyle, style2, new NSRange(0, mlaDiscPostMenuText.Length));
            menu[6].AttributedTitle = attributedMLADiscPostLabel;

            //Wire up actions
            drpPaperTypeSelection.Activated += (sender, e) => { var button = (NSPopUpButton)sender; PaperTypeClick(button); };
        }

        //Strongly typed view accessor
        public new CreatePaperPromptView View
        {
            get
            {
                // Casts the loaded root view to the custom view class; if the nib's root view is
                // another class, the cast throws InvalidCastException.
                return (CreatePaperPromptView)base.View;
            }
        }

        /// <summary>
        /// Check app state and document creation
        /// </summary>
        private void PaperTypeClick(NSPopUpButton paperTypeButton)
        {
            // Tag 0 marks the header item, so choosing it creates nothing.
            if (drpPaperTypeSelection.SelectedItem.Tag == 0)
            {
                return;
            }
            // Paper creation needs at least one recorded word-processor version in the app
            // context. Without one, the user gets an alert and the method returns before touching
            // the main window.
            if (!PlatformExtensions.App.Context.WordVersions.HasAny)
            {
                PlatformExtensions.ShowAlert("Ummm…we can’t find Microsoft Word", "It looks like you don’t have Microsoft Word installed on this computer.  You can still use CALDATRO’s Desktop mode to create References.\n\nTo write a paper with CALDATRO, install Microsoft Word and then restart CALDATRO.");
                return;
            }

            // This is the default location; it stays FromDashboard for any content controller
            // whose nib name matches neither case below.
            var location = Enums.PaperCreationLocation.FromDashboard;
          
            var contentView = PlatformExtensions.App.Context.MainWindowController.ContentViewController;

            // The location is inferred from the screen the main window shows now: the dashboard
            // nib maps to FromDashboard and the paper list nib maps to FromList.
            switch (contentView.NibName)
            {
                case "DashboardView":
                    location = Enums.PaperCreationLocation.FromDashboard;
                    break;
                case "PaperDashboardView":
                    location = Enums.PaperCreationLocation.FromList;
                    break;
            }

            var paperType = Enums.PaperType.APA6_Paper;
            // Tags 1 to 4 select the four paper types, so tag 3 gives MLA8_Paper; any other tag
            // keeps the APA6_Paper default.
            switch (drpPaperTypeSelection.SelectedItem.Tag)
            {
                case 1:
                    paperType = Enums.PaperType.APA6_Paper;
                    break;

                case 2:
                    paperType = Enums.PaperType.APA6_DiscussionPost;
                    break;

                case 3:
                    paperType = Enums.PaperType.MLA8_Paper;
                    break;

                case 4:
                    paperType = Enums.PaperType.MLA8_DiscussionPost;
                    break;
            }

            // Both values go to the main window controller, which performs the actual creation.
            PlatformExtensions.App.Context.MainWindowController.CreatePaper(location, paperType);
        }

        [Outlet]
        AppKit.NSTextField APADiscussionPostMenuLabel { get; set; }

        [Outlet]
        AppKit.NSTextField APAResearchMenuLabel { get; set; }

        [Outlet]
        AppKit.NSPopUpButton drpPaperTypeSelection { get; set; }

        [Outlet]
        AppKit.NSTextField NewPaperMenuLabel { get; set; }

        [Outlet]
        AppKit.NSPopUpButtonCell newPaperPopupButtonCell { get; set; }

        void ReleaseDesignerOutlets()
        {
            // Each outlet is disposed only when connected and then cleared, so a repeated call
            // finds nulls and skips it.
            if (APAResearchMenuLabel != null)
            {
                APAResearchMenuLabel.Dispose();
                APAResearchMenuLabel = null;
            }

            if (drpPaperTypeSelection != null)
            {
                drpPaperTypeSelection.Dispose();
                drpPaperTypeSelection = null;
            }

            if (newPaperPopupButtonCell != null)
            {
                newPaperPopupButtonCell.Dispose();
                newPaperPopupButtonCell = null;
            }

            if (APADiscussionPostMenuLabel != null)
            {
                APADiscussionPostMenuLabel.Dispose();
                APADiscussionPostMenuLabel = null;
            }

            if (NewPaperMenuLabel != null)
            {
                NewPaperMenuLabel.Dispose();
                NewPaperMenuLabel = null;
            }
        }
    }
}
