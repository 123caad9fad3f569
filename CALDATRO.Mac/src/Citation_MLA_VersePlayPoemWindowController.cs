/*
 * Edits the verse, play or poem locator of an MLA citation (act, book, scene, canto, part and
 * line) for one reference. It either creates a new citation or rewrites an existing one. The
 * constructor that takes a paper and a reference supplies the state. ViewDidLoad styles the view,
 * binds Cancel and Insert, prefills the fields in edit mode and builds a tab loop. DoInsert,
 * reached from the button or from the end of editing on the act field, saves through PaperService,
 * calls Sync, reloads the paper and switches the main window back to the document's reference tab.
 */
using System;
using Foundation;
using AppKit;
using CALDATRO.Client;
using CALDATRO.Model;

namespace CALDATRO.Mac
{
    public partial class Citation_MLA_VersePlayPoemViewController : NSViewController, ICitationItemViewController
    {
		/// <summary>
		/// Its LocalPaperID and LocalReferenceID are copied onto each new citation, so it must be
		/// non-null when DoInsert runs.
		/// </summary>
		private Reference _reference;
		/// <summary>
		/// Passed to TransitionWindowMode on leaving; it is reloaded by ID after a save so the
		/// document view gets the updated paper.
		/// </summary>
		private Paper _paper;
		/// <summary>
		/// A non-null value turns on edit mode: the fields are prefilled, the button is titled
		/// "Update", and saving mutates this instance.
		/// </summary>
		private Citation _existingCitation;

		/// <summary>
		/// Assigned txtAct in ViewDidLoad as the first field of the tab loop.
		/// </summary>
		public NSView InitialView {get;set;}
		public NSView LastView {get;set;}

        #region Constructors

        // Called when created from unmanaged code
        public Citation_MLA_VersePlayPoemViewController(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        // Called when created directly from a XIB file
        [Export("initWithCoder:")]
        public Citation_MLA_VersePlayPoemViewController(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        // Call to load from the XIB/NIB file
        public Citation_MLA_VersePlayPoemViewController(Paper paper, Reference reference, Citation existingCitation = null) : 
			base("Citation_MLA_VersePlayPoemView", NSBundle.MainBundle)
        {
			// Only this constructor fills these fields; a controller built from a handle or coder
			// alone has a null reference and paper.
			_paper = paper;
			_reference = reference;
			_existingCitation = existingCitation;

            Initialize();
        }

        // Shared initialization code
        void Initialize()
        {
        }

        #endregion

        //strongly typed view accessor
        #region View

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();

			// Background and button styling need the loaded outlets, hence their place in
			// ViewDidLoad.
			PlatformExtensions.SetNSViewBackgroundColor(View, NSColor.White);

			btnCancel.StyleButton(NSColor.FromRgb(255, 255, 255), "HelveticaNeue", 14);
			btnInsert.StyleButton(NSColor.FromRgb(255, 255, 255), "HelveticaNeue", 14);

			// Cancel returns to the reference data tab without reading any field.
			btnCancel.Activated += (a, c) => 
			{
				PlatformExtensions.App.Context.MainWindowController.TransitionWindowMode(MainWindowController.ScreenMode.Document, _paper, EditPaperViewController.PaperTabView.RefData, false);
			};
			btnInsert.Activated += (a, c) =>
			{
				DoInsert();
			};

			// The outlets exist only after loading, so edit-mode prefilling is done here and not
			// in the constructor.
			if (_existingCitation != null)
			{
				ProcessEditCitation();
				btnInsert.Title = "Update";
			}

			// Tab order runs act, book, scene, canto, part, line, Insert, and then back to act.
			InitialView = txtAct;
			txtAct.NextKeyView = txtBook;
			txtBook.NextKeyView = txtScene;
			txtScene.NextKeyView = txtCanto;
			txtCanto.NextKeyView = txtPart;
			txtPart.NextKeyView = txtLine;
			txtLine.NextKeyView = btnInsert;
			btnInsert.NextKeyView = txtAct;

			// Only the act field reports to this controller, so EditingEnded is triggered by that
			// field alone.
			txtAct.WeakDelegate = this;
        }
        public new Citation_MLA_VersePlayPoemView View
        {
            get { return (Citation_MLA_VersePlayPoemView)base.View; }
        }

		#endregion

		/// <summary>
		/// Delegate callback bound by selector. A movement value of 0x10 in the notification's
		/// NSTextMovement entry submits the form. The value is cast to NSNumber without checking
		/// that it exists.
		/// </summary>
		[Export ("controlTextDidEndEditing:")]
		public void EditingEnded(NSNotification notification)
		{
			if (((NSNumber)notification.UserInfo.ObjectForKey(new NSString("NSTextMovement"))).Int32Value == 0x10)
			{
				DoInsert();
			}
		}

		private void DoInsert()
		{
			var myCitation = new Citation();

			// The paper ID comes from the reference, so the citation is filed under the
			// reference's paper.
			myCitation.Reference = _reference;
			myCitation.LocalPaperID = _reference.LocalPaperID;
			myCitation.LocalReferenceID = _reference.LocalReferenceID;

			myCitation.VersePlayPoemAct = txtAct.StringValue;
			myCitation.VersePlayPoemBook = txtBook.StringValue;
			myCitation.VersePlayPoemScene = txtScene.StringValue;
			myCitation.VersePlayPoemCanto = txtCanto.StringValue;
			myCitation.VersePlayPoemPart = txtPart.StringValue;
			myCitation.VersePlayPoemLine = txtLine.StringValue;

			// Create mode saves the new object; edit mode copies the six fields onto the existing
			// citation and saves that object instead.
			if (_existingCitation == null)
			{
				InsertCitation (myCitation);
			} 
			else 
			{
				_existingCitation.VersePlayPoemAct = txtAct.StringValue;
				_existingCitation.VersePlayPoemBook = txtBook.StringValue;
				_existingCitation.VersePlayPoemScene = txtScene.StringValue;
				_existingCitation.VersePlayPoemCanto = txtCanto.StringValue;
				_existingCitation.VersePlayPoemPart = txtPart.StringValue;
				_existingCitation.VersePlayPoemLine = txtLine.StringValue;
				
				EditCitation (_existingCitation);
			}

			// Both save paths finish here, so the user always lands on the reference data tab with
			// the reloaded paper.
			PlatformExtensions.App.Context.MainWindowController.TransitionWindowMode(MainWindowController.ScreenMode.Document, _paper, EditPaperViewController.PaperTabView.RefData, false);
		}

		private void InsertCitation(Citation myCitation)
		{
			// A new service is created per save. It adds the citation, syncs, then refreshes
			// _paper from storage by LocalPaperID.
			var paperServices = new PaperService(PlatformExtensions.App.Context);
			paperServices.AddCitationToPaper (myCitation);

			PlatformExtensions.Sync();

			_paper = paperServices.GetPaper(_paper.LocalPaperID);
		}

		private void EditCitation(Citation myCitation)
		{
			// Same order as InsertCitation (service call, Sync, reload); only the service method
			// differs.
			var paperServices = new PaperService(PlatformExtensions.App.Context);
			paperServices.EditCitation (myCitation);

			PlatformExtensions.Sync();

			_paper = paperServices.GetPaper(_paper.LocalPaperID);
		}

		/// <summary>
		/// Writes the stored act-to-line values into the six fields; called once from ViewDidLoad
		/// in edit mode.
		/// </summary>
		private void ProcessEditCitation()
		{
			txtAct.StringValue = _existingCitation.VersePlayPoemAct;
			txtBook.StringValue = _existingCitation.VersePlayPoemBook;
			txtScene.StringValue = _existingCitation.VersePlayPoemScene;
			txtCanto.StringValue = _existingCitation.VersePlayPoemCanto;
			txtPart.StringValue = _existingCitation.VersePlayPoemPart;
			txtLine.StringValue = _existingCitation.VersePlayPoemLine;
		}
    }
}
