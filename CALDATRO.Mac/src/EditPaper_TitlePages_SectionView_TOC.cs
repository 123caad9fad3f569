/*
 * Controller for the title-page table-of-contents section. ViewDidLoad styles buttons, calls
 * SetDisplay to copy the paper's TOC settings into five heading checkboxes and two alignment
 * buttons, then attaches handlers. Add, update and delete each hide the controls and show the
 * processing label, build a PaperTableOfContents from the controls with SetTOC, and call the
 * matching PaperService method. They then restore the controls in the layout for a paper with or
 * without a TOC. _paper is the shared state: SetDisplay and SetTOC read it, the service calls
 * replace it or its TableOfContents, and calls that report no errors sync and refresh the main
 * window.
 */
using System;

using Foundation;
using AppKit;
using CALDATRO.Client;
using Serilog;
using CALDATRO.Model;

namespace CALDATRO.Mac
{
    public partial class EditPaper_TitlePage_TOCSectionViewController : NSViewController
    {
        /// <summary>
        /// Only the paper constructor sets this; DeleteTOC swaps in a reloaded copy, while AddTOC
        /// and UpdateTOC only replace its TableOfContents.
        /// </summary>
        private CALDATRO.Model.Paper _paper;

        #region Constructors

		// Called when created from unmanaged code
		public EditPaper_TitlePage_TOCSectionViewController (IntPtr handle) : base (handle)
        {
            Initialize ();
        }
		
		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public EditPaper_TitlePage_TOCSectionViewController (NSCoder coder) : base (coder)
        {
            Initialize ();
        }
        
		// Call to load from the XIB/NIB file
		public EditPaper_TitlePage_TOCSectionViewController (Paper paper) : base ("EditPaper_TitlePage_TOCSectionView", NSBundle.MainBundle)
        {
            // The handle and coder constructors leave _paper null, yet SetDisplay reads
            // _paper.IncludeTableOfContents in ViewDidLoad, so the view depends on this
            // constructor.
            _paper = paper;
            Initialize ();
        }
        
		// Shared initialization code
		void Initialize ()
        {
		}
		
		#endregion

        //strongly typed view accessor
        public new EditPaper_TitlePage_TOCSectionView View
        {
            get
            {
                return (EditPaper_TitlePage_TOCSectionView)base.View;
            }
        }

		public override void ViewDidLoad ()
		{
            this.btnAdd.StyleButton (NSColor.FromRgb (255, 255, 255), "HelveticaNeue", 14);
            this.btnDelete.StyleButton (NSColor.FromRgb (255, 255, 255), "HelveticaNeue", 14);
            this.btnUpdate.StyleButton (NSColor.FromRgb (255, 255, 255), "HelveticaNeue", 14);

            this.SetDisplay ();

            // The two alignment buttons behave as a radio pair: activating one turns it on and the
            // other off. SetTOC reads only btnLeftAlign.
            btnIndent.Activated += (sender, e) =>
            {
                btnIndent.State = NSCellStateValue.On;
                btnLeftAlign.State = NSCellStateValue.Off;
            };

            btnLeftAlign.Activated += (sender, e) =>
            {
                btnIndent.State = NSCellStateValue.Off;
                btnLeftAlign.State = NSCellStateValue.On;
            };

            btnAdd.Activated += (sender, e) =>
            {
                this.lblIndentation.Hidden = true;
                this.btnIndent.Hidden = true;
                this.btnLeftAlign.Hidden = true;
                this.btnAdd.Hidden = true;
                this.btnDelete.Hidden = true;
                this.btnUpdate.Hidden = true;
                this.lblProcessing.Hidden = false;
                this.lblTOCHelp.Hidden = true;
                this.btnLearnMore.Hidden = true;

                // The controls are copied into _paper before AddTOC, so the service receives the
                // current checkbox and alignment choices.
                _paper.TableOfContents = SetTOC ();

                AddTOC (_paper);

                this.lblProcessing.Hidden = true;
                this.lblTOCHelp.Hidden = false;
                this.btnLearnMore.Hidden = false;
                this.lblIndentation.Hidden = false;
                this.btnIndent.Hidden = false;
                this.btnLeftAlign.Hidden = false;
                // Final layout for a paper that has a TOC: add is hidden and disabled, update and
                // delete are shown.
                this.btnAdd.Enabled = false;
                this.btnAdd.Hidden = true;
                this.btnUpdate.Enabled = true;
                this.btnUpdate.Hidden = false;
                this.btnDelete.Enabled = true;
                this.btnDelete.Hidden = false;
            };

            btnUpdate.Activated += (sender, e) =>
            {
                // Unlike add and delete, update reads the controls before hiding them; hiding does
                // not change their states, so SetTOC sees the same values.
                _paper.TableOfContents = SetTOC ();

                this.lblIndentation.Hidden = true;
                this.btnIndent.Hidden = true;
                this.btnLeftAlign.Hidden = true;
                this.btnAdd.Hidden = true;
                this.btnDelete.Hidden = true;
                this.btnUpdate.Hidden = true;
                this.lblProcessing.Hidden = false;
                this.lblTOCHelp.Hidden = true;
                this.btnLearnMore.Hidden = true;

                UpdateTOC (_paper);

                this.lblProcessing.Hidden = true;
                this.lblTOCHelp.Hidden = false;
                this.btnLearnMore.Hidden = false;
                this.lblIndentation.Hidden = false;
                this.btnIndent.Hidden = false;
                this.btnLeftAlign.Hidden = false;
                this.btnAdd.Enabled = false;
                this.btnAdd.Hidden = true;
                this.btnUpdate.Enabled = true;
                this.btnUpdate.Hidden = false;
                this.btnDelete.Enabled = true;
                this.btnDelete.Hidden = false;
            };

            btnDelete.Activated += (sender, e) =>
            {
                this.lblIndentation.Hidden = true;
                this.btnIndent.Hidden = true;
                this.btnLeftAlign.Hidden = true;
                this.btnAdd.Hidden = true;
                this.btnDelete.Hidden = true;
                this.btnUpdate.Hidden = true;
                this.lblProcessing.Hidden = false;
                this.lblTOCHelp.Hidden = true;
                this.btnLearnMore.Hidden = true;

                // SetTOC also runs before deletion, so the paper passed to DeleteTOC carries the
                // IDs that SetTOC copies onto the TOC.
                _paper.TableOfContents = SetTOC ();

                DeleteTOC (_paper);

                this.lblProcessing.Hidden = true;
                this.lblTOCHelp.Hidden = false;
                this.btnLearnMore.Hidden = false;
                this.lblIndentation.Hidden = false;
                this.btnIndent.Hidden = false;
                this.btnLeftAlign.Hidden = false;
                // Final layout for a paper without a TOC: only add is shown and enabled.
                this.btnAdd.Enabled = true;
                this.btnAdd.Hidden = false;
                this.btnUpdate.Enabled = false;
                this.btnUpdate.Hidden = true;
                this.btnDelete.Enabled = false;
                this.btnDelete.Hidden = true;
            };

            btnLearnMore.Activated += (a, c) => {
                // The help article opens through the AppleScripts helper, not inside this view.
                AppleScripts.OpenHyperlink.Execute ("http://www.kb-help.example/KBArticle.aspx?ID=2207&Source=2");
            };
        }

        private void SetDisplay()
        {
            // Controls are filled from the paper only when it includes a TOC; otherwise the
            // buttons and checkboxes keep their nib states. In this branch TableOfContents is
            // dereferenced, so it must be non-null whenever IncludeTableOfContents is true.
            if (_paper.IncludeTableOfContents)
            {
                this.btnAdd.Enabled = false;
                this.btnAdd.Hidden = true;
                this.btnDelete.Enabled = true;
                this.btnDelete.Hidden = false;
                this.btnUpdate.Enabled = true;
                this.btnUpdate.Hidden = false;

                this.chkOne.State = _paper.TableOfContents.IncludeHeading1 ? NSCellStateValue.On : NSCellStateValue.Off;
                this.chkTwo.State = _paper.TableOfContents.IncludeHeading2 ? NSCellStateValue.On : NSCellStateValue.Off;
                this.chkThree.State = _paper.TableOfContents.IncludeHeading3 ? NSCellStateValue.On : NSCellStateValue.Off;
                this.chkFour.State = _paper.TableOfContents.IncludeHeading4 ? NSCellStateValue.On : NSCellStateValue.Off;
                this.chkFive.State = _paper.TableOfContents.IncludeHeading5 ? NSCellStateValue.On : NSCellStateValue.Off;

                // Each alignment button is on only when IndentOption equals its own value, so at
                // most one ends up on.
                btnIndent.State = _paper.TableOfContents.IndentOption == Enums.TOCIndentOption.Indent ? NSCellStateValue.On : NSCellStateValue.Off;
                btnLeftAlign.State = _paper.TableOfContents.IndentOption == Enums.TOCIndentOption.LeftAlign ? NSCellStateValue.On : NSCellStateValue.Off;
            }

            // The learn-more title is restyled on every call, whatever the TOC state: blue,
            // 12-point Helvetica, single underline.
            string fontName = "Helvetica";
            nfloat fontSize = 12;
            var url = this.btnLearnMore.AttributedTitle;
            NSMutableAttributedString foo = new NSMutableAttributedString (url);
            // Each attribute spans from index 0 for Title.Length characters, e.g. range (0, 10)
            // for a 10-character title, so the whole visible title is covered.
            foo.AddAttribute (NSStringAttributeKey.ForegroundColor,
                          NSColor.FromRgb (0x0, 0x0, 0xFF), //color
                          new NSRange (0, this.btnLearnMore.Title.Length));

            foo.AddAttribute (NSStringAttributeKey.Font,
                              NSFont.FromFontName (fontName, fontSize),
                              new NSRange (0, this.btnLearnMore.Title.Length));

            foo.AddAttribute (NSStringAttributeKey.UnderlineStyle,
                              NSNumber.FromInt32 ((int)NSUnderlineStyle.Single),
                              new NSRange (0, this.btnLearnMore.Title.Length));

            btnLearnMore.AttributedTitle = foo;
        }

        /// <summary>
        /// Reuses the paper's existing TableOfContents object when there is one, so the assignments
        /// below change that object in place; otherwise it starts a new one. It then copies IDs
        /// from the paper and flags from the controls.
        /// </summary>
        private PaperTableOfContents SetTOC ()
        {
            var TOC = new PaperTableOfContents();

            if (_paper.TableOfContents != null)
            {
                TOC = _paper.TableOfContents;
            }

            TOC.DesktopPaperID = _paper.DesktopPaperID;
            TOC.IncludeHeading1 = this.chkOne.State == NSCellStateValue.On ? true : false;
            TOC.IncludeHeading2 = this.chkTwo.State == NSCellStateValue.On ? true : false;
            TOC.IncludeHeading3 = this.chkThree.State == NSCellStateValue.On ? true : false;
            TOC.IncludeHeading4 = this.chkFour.State == NSCellStateValue.On ? true : false;
            TOC.IncludeHeading5 = this.chkFive.State == NSCellStateValue.On ? true : false;
            // Indent is the fallback: any btnLeftAlign state other than On, including both buttons
            // off, gives Indent.
            TOC.IndentOption = btnLeftAlign.State == NSCellStateValue.On ? Enums.TOCIndentOption.LeftAlign : Enums.TOCIndentOption.Indent;
            TOC.LocalPaperID = _paper.LocalPaperID;
            TOC.PaperID = _paper.PaperID;
            // The unique ID is stored as its string form.
            TOC.PaperUniqueID = _paper.PaperUniqueID.ToString ();

            return TOC;
        }

        private void AddTOC(Model.Paper myPaper)
        {
            var paperOps = new PaperService(PlatformExtensions.App.Context);
            // The service result replaces _paper.TableOfContents even when errors are recorded;
            // IncludeTableOfContents becomes true only when there are none.
            _paper.TableOfContents = paperOps.CreateTOC(myPaper);

            if (paperOps.Errors.Count == 0 )
            {

                _paper.IncludeTableOfContents = true;

                PlatformExtensions.Sync();

                PlatformExtensions.App.Context.MainWindowController.RefreshPaper(_paper);

            }

        }

        private void UpdateTOC(Model.Paper myPaper)
        {
            var paperOps = new PaperService(PlatformExtensions.App.Context);
            // Same pattern as AddTOC, but IncludeTableOfContents is left as it was.
            _paper.TableOfContents = paperOps.UpdateTOC(myPaper);

            if (paperOps.Errors.Count == 0)
            {
                PlatformExtensions.Sync();
                PlatformExtensions.App.Context.MainWindowController.RefreshPaper(_paper);

            }

        }

        private void DeleteTOC(Model.Paper myPaper)
        {
            var paperOps = new PaperService(PlatformExtensions.App.Context);
            paperOps.DeleteTOC(myPaper);

            // Unlike add and update, delete reloads the whole paper by LocalPaperID, and it does
            // so before the error check, so _paper always ends up as the stored copy.
            _paper = paperOps.GetPaper(_paper.LocalPaperID);

            if (paperOps.Errors.Count == 0)
            {
                PlatformExtensions.Sync();
                PlatformExtensions.App.Context.MainWindowController.RefreshPaper(_paper);

            }

        }
    }
}
