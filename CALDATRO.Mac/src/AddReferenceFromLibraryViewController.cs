/*
 * Screen for choosing references from the library to attach to a paper. ViewDidLoad fetches the
 * paper's available references once through PaperService, then ListReferences builds the table
 * from the search results, the current selection (_selectedRefs) and the paper's own references.
 * The table delegate receives this controller and the same _selectedRefs list. AddReferenceToList
 * and RemoveReferenceFromList change that selection and relabel the Add button. Add flags and
 * saves the selection, syncs, reloads the paper and returns to the document; Cancel returns to the
 * reference tab.
 */
using System;
using Foundation;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Linq;
using CALDATRO.Client;
using AppKit;
using CoreAnimation;

namespace CALDATRO.Mac
{
	public partial class AddReferenceFromLibraryViewController : AppKit.NSViewController
	{
		public AddReferenceFromLibraryViewController(IntPtr handle) : base(handle)
		{
			Initialize();
		}

		[Export("initWithCoder:")]
		public AddReferenceFromLibraryViewController(NSCoder coder) : base(coder)
		{
			Initialize();
		}

		List<Reference> _references;
		List<Reference> _selectedRefs = new List<Reference>();

		/// <summary>
		/// Only this constructor sets _paper, and ViewDidLoad and ListReferences both read it.
		/// </summary>
		public AddReferenceFromLibraryViewController(Paper paper)
			: base("AddReferenceFromLibraryView", NSBundle.MainBundle)
		{
			_paper = paper;
			Initialize();
		}

		void Initialize()
		{
			//Add Style to View
			View.SetNSViewBackgroundColor(NSColor.White);
		}

		//Strongly Typed View initialisation
		new public AddReferenceFromLibraryView View
		{
			get
			{
				return (AddReferenceFromLibraryView)base.View;
			}
		}

		Paper _paper;
		//Things that have to happen after the view loads
        public override void ViewDidLoad()
        {
			//Call the base class method first
            base.ViewDidLoad();

			btnCancel.StyleButton(NSColor.FromRgb(255, 255, 255), "HelveticaNeue", 14);
			btnAdd.StyleButton(NSColor.FromRgb(255, 255, 255), "HelveticaNeue", 14);

			// The available references are fetched only while none are cached, and later searches
			// filter this list.
			if (_references == null)
			{
				PaperService paperService = new PaperService(PlatformExtensions.App.Context);
                _references = paperService.GetAvailableReferencesForPaper(_paper.LocalPaperID);
			}

			ListReferences();

			//Action for the Cancel Button
			btnCancel.Activated += (sender, ec) =>
			{
				PlatformExtensions.App.Context.MainWindowController.CancelReference(_paper, EditPaperViewController.PaperTabView.RefData);
			};

			//Action for the Add Button
			btnAdd.Activated += (sender, ec) =>
			{
				PaperService paperService = new PaperService(PlatformExtensions.App.Context);

				//Add Reference
				foreach (Reference myReference in _selectedRefs)
				{
					myReference.AddToPaper = true;
				}

				//Update References in database
				paperService.UpdateReferencesInPaper(_paper.LocalPaperID, _selectedRefs);

				List<ErrorMessage> syncedRefs = paperService.Errors.Where(x => x.ErrorType == Enums.ErrorMessageType.SyncedReference).ToList();

				//Sync with Server
				PlatformExtensions.Sync();

				//Get the Paper with updated the references
				_paper = paperService.GetPaper(_paper.LocalPaperID);

				//Transition the view back to the document
				PlatformExtensions.App.Context.MainWindowController.TransitionWindowMode(MainWindowController.ScreenMode.Document, _paper, EditPaperViewController.PaperTabView.RefData, false);
			};

			//Search Action
			txtSearch.Changed += (sender, ec) =>
			{
				// An empty box becomes null, which ListReferences treats as no search: the paper's
				// references are merged in and everything is sorted.
				string searchTerm = (txtSearch.StringValue.Length > 0 ? txtSearch.StringValue : null);

				// If the search throws, it runs once more, and a second exception leaves the
				// handler.
				try
				{
					ListReferences(searchTerm);
				}
				catch (Exception)
				{
					ListReferences(searchTerm);
				}

			};

		}

		public void ListReferences(string search = null)
        {
			//Search
			ReferenceService refService = new ReferenceService(PlatformExtensions.App.Context);
			// Filters the cached _references by the term.
			List<Reference> filteredReferences = refService.SearchReferences(_references, search);
            List<Reference> distinctRefs = new List<Reference>();
            if (filteredReferences != null)
            {
                distinctRefs.AddRange(filteredReferences);
            }

            // Selected references are appended even when the search left them out, skipping IDs
            // already present; for example, filtered IDs {1,2} with selected {2,5} give {1,2,5}.
            if (_selectedRefs != null)
            {
                foreach (Reference ref1 in _selectedRefs.OrderBy(x => x.Value))
                {
                    if (!distinctRefs.Any(x => x.LocalReferenceID == ref1.LocalReferenceID))
                    {
                        distinctRefs.Add(ref1);
                    }
                }
            }

            // With no search, entries sharing an ID with a paper reference are removed and
            // replaced by the paper's copies.
            if (search == null && _paper.References != null)
            {
				//Remove any duplicates
				foreach (Reference ref1 in _paper.References)
                {
					distinctRefs.RemoveAll(x => x.LocalReferenceID == ref1.LocalReferenceID);
                }

				//Add Paper References
				distinctRefs.AddRange(_paper.References);
            }

            // Only the unsearched list is sorted by Value; search results keep their service
            // order, with selections after them.
            if (search == null)
            {
                distinctRefs = distinctRefs.OrderBy(x => x.Value).ToList();
            }

			//Set to default in this document
			svRefLibrary.Hidden = true;
			// The empty-state label shows by default and is swapped for the table only when some
			// reference has a Name.
			lblRefLabel.Hidden = true;
			lblNoData.Hidden = false;

			//Check to see if any of the references have names
			if (distinctRefs.Any(x => x.Name != null))
			{
				//Init references list
				tblReferenceDataSource myDataSource = new tblReferenceDataSource();
				// References with a null Name are left out of the table.
				myDataSource.References = distinctRefs.Where(x => x.Name != null).ToList();

				//Set the Data Source
				tblRefLibrary.DataSource = myDataSource;
				// The delegate receives the same _selectedRefs list object, not a copy.
				tblRefLibrary.Delegate = new ReferenceLibraryTableDelegate(this, myDataSource, _paper.References, _selectedRefs);

				svRefLibrary.Hidden = false;
				lblRefLabel.Hidden = false;
				lblNoData.Hidden = true;
			}

        }

		public void ReloadTable()
		{
			tblRefLibrary.ReloadData();
		}

		public void AddReferenceToList(Reference myReference)
		{
			// Matching is by LocalReferenceID, so adding the same reference twice keeps one entry.
			if (!_selectedRefs.Any(x => x.LocalReferenceID == myReference.LocalReferenceID))
			{
				_selectedRefs.Add(myReference);
			}

			//Update Button
			btnAdd.Title = "Add to Paper";
			// The count is appended to the title, so three selections give "Add to Paper (3)" and
			// none gives the plain title.
			if (_selectedRefs.Count > 0)
			{
				btnAdd.Title = String.Format("{0} ({1})", btnAdd.Title, _selectedRefs.Count.ToString());
			}

			// FormatButton's result is stored back in the outlet.
			btnAdd = PlatformExtensions.App.Context.MainWindowController.FormatButton(btnAdd, MainWindowController.ButtonFormatType.General);

		}

		public void RemoveReferenceFromList(Reference myReference)
		{
			if (_selectedRefs.Any(x=>x.LocalReferenceID == myReference.LocalReferenceID))
            {
				// Removes every entry with that LocalReferenceID.
				_selectedRefs.RemoveAll(x => x.LocalReferenceID == myReference.LocalReferenceID);
            }

			//Update Button
			btnAdd.Title = "Add to Paper";
			if (_selectedRefs.Count > 0)
			{
				btnAdd.Title = String.Format("{0} ({1})", btnAdd.Title, _selectedRefs.Count.ToString());
			}

			btnAdd = PlatformExtensions.App.Context.MainWindowController.FormatButton(btnAdd, MainWindowController.ButtonFormatType.General);

		}
	}
}
