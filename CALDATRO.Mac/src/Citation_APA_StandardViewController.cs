/*
 * Lets the user say where a cited passage sits in its source (not a direct quote, page, chapter,
 * paragraph, table, figure, expression or a labelled "other" place), then saves that choice as a
 * citation on a paper. A set of buttons acts as one radio group: ViewDidLoad collects them and
 * their matching text fields into lists, and ProcessRadioButtons keeps only the chosen button on,
 * shows its field and records it in _activeButton and _activeNum. Every branch is chosen by
 * comparing button titles with fixed strings, so a title changed in the nib breaks the mapping.
 * When an existing citation is passed in, ProcessEditCitation preloads its type and value and the
 * Insert button becomes Update. DoInsert reads the active button, then either adds a new citation
 * or updates the existing one through PaperService, syncs, and sends the main window back to the
 * paper's document screen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Foundation;
using CALDATRO.Client;
using static CALDATRO.Model.Enums;
using CALDATRO.Model;

namespace CALDATRO.Mac
{
    /// <summary>
    /// Controller for the APA standard citation form; only the constructor taking a paper and
    /// reference supplies the _paper and _reference that DoInsert and Cancel depend on.
    /// </summary>
    [Register("Citation_APA_StandardViewController")]
    public class Citation_APA_StandardViewController : NSViewController, ICitationItemViewController
    {
        #region Computed Properties
		
		/// <summary>
		/// Set by ProcessEditCitation to the text field that holds the value being edited, or to
		/// the label field for "Other"; left unset for "Not a Direct Quote" and for new citations.
		/// </summary>
		public NSView InitialView { get; set; }
		public NSView LastView { get; set; }
        #endregion
        #region Constructors

        // Called when created from unmanaged code
        public Citation_APA_StandardViewController(IntPtr handle) : base(handle)
        {
            Initialize();
        }
		
        // Called when created directly from a XIB file
        [Export("initWithCoder:")]
        public Citation_APA_StandardViewController(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        // Call to load from the XIB/NIB file
        public Citation_APA_StandardViewController(Paper paper, Reference reference, Citation existingCitation = null) : base("Citation_APA_StandardView", NSBundle.MainBundle)
        {
            // Stored before Initialize and before the view loads, because ViewDidLoad and DoInsert
            // read these fields later.
            _paper = paper;
            _reference = reference;
            // A null citation means a new one is inserted; a non-null one is updated in place by
            // DoInsert.
            _existingCitation = existingCitation;
            Initialize();
        }

        // Shared initialization code
        void Initialize()
        {
        }

        #endregion

        private Reference _reference;
        private Paper _paper;
        /// <summary>
        /// The location buttons treated as one radio group; ProcessRadioButtons turns off every
        /// entry whose title differs from the clicked one.
        /// </summary>
        private List<NSButton> _buttons = new List<NSButton>();
        /// <summary>
        /// Every field that may be hidden when the choice changes, including both "Other" fields,
        /// so all of them can be hidden before the right one is shown.
        /// </summary>
        private List<NSTextField> _nums = new List<NSTextField>();
        /// <summary>
        /// The button that is currently on; DoInsert and ProcessCitationInfo derive the citation
        /// type from its title.
        /// </summary>
        private NSButton _activeButton;
        /// <summary>
        /// The field shown for the active button; for "Other" it is the label field, and
        /// txtOtherNum is shown beside it separately.
        /// </summary>
        private NSTextField _activeNum;
        private Citation _existingCitation;
        #region View lifecycle

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();

            //out any additional setup after loading the view, typically from a nib.
            this.View.SetNSViewBackgroundColor(NSColor.White);

            //add all buttons to list
            _buttons.Add(this.btnNotQuote);
            _buttons.Add(this.btnPage);
            _buttons.Add(this.btnChapter);
            _buttons.Add(this.btnParagraph);
            _buttons.Add(this.btnTable);
            _buttons.Add(this.btnFigure);
            _buttons.Add(this.btnExpression);
            _buttons.Add(this.btnOther);
            // Takes whichever button the nib has switched on as the starting choice; the title
            // switch below reads its Title directly.
            _activeButton = _buttons.Where(x => x.State == NSCellStateValue.On).FirstOrDefault();

            //add nums to list
            _nums.Add(this.txtPageNum);
            _nums.Add(this.txtChapterNum);
            _nums.Add(this.txtParagraphNum);
            _nums.Add(this.txtTableNum);
            _nums.Add(this.txtFigureNum);
            _nums.Add(this.txtExpressionNum);
            _nums.Add(this.txtOtherNum);
            _nums.Add(this.txtOtherLabel);

            //hide all nums
            foreach (NSTextField num in _nums)
            {
                // All fields start hidden so that only the one matching the starting button is
                // revealed below.
                num.Hidden = true;
            }

            //find matching
            switch (_activeButton.Title)
            {
                case "Page Number":
                    _activeNum = this.txtPageNum;
                    break;
                case "Chapter Number":
                    _activeNum = this.txtChapterNum;
                    break;
                case "Paragraph Number":
                    _activeNum = this.txtParagraphNum;
                    break;
                case "Table Number":
                    _activeNum = this.txtTableNum;
                    break;
                case "Figure Number":
                    _activeNum = this.txtFigureNum;
                    break;
                case "Expression Number":
                    _activeNum = this.txtExpressionNum;
                    break;
                case "Other":
                    _activeNum = this.txtOtherLabel;
                    break;
                default:
                    _activeNum = null;
                    break;
            }

            if (_activeNum != null)
            {
                _activeNum.Hidden = false;
                // "Other" needs two fields, the label and its number, so the number field is
                // revealed as well.
                if (_activeButton.Title == "Other")
                {
                    this.txtOtherNum.Hidden = false;
                }
            }

            //if editing
            if (_existingCitation != null)
            {
                //set inital values
                ProcessEditCitation();
                //change button
                this.btnInsert.Title = "Update";
            }

            //setup "next key"
            this.txtOtherLabel.NextKeyView = this.txtOtherNum;

            // Makes this controller receive controlTextDidEndEditing from these value fields, so
            // EditingEnded can insert; txtOtherLabel is not given this delegate, so ending an edit
            // there does not insert.
            this.txtPageNum.WeakDelegate = this;
            this.txtTableNum.WeakDelegate = this;
            this.txtOtherNum.WeakDelegate = this;
            this.txtFigureNum.WeakDelegate = this;
            this.txtChapterNum.WeakDelegate = this;
            this.txtParagraphNum.WeakDelegate = this;
            this.txtExpressionNum.WeakDelegate = this;

            this.btnCancel.StyleButton(NSColor.FromRgb(255, 255, 255), "HelveticaNeue", 14);
            this.btnInsert.StyleButton(NSColor.FromRgb(255, 255, 255), "HelveticaNeue", 14);

            #region Wireup
            // Cancel returns to the paper's document screen without building or saving a citation.
            this.btnCancel.Activated += (object sender, EventArgs e) =>
			{
                PlatformExtensions.App.Context.MainWindowController.TransitionWindowMode(MainWindowController.ScreenMode.Document, _paper, EditPaperViewController.PaperTabView.RefData, false);
			};

			this.btnInsert.Activated += (object sender, EventArgs e) => 
			{
				DoInsert ();
			};
            #endregion
        }

        // Get a strongly typed view
        public new Citation_APA_StandardView View
        {
            get
            {
                // The cast succeeds only if the nib's root view is a Citation_APA_StandardView.
                return (Citation_APA_StandardView)base.View;
            }
        }

        #endregion

        // track enter/return for textfield field editor: neither action nor delegate method catch this
		[Export ("controlTextDidEndEditing:")]
		public void EditingEnded (NSNotification notification)
		{
			// Inserts only when the notification's NSTextMovement value is 16; ending an edit with
			// any other movement leaves the form open.
			if (((NSNumber)(notification.UserInfo.ObjectForKey ((NSString)@"NSTextMovement"))).Int32Value == 16)
				DoInsert ();
		}
		
        /// <summary>
        /// Builds a fresh citation from the current form, then inserts it or copies its location
        /// fields onto the citation being edited, and finally leaves the form.
        /// </summary>
        private void DoInsert()
		{
            var newCitation = new Citation();
            newCitation.Reference = _reference;
            // The paper and reference IDs come from the reference, not from _paper, so the
            // citation is tied to the paper that owns the reference.
            newCitation.LocalPaperID = _reference.LocalPaperID;
            newCitation.LocalReferenceID = _reference.LocalReferenceID;

            // Fills the location type, value and, for "Other", the label from the active button
            // and its fields.
            newCitation = ProcessCitationInfo(newCitation);

            if (_existingCitation == null)
            {
                InsertCitation(newCitation);
            }
            else
            {
                // Only the three location fields are copied, so everything else on the existing
                // citation stays as loaded; for types other than "Other" the label copied is
                // whatever a new Citation holds.
                _existingCitation.QuotationLocationType = newCitation.QuotationLocationType;
                _existingCitation.QuotationLocationValue = newCitation.QuotationLocationValue;
                _existingCitation.QuotationLocationLabel = newCitation.QuotationLocationLabel;
                EditCitation(_existingCitation);
            }
            // Runs after either save path, passing the paper that InsertCitation or EditCitation
            // has just reloaded.
            PlatformExtensions.App.Context.MainWindowController.TransitionWindowMode(MainWindowController.ScreenMode.Document, _paper, EditPaperViewController.PaperTabView.RefData, false);
        }

        /// <summary>
        /// Adds the citation through a new PaperService, syncs, and then reloads _paper by its
        /// local ID so the paper passed on by DoInsert includes the new citation.
        /// </summary>
        private void InsertCitation(Citation myCitation)
        {
            CALDATRO.Client.PaperService paperService = new CALDATRO.Client.PaperService(PlatformExtensions.App.Context);
            paperService.AddCitationToPaper(myCitation);
            // Sync runs between the add and the reload, so the reloaded paper is read after
            // syncing.
            PlatformExtensions.Sync();
            _paper = paperService.GetPaper(_paper.LocalPaperID);// setPaper
        }

        /// <summary>
        /// Same sequence as InsertCitation but updates an existing citation instead of adding one.
        /// </summary>
        private void EditCitation(Citation myCitation)
        {
            CALDATRO.Client.PaperService paperService = new CALDATRO.Client.PaperService(PlatformExtensions.App.Context);
            paperService.EditCitation(myCitation);
            PlatformExtensions.Sync();
            _paper = paperService.GetPaper(_paper.LocalPaperID);// setPaper
        }

        /// <summary>
        /// Sets the citation's location from the active button's title; the field text is copied as
        /// typed, with no check that it holds a number.
        /// </summary>
        private Citation ProcessCitationInfo(Citation myCitation)
        {

            switch (_activeButton.Title)
            {
                case "Not a Direct Quote":
                    myCitation.QuotationLocationType = CitationQuotationLocationType.NotQuote;
                    // A non-quote stores an empty value rather than whatever text a hidden field
                    // may still hold.
                    myCitation.QuotationLocationValue = "";
                    break;
                case "Page Number":
                    myCitation.QuotationLocationType = CitationQuotationLocationType.Page;
                    myCitation.QuotationLocationValue = this.txtPageNum.StringValue;
                    break;
                case "Chapter Number":
                    myCitation.QuotationLocationType = CitationQuotationLocationType.Chapter;
                    myCitation.QuotationLocationValue = this.txtChapterNum.StringValue;
                    break;
                case "Paragraph Number":
                    myCitation.QuotationLocationType = CitationQuotationLocationType.Paragraph;
                    myCitation.QuotationLocationValue = this.txtParagraphNum.StringValue;
                    break;
                case "Table Number":
                    myCitation.QuotationLocationType = CitationQuotationLocationType.Table;
                    myCitation.QuotationLocationValue = this.txtTableNum.StringValue;
                    break;
                case "Figure Number":
                    myCitation.QuotationLocationType = CitationQuotationLocationType.Figure;
                    myCitation.QuotationLocationValue = this.txtFigureNum.StringValue;
                    break;
                case "Expression Number":
                    myCitation.QuotationLocationType = CitationQuotationLocationType.Expression;
                    myCitation.QuotationLocationValue = this.txtExpressionNum.StringValue;
                    break;
                case "Other":
                    myCitation.QuotationLocationType = CitationQuotationLocationType.Other;
                    // Only "Other" sets a label; the other branches leave the label untouched.
                    myCitation.QuotationLocationLabel = this.txtOtherLabel.StringValue;
                    myCitation.QuotationLocationValue = this.txtOtherNum.StringValue;
                    // A title that matches no case leaves the citation's location fields as they
                    // were and returns it unchanged.
                    break;
            }

            return myCitation;
        }

        /// <summary>
        /// Makes myButton the only selected button, shows its field, focuses it and sets the tab
        /// order. Example: clicking "Table Number" turns every other button off, sets _activeNum to
        /// txtTableNum, hides all fields, shows and focuses txtTableNum, and makes Tab cycle
        /// between txtTableNum and the Insert button.
        /// </summary>
        private void ProcessRadioButtons(NSButton myButton)
        {
            foreach (NSButton button in this._buttons)
            {
                // Buttons are matched by title, not by reference, and the clicked button's own
                // state is left as the click set it.
                if (myButton.Title != button.Title)
                    button.State = NSCellStateValue.Off;
            }

            _activeButton = myButton;

            // Same title-to-field mapping as ViewDidLoad; "Not a Direct Quote" again yields null
            // and so leaves every field hidden.
            switch (_activeButton.Title)
            {
                case "Page Number":
                    _activeNum = this.txtPageNum;
                    break;
                case "Chapter Number":
                    _activeNum = this.txtChapterNum;
                    break;
                case "Paragraph Number":
                    _activeNum = this.txtParagraphNum;
                    break;
                case "Table Number":
                    _activeNum = this.txtTableNum;
                    break;
                case "Figure Number":
                    _activeNum = this.txtFigureNum;
                    break;
                case "Expression Number":
                    _activeNum = this.txtExpressionNum;
                    break;
                case "Other":
                    _activeNum = this.txtOtherLabel;
                    break;
                default:
                    _activeNum = null;
                    break;
            }

            foreach (NSTextField num in _nums)
            {
                // Hides every field, including the one previously shown, before the new one is
                // revealed.
                num.Hidden = true;
            }

            if (_activeNum != null)
            {
                _activeNum.Hidden = false;
                // Puts the cursor in the newly shown field so the user can type at once.
                _activeNum.BecomeFirstResponder();
                
                if (_activeButton.Title == "Other")
                {
                    // For "Other" the tab order from label to number is left as ViewDidLoad and
                    // ProcessEditCitation set it.
                    this.txtOtherNum.Hidden = false;
                }
                else
                {
                    // Tab moves from the single value field to Insert and from Insert back to the
                    // field, skipping the hidden fields.
                    _activeNum.NextKeyView = this.btnInsert;
                    this.btnInsert.NextKeyView = _activeNum;
                }
            }

        }

        /// <summary>
        /// Restores the saved citation into the form: switches its button on in code, since no
        /// click happens, fills the matching field, then runs ProcessRadioButtons to turn off the
        /// rest and show that field.
        /// </summary>
        private void ProcessEditCitation()
        {
            switch (_existingCitation.QuotationLocationType)
            {
                case CitationQuotationLocationType.Page:
                    this.btnPage.State = NSCellStateValue.On;
                    // The value is written before ProcessRadioButtons shows and focuses the field,
                    // so it appears already filled.
                    this.txtPageNum.StringValue = _existingCitation.QuotationLocationValue;
                    ProcessRadioButtons(this.btnPage);
                    this.InitialView = this.txtPageNum;
                    break;
                case CitationQuotationLocationType.Chapter:
                    this.btnChapter.State = NSCellStateValue.On;
                    this.txtChapterNum.StringValue = _existingCitation.QuotationLocationValue;
                    ProcessRadioButtons(this.btnChapter);
                    this.InitialView = this.txtChapterNum;
                    break;
                case CitationQuotationLocationType.Expression:
                    this.btnExpression.State = NSCellStateValue.On;
                    this.txtExpressionNum.StringValue = _existingCitation.QuotationLocationValue;
                    ProcessRadioButtons(this.btnExpression);
                    this.InitialView = this.txtExpressionNum;
                    break;
                case CitationQuotationLocationType.Figure:
                    this.btnFigure.State = NSCellStateValue.On;
                    this.txtFigureNum.StringValue = _existingCitation.QuotationLocationValue;
                    ProcessRadioButtons(this.btnFigure);
                    this.InitialView = this.txtFigureNum;
                    break;
                // A non-quote has no field to fill and sets no InitialView.
                case CitationQuotationLocationType.NotQuote:
                    this.btnNotQuote.State = NSCellStateValue.On;
                    ProcessRadioButtons(this.btnNotQuote);
                    break;
                case CitationQuotationLocationType.Paragraph:
                    this.btnParagraph.State = NSCellStateValue.On;
                    this.txtParagraphNum.StringValue = _existingCitation.QuotationLocationValue;
                    ProcessRadioButtons(this.btnParagraph);
                    this.InitialView = this.txtParagraphNum;
                    break;
                case CitationQuotationLocationType.Table:
                    this.btnTable.State = NSCellStateValue.On;
                    this.txtTableNum.StringValue = _existingCitation.QuotationLocationValue;
                    ProcessRadioButtons(this.btnTable);
                    this.InitialView = this.txtTableNum;
                    break;
                case CitationQuotationLocationType.Other:
                    // "Other" restores both the number and the label and starts from the label
                    // field.
                    this.btnOther.State = NSCellStateValue.On;
                    this.txtOtherNum.StringValue = _existingCitation.QuotationLocationValue;
                    this.txtOtherLabel.StringValue = _existingCitation.QuotationLocationLabel;
                    ProcessRadioButtons(this.btnOther);
                    InitialView = this.txtOtherLabel;
                    this.txtOtherLabel.NextKeyView = this.txtOtherNum;
                    break;
                default:
                    // An unlisted type leaves the form as the nib set it up, while ViewDidLoad
                    // still renames Insert to Update.
                    return;
            }
        }

        #region Outlets

        /// <summary>
        /// Outlets connected from the nib; ViewDidLoad uses each of them without null checks.
        /// </summary>
        [Outlet]
        NSButton btnCancel { get; set; }

        [Outlet]
        NSButton btnChapter { get; set; }

        [Outlet]
        NSButton btnExpression { get; set; }

        [Outlet]
        NSButton btnFigure { get; set; }

        [Outlet]
        NSButton btnInsert { get; set; }

        [Outlet]
        NSButton btnNotQuote { get; set; }

        [Outlet]
        NSButton btnOther { get; set; }

        [Outlet]
        NSButton btnPage { get; set; }

        [Outlet]
        NSButton btnParagraph { get; set; }

        [Outlet]
        NSButton btnTable { get; set; }

        [Outlet]
        NSTextField txtChapterNum { get; set; }

        [Outlet]
        NSTextField txtExpressionNum { get; set; }

        [Outlet]
        NSTextField txtFigureNum { get; set; }

        [Outlet]
        NSTextField txtOtherLabel { get; set; }

        [Outlet]
        NSTextField txtOtherNum { get; set; }

        [Outlet]
        NSTextField txtPageNum { get; set; }

        [Outlet]
        NSTextField txtParagraphNum { get; set; }

        [Outlet]
        NSTextField txtTableNum { get; set; }

        #endregion

        #region Actions

        /// <summary>
        /// Each button action sends the clicked button to ProcessRadioButtons, which makes it the
        /// single active choice.
        /// </summary>
        [Action("ClickChapter:")]
        void ClickChapter(NSObject sender)
        {
            ProcessRadioButtons(sender as NSButton);
        }

        [Action("ClickExpression:")]
        void ClickExpression(NSObject sender)
        {
            ProcessRadioButtons(sender as NSButton);
        }

        [Action("ClickFigure:")]
        void ClickFigure(NSObject sender)
        {
            ProcessRadioButtons(sender as NSButton);
        }

        [Action("ClickNotQuote:")]
        void ClickNotQuote(NSObject sender)
        {
            ProcessRadioButtons(sender as NSButton);
        }

        [Action("ClickOther:")]
        void ClickOther(NSObject sender)
        {
            ProcessRadioButtons(sender as NSButton);
        }

        [Action("ClickPage:")]
        void ClickPage(NSObject sender)
        {
            ProcessRadioButtons(sender as NSButton);
        }

        [Action("ClickParagraph:")]
        void ClickParagraph(NSObject sender)
        {
            ProcessRadioButtons(sender as NSButton);
        }

        [Action("ClickTable:")]
        void ClickTable(NSObject sender)
        {
            ProcessRadioButtons(sender as NSButton);
        }

        #endregion

        /// <summary>
        /// Disposes each connected outlet and sets it to null, skipping outlets that are already
        /// null so a second call does nothing.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (btnChapter != null)
            {
                btnChapter.Dispose();
                btnChapter = null;
            }

            if (btnExpression != null)
            {
                btnExpression.Dispose();
                btnExpression = null;
            }

            if (btnFigure != null)
            {
                btnFigure.Dispose();
                btnFigure = null;
            }

            if (btnCancel != null)
            {
                btnCancel.Dispose();
                btnCancel = null;
            }

            if (btnInsert != null)
            {
                btnInsert.Dispose();
                btnInsert = null;
            }

            if (btnNotQuote != null)
            {
                btnNotQuote.Dispose();
                btnNotQuote = null;
            }

            if (btnOther != null)
            {
                btnOther.Dispose();
                btnOther = null;
            }

            if (btnPage != null)
            {
                btnPage.Dispose();
                btnPage = null;
            }

            if (btnParagraph != null)
            {
                btnParagraph.Dispose();
                btnParagraph = null;
            }

            if (btnTable != null)
            {
                btnTable.Dispose();
                btnTable = null;
            }

            if (txtChapterNum != null)
            {
                txtChapterNum.Dispose();
                txtChapterNum = null;
            }

            if (txtExpressionNum != null)
            {
                txtExpressionNum.Dispose();
                txtExpressionNum = null;
            }

            if (txtFigureNum != null)
            {
                txtFigureNum.Dispose();
                txtFigureNum = null;
            }

            if (txtOtherLabel != null)
            {
                txtOtherLabel.Dispose();
                txtOtherLabel = null;
            }

            if (txtOtherNum != null)
            {
                txtOtherNum.Dispose();
                txtOtherNum = null;
            }

            if (txtPageNum != null)
            {
                txtPageNum.Dispose();
                txtPageNum = null;
            }

            if (txtParagraphNum != null)
            {
                txtParagraphNum.Dispose();
                txtParagraphNum = null;
            }

            if (txtTableNum != null)
            {
                txtTableNum.Dispose();
                txtTableNum = null;
            }
        }
    }
}
