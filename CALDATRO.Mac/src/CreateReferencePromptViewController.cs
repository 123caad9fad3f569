/*
 * Builds the reference-type popup of the create-reference prompt and forwards the user's choice to
 * the main window controller. ViewDidLoad paints the view gray, makes the popup borderless and
 * green, gives the header at index 0 a centered white title and selects it. It then hooks
 * Activated to ReferenceTypeClick and sets left-aligned dark titles on the items at indices 2 and
 * 4. ReferenceTypeClick maps item tag 1 to APA and tag 2 to MLA and calls CreateReference; any
 * other tag, including the header's, does nothing.
 */
using System;
using Foundation;
using AppKit;
using LetsMove;

namespace CALDATRO.Mac
{
    /// <summary>
    /// Registered under this name so its nib can create it and connect the two outlets.
    /// </summary>
    [Register("CreateReferencePromptViewController")]
    public class CreateReferencePromptViewController : NSViewController
    {
        #region Constructors

        /// <summary>
        /// Used by the runtime when it wraps a native instance that already exists.
        /// </summary>
        public CreateReferencePromptViewController(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public CreateReferencePromptViewController(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        /// <summary>
        /// Instances created in code load their view from the CreateReferencePromptView nib in the
        /// main bundle.
        /// </summary>
        public CreateReferencePromptViewController() : base("CreateReferencePromptView", NSBundle.MainBundle)
        {
            Initialize();
        }

        void Initialize()
        {
        }
        #endregion

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();
            View.SetNSViewBackgroundColor(NSColor.FromRgb(236,236,236));
            // The header text is 22 characters long and gets white 14-point HelveticaNeue with
            // centered alignment across its whole range.
            string newReferenceMenutext = "Create a New Reference";
            NSMutableAttributedString attributedNewReferenceLabel = new NSMutableAttributedString(newReferenceMenutext);
            attributedNewReferenceLabel.AddAttribute(NSStringAttributeKey.ForegroundColor, NSColor.FromRgb(255, 255, 255), new NSRange(0, newReferenceMenutext.Length));
            attributedNewReferenceLabel.AddAttribute(NSStringAttributeKey.Font, NSFont.FromFontName("HelveticaNeue", 14), new NSRange(0, newReferenceMenutext.Length));
            NSMutableParagraphStyle style1 = new NSMutableParagraphStyle();
            style1.Alignment = NSTextAlignment.Center;
            attributedNewReferenceLabel.AddAttribute(NSStringAttributeKey.ParagraphStyle, style1, new NSRange(0, newReferenceMenutext.Length));


            //Set color on NSPopUpButton
            var greenColor = NSColor.FromRgb(70, 195, 95);
            // The borderless cell and the green view background together style the popup; both
            // outlets must be connected when the view loads.
            newReferencePopupButtonCell.Bordered = false;
            drpReferenceTypeSelection.SetNSViewBackgroundColor(greenColor);
            //Set Create New Reference Header
            var menu = drpReferenceTypeSelection.Items();
            // Index 0 is the header and the reference types sit at indices 2 and 4. Items added or
            // moved in the nib must be matched here and in the tags read by ReferenceTypeClick.
            menu[0].AttributedTitle = attributedNewReferenceLabel;

            //Select the Header so it doesn't scroll through the list when you click on the popup.
            drpReferenceTypeSelection.SelectItem(menu[0]);

            //Wire up actions
            drpReferenceTypeSelection.Activated += (sender, e) => { var button = (NSPopUpButton)sender; ReferenceTypeClick(button); };

            //APA Reference
            string apaReferenceMenuText = "APA 6 Reference";
            // Attaching the Activated handler before these titles are set does no harm, since the
            // handler only runs on user interaction. Each type title is dark gray, 14-point and
            // left-aligned.
            NSMutableAttributedString attributedAPAReferenceLabel = new NSMutableAttributedString(apaReferenceMenuText);
            attributedAPAReferenceLabel.AddAttribute(NSStringAttributeKey.ForegroundColor, NSColor.FromRgb(57, 57, 57), new NSRange(0, apaReferenceMenuText.Length));
            attributedAPAReferenceLabel.AddAttribute(NSStringAttributeKey.Font, NSFont.FromFontName("HelveticaNeue", 14), new NSRange(0, apaReferenceMenuText.Length));
            NSMutableParagraphStyle style2 = new NSMutableParagraphStyle();
            style2.Alignment = NSTextAlignment.Left;
            attributedAPAReferenceLabel.AddAttribute(NSStringAttributeKey.ParagraphStyle, style2, new NSRange(0, apaReferenceMenuText.Length));
            menu[2].AttributedTitle = attributedAPAReferenceLabel;

            //MLA Reference
            string mlaReferenceMenuText = "MLA 8 Reference";
            NSMutableAttributedString attributedMLAReferenceLabel = new NSMutableAttributedString(mlaReferenceMenuText);
            attributedMLAReferenceLabel.AddAttribute(NSStringAttributeKey.ForegroundColor, NSColor.FromRgb(57, 57, 57), new NSRange(0, mlaReferenceMenuText.Length));
            attributedMLAReferenceLabel.AddAttribute(NSStringAttributeKey.Font, NSFont.FromFontName("HelveticaNeue", 14), new NSRange(0, mlaReferenceMenuText.Length));
            NSMutableParagraphStyle style3 = new NSMutableParagraphStyle();
            style3.Alignment = NSTextAlignment.Left;
            attributedMLAReferenceLabel.AddAttribute(NSStringAttributeKey.ParagraphStyle, style3, new NSRange(0, mlaReferenceMenuText.Length));
            menu[4].AttributedTitle = attributedMLAReferenceLabel;
        }

        //Strongly typed view accessor
        public new CreateReferencePromptView View
        {
            get
            {
                // Casts the loaded root view; a nib whose root view is another class makes this
                // throw InvalidCastException.
                return (CreateReferencePromptView)base.View;
            }
        }

        private void ReferenceTypeClick(NSPopUpButton paperTypeButton)
        {
            // The mapping uses the selected item's tag rather than its title or index, so
            // restyling the titles does not change it.
            switch (drpReferenceTypeSelection.SelectedItem.Tag)
            {
                case 1:
                    {
                        // Each case returns right after its request, and the main window
                        // controller carries out the creation for the chosen style.
                        PlatformExtensions.App.Context.MainWindowController.CreateReference(MainWindowController.ReferenceTypeSelection.APA);
                        return;
                    }
                case 2:
                    {
                        PlatformExtensions.App.Context.MainWindowController.CreateReference(MainWindowController.ReferenceTypeSelection.MLA);
                        return;
                    }
            }
        }

        [Outlet]
        AppKit.NSPopUpButton drpReferenceTypeSelection { get; set; }

        [Outlet]
        AppKit.NSPopUpButtonCell newReferencePopupButtonCell { get; set; }

        void ReleaseDesignerOutlets()
        {
            // Disposes each connected outlet and nulls it, so repeated calls skip outlets that are
            // already released.
            if (drpReferenceTypeSelection != null)
            {
                drpReferenceTypeSelection.Dispose();
                drpReferenceTypeSelection = null;
            }

            if (newReferencePopupButtonCell != null)
            {
                newReferencePopupButtonCell.Dispose();
                newReferencePopupButtonCell = null;
            }
        }
    }
}
