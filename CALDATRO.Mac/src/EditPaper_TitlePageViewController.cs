/*
 * Drives a title-page editing panel laid out as a vertical accordion of rows (title, table of
 * contents, abstract, appendices) above one shared container view, cvTitleSection. Clicking a
 * row's arrow button or its text button toggles that row. Opening a row records it in
 * _selectedSection, moves the other rows by fixed or computed frames, empties the container,
 * fetches the paper again and hosts a newly built child section controller in the container.
 * Clicking the open row again hides the container and restacks the rows. The paper type, read once
 * in ViewDidLoad, decides which rows start enabled.
 */
using System;

using AppKit;
using CoreGraphics;
using Foundation;
using CALDATRO.Client;

namespace CALDATRO.Mac
{
    /// <summary>
    /// Registered under this name so the nib's File's Owner and the outlets below can bind to this
    /// class.
    /// </summary>
    [Register("EditPaper_TitlePageViewController")]
    public class EditPaper_TitlePageViewController : NSViewController
    {
        /// <summary>
        /// Paper being edited. Each time a section opens it is replaced by a copy fetched again by
        /// LocalPaperID, and child controllers are built from that copy.
        /// </summary>
        private Paper _paper;
        /// <summary>
        /// Child controllers, one field per section. A new one is created every time its section
        /// opens, and its view is added to cvTitleSection, overwriting the previous reference.
        /// </summary>
        private EditPaper_TitlePage_TitleSectionViewController _titleSectionController;
        /// <summary>
        /// MLA research papers use this title controller instead of the one above, so
        /// SetFocusOnTitle checks both.
        /// </summary>
        private EditPaper_TitlePage_MLATitleSectionViewController _mlaTitleSectionController;
        private EditPaper_TitlePage_TOCSectionViewController _tocSectionController;
        private EditPaper_TitlePage_AbstractSectionViewController _abstractSectionController;
        private EditPaper_TitlePage_AppendixSectionViewController _appendixSectionController;

        /// <summary>
        /// Refreshed through PaperOperations on every abstract click, before SetAbstractSection
        /// passes it to the abstract controller.
        /// </summary>
        private bool _hasKeywords = false;
        /// <summary>
        /// Which accordion row is open. None means every row is stacked and the container is
        /// hidden.
        /// </summary>
        public enum SelectedSection
        {
            Title = 1,
            Abstract = 2,
            TOC = 3,
            Appendices = 4,
            None = 5
        }

        /// <summary>
        /// Starts at None, so the first click on any row expands it instead of collapsing it.
        /// </summary>
        private SelectedSection _selectedSection = SelectedSection.None;

		/// <summary>
		/// Container frames in points as (x, y, width, height), with y measured up from the bottom
		/// in AppKit's default coordinates. The title frame runs from y 6 to 558, nearly the whole
		/// panel, which is why the Title case of ExpandBySelection pins the other rows low at 78,
		/// 40 and 2.
		/// </summary>
		private CGRect _titleSectionFrame = new CGRect(29f, 6f, 388f, 552f);
		/// <summary>
		/// TOC frame spans y 410 to 530. ExpandBySelection puts the abstract row at 410 - 8 = 402,
		/// just below it.
		/// </summary>
		private CGRect _tocSectionFrame = new CGRect(29f, 410f, 388f, 120f);
        /// <summary>
        /// Abstract frame spans y 420 to 500. ExpandBySelection puts the appendix row at 420 - 8 =
        /// 412.
        /// </summary>
        private CGRect _abstractSectionFrame = new CGRect(29f, 420f, 388f, 80f);
        private CGRect _appendixSectionFrame = new CGRect(29f, 394f, 388f, 80f);

		#region Constructors
		// Called when created from unmanaged code
		public EditPaper_TitlePageViewController(IntPtr handle) : base(handle)
		{
            Initialize();
		}

		// Called when created directly from a XIB file
		[Export("initWithCoder:")]
        public EditPaper_TitlePageViewController(NSCoder coder) : base(coder)
		{
            Initialize();
		}

		// Call to load from the XIB/NIB file
		public EditPaper_TitlePageViewController(Paper myPaper) : base("EditPaper_TitlePageView", NSBundle.MainBundle)
		{
			// _paper must be set before Initialize. Initialize reads View, which loads the nib and
			// runs ViewDidLoad, and ViewDidLoad reads _paper.PaperType.
			_paper = myPaper;
            Initialize();
		}

		// Shared initialization code
		void Initialize()
		{
			// Reading View here loads the view at once. The outlets are therefore connected, and
			// ViewDidLoad has run, by the time the constructor returns.
			View.SetNSViewBackgroundColor(NSColor.White);
		}
		#endregion

        //strongly typed view accessor
		new public EditPaper_TitlePageView View
		{
			get
			{
				// The cast throws InvalidCastException if the nib's root view is of another class.
				return (EditPaper_TitlePageView)base.View;
			}
		}

		public override void ViewDidLoad()
		{
            base.ViewDidLoad();

            // A row's header button and text button get the same label because both toggle the
            // same section.
            AccessibilityHelper.SetAccessibilityLabel(btnAppendixHeader, "Expand/Collapse Appendices(Coming Soon)");
            AccessibilityHelper.SetAccessibilityLabel(btnTitle, "Expand/Collapse Title Page");
            AccessibilityHelper.SetAccessibilityLabel(btnTitleText, "Expand/Collapse Title Page");
            AccessibilityHelper.SetAccessibilityLabel(btnTOCHeader, "Expand/Collapse Table of Contents");
            AccessibilityHelper.SetAccessibilityLabel(btnTOCText, "Expand/Collapse Table of Contents");
            AccessibilityHelper.SetAccessibilityLabel(btnAbstractHeader, "Expand/Collapse Abstract");
            AccessibilityHelper.SetAccessibilityLabel(btnAbstractText, "Expand/Collapse Abstract");

            // Both start enabled. SetTextDisplay then disables the abstract pair for paper types
            // without an abstract.
            btnTOCHeader.Enabled = true; 
            btnAbstractHeader.Enabled = true; 

            // Collapses all rows and sets which rows are enabled for this paper type before any
            // click handler can run.
            SetTextDisplay(_paper.PaperType);

            // Title toggle. Clicking the open row collapses everything and returns to None.
            // Otherwise the order is: select, reposition rows, empty the container, build the
            // section. ExpandBySelection switches on _selectedSection, so the field must be
            // assigned first.
            btnTitle.Activated += delegate
            {
                if (_selectedSection == SelectedSection.Title){
                    btnTitle.Image = NSImage.ImageNamed("arrow_Forward.png");
                    CollapseSections();
                    _selectedSection = SelectedSection.None;
                }
                else{
                    _selectedSection = SelectedSection.Title;
                    ExpandBySelection();
                    // Runs before the new section is added, so the container holds only the new
                    // section's view.
                    ClearSubView();
                    SetPaperSection(_paper.PaperType);
                }
            };

            // Same logic as btnTitle, so clicking the row's label acts like clicking its arrow.
            btnTitleText.Activated += delegate
            {
                if (_selectedSection == SelectedSection.Title){
                    btnTitle.Image = NSImage.ImageNamed("arrow_Forward.png");
                    CollapseSections();
                    _selectedSection = SelectedSection.None;
                }
                else{
                    _selectedSection = SelectedSection.Title;
                    ExpandBySelection();
                    ClearSubView();
                    SetPaperSection(_paper.PaperType);
                }
            };

            // TOC toggle. SetTOCSection resizes the container to _tocSectionFrame and hosts a new
            // TOC controller, whatever the paper type.
            btnTOCHeader.Activated += delegate
            {
                if (_selectedSection == SelectedSection.TOC){
                    // CollapseSections resets only the title arrow, so the closing row's arrow is
                    // reset here.
                    btnTOCHeader.Image = NSImage.ImageNamed("arrow_Forward.png");
                    CollapseSections();
                    _selectedSection = SelectedSection.None;
                }
                else{
                    _selectedSection = SelectedSection.TOC;
                    ExpandBySelection();
                    ClearSubView();
                    SetTOCSection();
                }
            };

            // Same logic as btnTOCHeader. Both update btnTOCHeader's image, because the text
            // button shows no arrow of its own.
            btnTOCText.Activated += delegate
            {
                if (_selectedSection == SelectedSection.TOC){
                    btnTOCHeader.Image = NSImage.ImageNamed("arrow_Forward.png");
                    CollapseSections();
                    _selectedSection = SelectedSection.None;
                }
                else{
                    _selectedSection = SelectedSection.TOC;
                    ExpandBySelection();
                    ClearSubView();
                    SetTOCSection();
                }
            };

            // Abstract toggle. Keyword state is fetched on every click, including clicks that
            // collapse. Unlike the title and TOC handlers, it calls CollapseSections before
            // expanding. That hides the container and restacks the rows before ExpandBySelection
            // lays them out again.
            btnAbstractHeader.Activated += delegate {

                PaperOperations paperOps = new PaperOperations();
                _hasKeywords = paperOps.HasKeywords(_paper);

                if (_selectedSection == SelectedSection.Abstract){
                    btnAbstractHeader.Image = NSImage.ImageNamed("arrow_Forward.png");
                    CollapseSections();
                    _selectedSection = SelectedSection.None;
                }
                else{
                    CollapseSections();
                    _selectedSection = SelectedSection.Abstract;
                    ExpandBySelection();
                    ClearSubView();
                    SetAbstractSection();
                }
            };

            // Same logic as btnAbstractHeader, including the keyword refresh and the collapse
            // before expanding.
            btnAbstractText.Activated += delegate {

                PaperOperations paperOps = new PaperOperations();
                _hasKeywords = paperOps.HasKeywords(_paper);
            
                if (_selectedSection == SelectedSection.Abstract){
                    btnAbstractHeader.Image = NSImage.ImageNamed("arrow_Forward.png");       
                    CollapseSections();
                    _selectedSection = SelectedSection.None;
                }
                else{
                    CollapseSections();
                    _selectedSection = SelectedSection.Abstract;
                    ExpandBySelection();
                    ClearSubView();
                    SetAbstractSection();
                }
            };
		}

        /// <summary>
        /// Forwards focus to whichever title controller has been created. If the title section was
        /// never opened, both fields are null and nothing happens.
        /// </summary>
        public void SetFocusOnTitle()
        {
            if (_titleSectionController != null)
            {
                _titleSectionController.SetFocusOnTitle();
            }
            if (_mlaTitleSectionController != null)
            {
                _mlaTitleSectionController.SetFocusOnTitle();
            }
        }

        /// <summary>
        /// Sets the starting layout for a paper type. Each of the four listed types starts
        /// collapsed with a forward title arrow. Title buttons are enabled only for the two
        /// research-paper types; abstract buttons only for CALDATROResearchPaper. Any other type
        /// leaves the buttons and layout untouched, but the appendix label is greyed in every case.
        /// </summary>
        private void SetTextDisplay(Enums.PaperType paperType)
        {
            switch (paperType)
            {
                case Enums.PaperType.CALDATROReadingResponse:
                    btnTitle.Image = NSImage.ImageNamed("arrow_Forward.png");
                    btnTitle.Enabled = false;
                    btnTitleText.Enabled = false;
                    Collapse();
                    btnAbstractHeader.Enabled = false;
                    btnAbstractText.Enabled = false;
                    break;
                case Enums.PaperType.CALDATROResearchPaper:
                    btnTitle.Image = NSImage.ImageNamed("arrow_Forward.png");
                    btnTitle.Enabled = true;
                    btnTitleText.Enabled = true;
                    Collapse();
                    btnAbstractHeader.Enabled = true;
                    btnAbstractText.Enabled = true;
                    break;

                case Enums.PaperType.MLAReaction:
                    btnTitle.Image = NSImage.ImageNamed("arrow_Forward.png");
                    btnTitle.Enabled = false;
                    btnTitleText.Enabled = false;
                    Collapse();
                    btnAbstractHeader.Enabled = false;
                    btnAbstractText.Enabled = false;
                    break;

                case Enums.PaperType.MLAResearchPaper:
                    btnTitle.Image = NSImage.ImageNamed("arrow_Forward.png");
                    btnTitle.Enabled = true;
                    btnTitleText.Enabled = true;
                    Collapse();
                    btnAbstractHeader.Enabled = false;
                    btnAbstractText.Enabled = false;
                    break;
            }

            // Greys the appendix label. Only the Appendices case of ExpandBySelection sets it back
            // to blue.
            lblAppendixHeader.TextColor = NSColor.FromRgb(165, 165, 165);
        }

        /// <summary>
        /// Hides the container and stacks each row 8 points below the one above: new Y = previous Y
        /// - previous height - 8. Example: title text at Y 500 with height 20 puts TOC text at 472,
        /// abstract text at 444 and the appendix label at 416. Text and header columns are each
        /// stacked from their own previous frame. Unlike CollapseSections, it leaves the title
        /// arrow image as it is.
        /// </summary>
        private void Collapse()
        {
            cvTitleSection.Hidden = true;

            CGRect txt = btnTitleText.Frame;
            CGRect b = btnTitle.Frame;

            btnTOCText.Frame = new CGRect(txt.X,
                txt.Y - txt.Height - 8,
                btnTOCText.Frame.Width, txt.Height);

            btnTOCHeader.Frame = new CGRect(b.X,
                b.Y - b.Height - 8,
                btnTOCHeader.Frame.Width, b.Height);

            // Reads the frames just moved, so the next row stacks under the new position, not the
            // old one.
            txt = btnTOCText.Frame;
            b = btnTOCHeader.Frame;

            btnAbstractText.Frame = new CGRect(txt.X,
                txt.Y - txt.Height - 8,
                btnAbstractText.Frame.Width, txt.Height);

            btnAbstractHeader.Frame = new CGRect(b.X,
                b.Y - b.Height - 8,
                btnAbstractHeader.Frame.Width, b.Height);

            txt = btnAbstractText.Frame;
            b = btnAbstractHeader.Frame;

            lblAppendixHeader.Frame = new CGRect(txt.X,
                txt.Y - txt.Height - 8,
                lblAppendixHeader.Frame.Width, txt.Height);

            btnAppendixHeader.Frame = new CGRect(b.X,
                b.Y - b.Height - 8,
                btnAppendixHeader.Frame.Width, b.Height);
        }

        private void Expand()
        {
            cvTitleSection.Hidden = false;

            CGRect txt = btnTitleText.Frame;
            CGRect b = btnTitle.Frame;

            btnTOCText.Frame = new CGRect(txt.X, 78,
                btnTOCText.Frame.Width, txt.Height);

            btnTOCHeader.Frame = new CGRect(b.X, 78,
                btnTOCHeader.Frame.Width, b.Height);

            txt = btnTOCText.Frame;
            b = btnTOCHeader.Frame;

            btnAbstractText.Frame = new CGRect(txt.X, 40,
                btnAbstractText.Frame.Width, txt.Height);

            btnAbstractHeader.Frame = new CGRect(b.X, 40,
                btnAbstractHeader.Frame.Width, b.Height);

            txt = btnAbstractText.Frame;
            b = btnAbstractHeader.Frame;

            lblAppendixHeader.Frame = new CGRect(txt.X, 2,
                lblAppendixHeader.Frame.Width, txt.Height);

            btnAppendixHeader.Frame = new CGRect(b.X, 2,
                btnAppendixHeader.Frame.Width, b.Height);
        }

        private void SetInitialDisplay(Enums.PaperType paperType)
        {
            switch (paperType)
            {
                case Enums.PaperType.CALDATROReadingResponse:
                    btnTitle.Image = NSImage.ImageNamed("arrow_Forward.png");
                    btnTitle.Enabled = false;
                    btnTitleText.Enabled = false;
                    CollapseSections();
                    break;
                case Enums.PaperType.CALDATROResearchPaper:
                    btnTitle.Image = NSImage.ImageNamed("arrow_Down.png");
                    btnTitle.Enabled = true;
                    btnTitleText.Enabled = true;

                    lblAppendixHeader.TextColor = NSColor.FromRgb(39, 102, 155);

                    _titleSectionController = new EditPaper_TitlePage_TitleSectionViewController(_paper);
                    cvTitleSection.AddSubview(_titleSectionController.View);
                    break;

                case Enums.PaperType.MLAReaction:
                    btnTitle.Image = NSImage.ImageNamed("arrow_Forward.png");
                    btnTitle.Enabled = false;
                    btnTitleText.Enabled = false;
                    CollapseSections();
                    btnAbstractHeader.Enabled = false;
                    btnAbstractText.Enabled = false;
                    break;

                case Enums.PaperType.MLAResearchPaper:
                    btnTitle.Image = NSImage.ImageNamed("arrow_Down.png");
                    btnTitle.Enabled = true;
                    btnTitleText.Enabled = true;

                    _mlaTitleSectionController = new EditPaper_TitlePage_MLATitleSectionViewController(_paper);
                    cvTitleSection.AddSubview(_mlaTitleSectionController.View);
                    btnAbstractHeader.Enabled = false;
                    btnAbstractText.Enabled = false;
                    break;
            }
        }

        /// <summary>
        /// Fetches the paper again, resizes the container to the title frame and adds the title
        /// controller that matches the paper type. Any other type adds nothing and leaves the
        /// container empty; SetTextDisplay disables the title buttons for the two other types it
        /// handles.
        /// </summary>
        private void SetPaperSection(Enums.PaperType paperType)
        {
            var paperService = new PaperService(PlatformExtensions.App.Context);
            // Replaces the shared _paper. The ID is read from the copy being replaced.
            _paper = paperService.GetPaper(_paper.LocalPaperID);
            cvTitleSection.Frame = _titleSectionFrame;

            switch (paperType)
            {
                case Enums.PaperType.CALDATROResearchPaper:
                    _titleSectionController = new EditPaper_TitlePage_TitleSectionViewController(_paper);
                    cvTitleSection.AddSubview(_titleSectionController.View);
                    break;

                case Enums.PaperType.MLAResearchPaper:
                    _mlaTitleSectionController = new EditPaper_TitlePage_MLATitleSectionViewController(_paper);
                    cvTitleSection.AddSubview(_mlaTitleSectionController.View);
                    break;
            }
        }

        /// <summary>
        /// Same fetch, resize and host sequence for the table of contents, with no paper-type
        /// check.
        /// </summary>
        private void SetTOCSection()
        {
            var paperService = new PaperService(PlatformExtensions.App.Context);
            _paper = paperService.GetPaper(_paper.LocalPaperID);
			cvTitleSection.Frame = _tocSectionFrame;

            _tocSectionController = new EditPaper_TitlePage_TOCSectionViewController(_paper);
            cvTitleSection.AddSubview(_tocSectionController.View);
        }

        /// <summary>
        /// Passes _hasKeywords to the abstract controller, so the click handlers refresh that field
        /// before calling this.
        /// </summary>
        private void SetAbstractSection()
        {
            var paperService = new PaperService(PlatformExtensions.App.Context);
            _paper = paperService.GetPaper(_paper.LocalPaperID);
            cvTitleSection.Frame = _abstractSectionFrame;

            _abstractSectionController = new EditPaper_TitlePage_AbstractSectionViewController(_paper, _hasKeywords);
            cvTitleSection.AddSubview(_abstractSectionController.View);
        }

        private void SetAppendixSection()
        {
            var paperService = new PaperService(PlatformExtensions.App.Context);
            _paper = paperService.GetPaper(_paper.LocalPaperID);
            cvTitleSection.Frame = _appendixSectionFrame;

            _appendixSectionController = new EditPaper_TitlePage_AppendixSectionViewController(_paper);
            cvTitleSection.AddSubview(_appendixSectionController.View);
        }

        /// <summary>
        /// Hides and then removes every view in the container, so at most one section view is
        /// hosted at a time. The old child controller stays referenced by its field until a new one
        /// replaces it.
        /// </summary>
        private void ClearSubView()
        {
            foreach (var subView in cvTitleSection.Subviews)
            {
                subView.Hidden = true;
                subView.RemoveFromSuperview();
            }
        }

		/// <summary>
		/// Collapsed state used by the toggle handlers. It hides the container, resets the title
		/// arrow and restacks the rows 8 points apart with the same arithmetic as Collapse. The
		/// TOC, abstract and appendix arrows are not reset here; each handler resets its own arrow.
		/// </summary>
		private void CollapseSections()
		{
			cvTitleSection.Hidden = true;
            btnTitle.Image = NSImage.ImageNamed("arrow_Forward.png");

			CGRect txt = btnTitleText.Frame;
			CGRect b = btnTitle.Frame;

            btnTOCText.Frame = new CGRect(txt.X,
                                          txt.Y - txt.Height - 8,
                                    		  btnTOCText.Frame.Width, txt.Height);

            btnTOCHeader.Frame = new CGRect(b.X,
                                            b.Y - b.Height - 8,
                                      		  btnTOCHeader.Frame.Width, b.Height);

            txt = btnTOCText.Frame;
            b = btnTOCHeader.Frame;

            btnAbstractText.Frame = new CGRect(txt.X,
                                          txt.Y - txt.Height - 8,
                                          btnAbstractText.Frame.Width, txt.Height);

            btnAbstractHeader.Frame = new CGRect(b.X,
                                            b.Y - b.Height - 8,
                                            btnAbstractHeader.Frame.Width, b.Height);

            txt = btnAbstractText.Frame;
            b = btnAbstractHeader.Frame;

            lblAppendixHeader.Frame = new CGRect(txt.X,
                                                    txt.Y - txt.Height - 8,
                                                    lblAppendixHeader.Frame.Width, txt.Height);

            btnAppendixHeader.Frame = new CGRect(b.X,
                                                    b.Y - b.Height - 8,
                                                    btnAppendixHeader.Frame.Width, b.Height);
		}

        /// <summary>
        /// Lays out the rows for _selectedSection, turns its arrow down and the others forward,
        /// then shows the container. Rows above the open section stack as in CollapseSections; rows
        /// below it are pinned under that section's frame. For None the switch matches nothing, and
        /// only the container is shown.
        /// </summary>
        private void ExpandBySelection()
        {
            CGRect txt = new CGRect();
            CGRect b = new CGRect();

            switch (_selectedSection)
            {
                case SelectedSection.Title:

                    // Title is open. Rows below it are pinned at fixed Y values 78, 40 and 2 near
                    // the bottom of the panel, clear of the 552-point title frame.
                    btnTitle.Image = NSImage.ImageNamed("arrow_Down.png");

                    txt = btnTitleText.Frame;
                    b = btnTitle.Frame;

                    btnTOCText.Frame = new CGRect(txt.X, 
                                                  78, 
                                                  btnTOCText.Frame.Width, txt.Height);

                    btnTOCHeader.Frame = new CGRect(b.X,
                                                    78,
                                                    btnTOCHeader.Frame.Width, b.Height);

                    btnTOCHeader.Image = NSImage.ImageNamed("arrow_Forward.png");

                    txt = btnTOCText.Frame;
                    b = btnTOCHeader.Frame;

                    btnAbstractText.Frame = new CGRect(txt.X, 40, 
                                                       btnAbstractText.Frame.Width, txt.Height);

                    btnAbstractHeader.Frame = new CGRect(b.X,
                                        40,
                                        btnAbstractHeader.Frame.Width, b.Height);      

                    btnAbstractHeader.Image = NSImage.ImageNamed("arrow_Forward.png");

                    txt = btnAbstractText.Frame;
                    b = btnAbstractHeader.Frame;

                    lblAppendixHeader.Frame = new CGRect(txt.X, 2,
                                        lblAppendixHeader.Frame.Width, txt.Height);

                    btnAppendixHeader.Frame = new CGRect(b.X,
                                        2,
                                        btnAppendixHeader.Frame.Width, b.Height);

                    btnAppendixHeader.Image = NSImage.ImageNamed("arrow_Forward.png");
                    break;

                case SelectedSection.Abstract:

                    // Abstract is open. The TOC and abstract rows stack under the title row. The
                    // appendix row is pinned at 420 - 8 = 412, just under the abstract frame
                    // instead of directly under its own row.
                    btnTitle.Image = NSImage.ImageNamed("arrow_Forward.png");

                    txt = btnTitleText.Frame;
                    b = btnTitle.Frame;

                    btnTOCText.Frame = new CGRect(txt.X,
                                                  txt.Y - txt.Height - 8,
                                                  btnTOCText.Frame.Width, txt.Height);

                    btnTOCHeader.Frame = new CGRect(b.X,
                                                    b.Y - b.Height - 8,
                                                    btnTOCHeader.Frame.Width, b.Height);

                    btnTOCHeader.Image = NSImage.ImageNamed("arrow_Forward.png");

                    txt = btnTOCText.Frame;
                    b = btnTOCHeader.Frame;

                    btnAbstractText.Frame = new CGRect(txt.X,
                                                       txt.Y - txt.Height - 8,
                                                       btnAbstractText.Frame.Width, txt.Height);

                    btnAbstractHeader.Frame = new CGRect(b.X,
                                                        b.Y - b.Height - 8,
                                                        btnAbstractHeader.Frame.Width, b.Height);

                    btnAbstractHeader.Image = NSImage.ImageNamed("arrow_Down.png");

                    txt = btnAbstractText.Frame;
                    b = btnAbstractHeader.Frame;

                    lblAppendixHeader.Frame = new CGRect(txt.X, 
                                                         _abstractSectionFrame.Y - 8,
                                                         lblAppendixHeader.Frame.Width, txt.Height);

                    btnAppendixHeader.Frame = new CGRect(b.X,
                                                         _abstractSectionFrame.Y - 8,
                                                         btnAppendixHeader.Frame.Width, b.Height);

                    btnAppendixHeader.Image = NSImage.ImageNamed("arrow_Forward.png");
                    break;

                case SelectedSection.TOC:

                    // TOC is open. The abstract row is pinned at 410 - 8 = 402 under the TOC
                    // frame, and the appendix row stacks below the abstract text. Example:
                    // abstract text height 20 gives appendix Y 402 - 20 - 8 = 374.
                    btnTitle.Image = NSImage.ImageNamed("arrow_Forward.png");

                    txt = btnTitleText.Frame;
                    b = btnTitle.Frame;

                    btnTOCText.Frame = new CGRect(txt.X,
                                                  txt.Y - txt.Height - 8,
                                                  btnTOCText.Frame.Width, txt.Height);

                    btnTOCHeader.Frame = new CGRect(b.X,
                                                    b.Y - b.Height - 8,
                                                    btnTOCHeader.Frame.Width, b.Height);

                    btnTOCHeader.Image = NSImage.ImageNamed("arrow_Down.png");

                    txt = btnTOCText.Frame;
                    b = btnTOCHeader.Frame;

                    // Pinned to the TOC frame instead of stacked, so the hosted TOC view does not
                    // overlap the abstract row.
                    btnAbstractText.Frame = new CGRect(txt.X,
                                                       _tocSectionFrame.Y - 8,
                                                       btnAbstractText.Frame.Width, txt.Height);

                    btnAbstractHeader.Frame = new CGRect(b.X,
                                                        _tocSectionFrame.Y - 8,
                                                        btnAbstractHeader.Frame.Width, b.Height);

                    btnAbstractHeader.Image = NSImage.ImageNamed("arrow_Forward.png");

                    txt = btnAbstractText.Frame;
                    b = btnAbstractHeader.Frame;

                    lblAppendixHeader.Frame = new CGRect(txt.X,
                                                         txt.Y - txt.Height  - 8,
                                                         lblAppendixHeader.Frame.Width, txt.Height);

                    btnAppendixHeader.Frame = new CGRect(b.X,
                                                         txt.Y - txt.Height - 8,
                                                         btnAppendixHeader.Frame.Width, b.Height);

                    btnAppendixHeader.Image = NSImage.ImageNamed("arrow_Forward.png");
                    break;

                case SelectedSection.Appendices:

                    // Appendices is open. Every row stacks as when collapsed, the appendix arrow
                    // turns down, and the label gets back the blue that SetTextDisplay greyed.
                    btnTitle.Image = NSImage.ImageNamed("arrow_Forward.png");

                    txt = btnTitleText.Frame;
                    b = btnTitle.Frame;

                    btnTOCText.Frame = new CGRect(txt.X,
                                                  txt.Y - txt.Height - 8,
                                                  btnTOCText.Frame.Width, txt.Height);

                    btnTOCHeader.Frame = new CGRect(b.X,
                                                    b.Y - b.Height - 8,
                                                    btnTOCHeader.Frame.Width, b.Height);

                    btnTOCHeader.Image = NSImage.ImageNamed("arrow_Forward.png");

                    txt = btnTOCText.Frame;
                    b = btnTOCHeader.Frame;

                    btnAbstractText.Frame = new CGRect(txt.X,
                                                       txt.Y - txt.Height - 8,
                                                       btnAbstractText.Frame.Width, txt.Height);

                    btnAbstractHeader.Frame = new CGRect(b.X,
                                                        b.Y - b.Height - 8,
                                                        btnAbstractHeader.Frame.Width, b.Height);

                    btnAbstractHeader.Image = NSImage.ImageNamed("arrow_Forward.png");

                    txt = btnAbstractText.Frame;
                    b = btnAbstractHeader.Frame;

                    lblAppendixHeader.Frame = new CGRect(txt.X,
                                                         txt.Y - txt.Height - 8,
                                                         lblAppendixHeader.Frame.Width, txt.Height);

                    btnAppendixHeader.Frame = new CGRect(b.X,
                                                         b.Y - b.Height - 8,
                                                         btnAppendixHeader.Frame.Width, b.Height);

                    btnAppendixHeader.Image = NSImage.ImageNamed("arrow_Down.png");
                    lblAppendixHeader.TextColor = NSColor.FromRgb(39, 102, 155);
                    break;
            }

            // Shown only after every frame is set, so the container appears with the rows already
            // in place.
            cvTitleSection.Hidden = false;
        }

        /// <summary>
        /// Nib outlets, connected by name when the view loads. They are null until then, which is
        /// why the constructors force the load.
        /// </summary>
        [Outlet]
        NSButton btnAbstractHeader { get; set; }

        [Outlet]
        NSButton btnAbstractText { get; set; }

        [Outlet]
        NSButton btnAppendixHeader { get; set; }

        [Outlet]
        NSButton btnTitle { get; set; }

        [Outlet]
        NSButton btnTitleText { get; set; }

        [Outlet]
        NSButton btnTOCHeader { get; set; }

        [Outlet]
        NSButton btnTOCText { get; set; }

        /// <summary>
        /// The one container reused by every section. Its frame is reset to that section's frame
        /// each time a section opens.
        /// </summary>
        [Outlet]
        NSView cvTitleSection { get; set; }

        [Outlet]
        NSTextField lblAppendixHeader { get; set; }

        /// <summary>
        /// Disposes each outlet's managed wrapper and sets it to null. The null checks let it run
        /// when an outlet was never connected or was already released.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (btnAbstractText != null)
            {
                btnAbstractText.Dispose();
                btnAbstractText = null;
            }

            if (btnAbstractHeader != null)
            {
                btnAbstractHeader.Dispose();
                btnAbstractHeader = null;
            }

            if (btnAppendixHeader != null)
            {
                btnAppendixHeader.Dispose();
                btnAppendixHeader = null;
            }

            if (btnTitle != null)
            {
                btnTitle.Dispose();
                btnTitle = null;
            }

            if (btnTitleText != null)
            {
                btnTitleText.Dispose();
                btnTitleText = null;
            }

            if (btnTOCHeader != null)
            {
                btnTOCHeader.Dispose();
                btnTOCHeader = null;
            }

            if (btnTOCText != null)
            {
                btnTOCText.Dispose();
                btnTOCText = null;
            }

            if (cvTitleSection != null)
            {
                cvTitleSection.Dispose();
                cvTitleSection = null;
            }

            if (lblAppendixHeader != null)
            {
                lblAppendixHeader.Dispose();
                lblAppendixHeader = null;
            }
        }

    }

    #region TextFieldDelegates

    /// <summary>
    /// Text-field delegate built with a title-page controller. EditingEnded only calls the base
    /// NSTextFieldDelegate behavior.
    /// </summary>
    public class EditTitleDelegate : NSTextFieldDelegate
    {
        private EditPaper_TitlePageViewController _editTitleController;

        public EditTitleDelegate(EditPaper_TitlePageViewController editTitleController)
        {
            _editTitleController = editTitleController;
        }

        public override void EditingEnded(NSNotification notification)
        {
			base.EditingEnded(notification);
        }

    }

    #endregion

}
