/*
 * Collects the classical-work locator of an MLA citation (page, volume, chapter, book, section,
 * part and paragraph) and either adds a new citation for the given reference or updates an
 * existing one. The three-argument constructor stores the paper, the reference and the optional
 * existing citation. ViewDidLoad then wires the buttons, fills the fields when editing and sets
 * the tab order. The Insert/Update button and the end-of-editing callback both go through
 * DoInsert, which saves through PaperService, syncs, reloads the paper and returns the main window
 * to the document's reference tab. Cancel goes back to the same place without saving.
 */
using System;
using Foundation;
using AppKit;
using CALDATRO.Client;
using CALDATRO.Model;

namespace CALDATRO.Mac
{
	public partial class Citation_MLA_ClassicalViewController : NSViewController, ICitationItemViewController
	{
		/// <summary>
		/// Supplies LocalPaperID and LocalReferenceID to every new citation; DoInsert reads these
		/// without a null check, so this must be set before Insert is pressed.
		/// </summary>
		private Reference _reference;
		/// <summary>
		/// Paper handed back to the main window on leaving; after each save it is replaced by a
		/// freshly loaded copy, so the transition shows current data.
		/// </summary>
		private Paper _paper;
		/// <summary>
		/// Null means create mode; otherwise the button reads "Update" and DoInsert writes the
		/// field values into this same object.
		/// </summary>
		private Citation _existingCitation;

		/// <summary>
		/// Set to txtPage in ViewDidLoad, the first stop of the tab loop.
		/// </summary>
		public NSView InitialView {get;set;}
		public NSView LastView {get;set;}

		#region Constructors

		// Called when created from unmanaged code
		public Citation_MLA_ClassicalViewController (IntPtr handle) : base (handle)
		{
			Initialize ();
		}
		
		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public Citation_MLA_ClassicalViewController (NSCoder coder) : base (coder)
		{
			Initialize ();
		}

		// Call to load from the XIB/NIB file
		public Citation_MLA_ClassicalViewController (Paper paper, Reference reference, Citation existingCitation = null) : base ("Citation_MLA_ClassicalView", NSBundle.MainBundle)
		{
			// The handle and coder constructors leave these fields null; only this constructor
			// prepares the controller for DoInsert.
			_paper = paper;
			_reference = reference;
			_existingCitation = existingCitation;

			Initialize ();
		}

		// Shared initialization code
		void Initialize ()
		{
		}

		#endregion

		//strongly typed view accessor
		#region View
		public override void ViewDidLoad ()
		{
			base.ViewDidLoad();

			// Button colours and fonts are applied here because the outlets are only connected
			// once the view has loaded.
			PlatformExtensions.SetNSViewBackgroundColor(View, NSColor.White);


			btnCancel.StyleButton(NSColor.FromRgb(255, 255, 255), "HelveticaNeue", 14);
			btnInsert.StyleButton(NSColor.FromRgb(255, 255, 255), "HelveticaNeue", 14);

			// Cancel leaves the fields unsaved and goes straight back to the reference data tab.
			btnCancel.Activated += (a, c) => 
			{
				PlatformExtensions.App.Context.MainWindowController.TransitionWindowMode(MainWindowController.ScreenMode.Document, _paper, EditPaperViewController.PaperTabView.RefData, false);
			};
			btnInsert.Activated += (a, c) =>
			{
				DoInsert();
			};

			// Prefilling must wait for ViewDidLoad, since the text fields do not exist when the
			// constructor runs.
			if (_existingCitation != null)
			{
				ProcessEditCitation();
				btnInsert.Title = "Update";
			}

			// Tab order runs page, volume, chapter, book, section, part, paragraph, Insert, and
			// then wraps back to page.
			InitialView = txtPage;
			txtPage.NextKeyView = txtVolume;
			txtVolume.NextKeyView = txtChapter;
			txtChapter.NextKeyView = txtBook;
			txtBook.NextKeyView = txtSection;
			txtSection.NextKeyView = txtPart;
			txtPart.NextKeyView = txtParagraph;
			txtParagraph.NextKeyView = btnInsert;
			btnInsert.NextKeyView = txtPage;

			// Only txtPage has this controller as its delegate, so EditingEnded fires only when
			// editing of the page field ends.
			txtPage.WeakDelegate = this;
		}
		public new Citation_MLA_ClassicalView View {
			get { return (Citation_MLA_ClassicalView)base.View; }
		}
		#endregion

		/// <summary>
		/// Exported under the delegate selector so AppKit can call it. When the NSTextMovement
		/// value in UserInfo is 0x10, the citation is saved at once. The cast assumes that key is
		/// present.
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

			// The new citation takes its paper and reference IDs from the reference, not from
			// _paper.
			myCitation.Reference = _reference;
			myCitation.LocalPaperID = _reference.LocalPaperID;
			myCitation.LocalReferenceID = _reference.LocalReferenceID;

			myCitation.ClassicalPage = txtPage.StringValue;
			myCitation.ClassicalBook = txtBook.StringValue;
			myCitation.ClassicalVolume = txtVolume.StringValue;
			myCitation.ClassicalChapter = txtChapter.StringValue;
			myCitation.ClassicalBook = txtBook.StringValue;
			myCitation.ClassicalSection = txtSection.StringValue;
			myCitation.ClassicalPart = txtPart.StringValue;
			myCitation.ClassicalParagraph = txtParagraph.StringValue;

			// In edit mode the existing object is changed in place and passed to EditCitation; the
			// new object is only saved in create mode.
			if (_existingCitation == null)
			{
				InsertCitation (myCitation);
			} 
			else 
			{
				_existingCitation.ClassicalPage = txtPage.StringValue;
				_existingCitation.ClassicalBook = txtBook.StringValue;
				_existingCitation.ClassicalVolume = txtVolume.StringValue;
				_existingCitation.ClassicalChapter = txtChapter.StringValue;
				_existingCitation.ClassicalBook = txtBook.StringValue;
				_existingCitation.ClassicalSection = txtSection.StringValue;
				_existingCitation.ClassicalPart = txtPart.StringValue;
				_existingCitation.ClassicalParagraph = txtParagraph.StringValue;
				
				EditCitation (_existingCitation);
			}

			// Runs after both branches, so a saved citation always ends on the reference data tab,
			// using the reloaded _paper.
			PlatformExtensions.App.Context.MainWindowController.TransitionWindowMode(MainWindowController.ScreenMode.Document, _paper, EditPaperViewController.PaperTabView.RefData, false);
		}

		private void InsertCitation(Citation myCitation)
		{
			// Each save creates its own PaperService on the app context. The order is: add, Sync,
			// then reload the paper by its local ID.
			var paperServices = new PaperService(PlatformExtensions.App.Context);
			paperServices.AddCitationToPaper (myCitation);

			PlatformExtensions.Sync();

			_paper = paperServices.GetPaper(_paper.LocalPaperID);
		}

		/// <summary>
		/// Same sequence as InsertCitation, but it calls EditCitation on the service for an
		/// existing record.
		/// </summary>
		private void EditCitation(Citation myCitation)
		{
			var paperServices = new PaperService(PlatformExtensions.App.Context);
			paperServices.EditCitation (myCitation);

			PlatformExtensions.Sync();

			_paper = paperServices.GetPaper(_paper.LocalPaperID);
		}

		/// <summary>
		/// Copies the stored values into the fields; it is called only from ViewDidLoad, once the
		/// outlets exist.
		/// </summary>
		private void ProcessEditCitation()
		{
			txtPage.StringValue = _existingCitation.ClassicalPage;
			txtBook.StringValue = _existingCitation.ClassicalBook;
			txtVolume.StringValue = _existingCitation.ClassicalVolume;
			txtChapter.StringValue = _existingCitation.ClassicalChapter;
			txtBook.StringValue = _existingCitation.ClassicalBook;
			txtSection.StringValue = _existingCitation.ClassicalSection;
			txtPart.StringValue = _existingCitation.ClassicalPart;
			txtParagraph.StringValue = _existingCitation.ClassicalParagraph;
		}
	}
}
