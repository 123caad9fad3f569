/*
 * Controller for the title-page abstract section. It styles four buttons and switches the paper's
 * abstract and keywords on or off through PaperService and PaperOperations. The state it shares is
 * _paper and _hasKeywords: every action updates them, then calls SetDisplay to redraw the buttons
 * from them. Adding or removing the abstract saves the title page, reloads the paper by
 * LocalPaperID, and only when the service reports no errors runs the operations, syncs and
 * refreshes the main window.
 */
using System;

using Foundation;
using AppKit;
using CALDATRO.Model;
using CALDATRO.Client;
using Serilog;
using System.Linq;

namespace CALDATRO.Mac
{
	public partial class EditPaper_TitlePage_AbstractSectionViewController : NSViewController
	{
		/// <summary>
		/// Paper being edited; after each abstract change it is replaced by the copy reloaded from
		/// the service, and SetDisplay reads its IncludeAbstract.
		/// </summary>
		private Paper _paper;
		/// <summary>
		/// Chooses between the add and delete keyword buttons; abstract changes recompute it from
		/// PaperOperations, while keyword actions set it directly.
		/// </summary>
		private bool _hasKeywords;

		#region Constructors

		// Called when created from unmanaged code
		public EditPaper_TitlePage_AbstractSectionViewController (IntPtr handle) : base (handle)
		{
			Initialize ();
		}
		
		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public EditPaper_TitlePage_AbstractSectionViewController (NSCoder coder) : base (coder)
		{
			Initialize ();
		}
		
		// Call to load from the XIB/NIB file
		public EditPaper_TitlePage_AbstractSectionViewController (Paper paper, bool hasKeywords) : base ("EditPaper_TitlePage_AbstractSectionView", NSBundle.MainBundle)
		{
			// Only this constructor fills the fields; the handle and coder constructors leave
			// _paper null, which SetDisplay in ViewDidLoad would dereference.
			_paper = paper;
			_hasKeywords = hasKeywords;
			Initialize ();
		}
		
		// Shared initialization code
		void Initialize ()
		{
		}
		
		#endregion

		//strongly typed view accessor
		public new EditPaper_TitlePage_AbstractSectionView View
		{
			get
			{
				return (EditPaper_TitlePage_AbstractSectionView)base.View;
			}
		}

		public override void ViewDidLoad ()
		{
			this.btnAddAbstract.StyleButton (NSColor.FromRgb (255, 255, 255), "HelveticaNeue", 14);

			this.btnDeleteAbstract.StyleButton (NSColor.FromRgb (255, 255, 255), "HelveticaNeue", 14);

			this.btnAddKeywords.StyleButton (NSColor.FromRgb (255, 255, 255), "HelveticaNeue", 14);

			this.btnDeleteKeywords.StyleButton (NSColor.FromRgb (255, 255, 255), "HelveticaNeue", 14);

			// Runs before the handlers are attached, so the first layout comes straight from the
			// constructor arguments.
			SetDisplay ();

			this.btnAddAbstract.Activated += (sender, e) => {

				this.AddAbstract ();

			};

			this.btnDeleteAbstract.Activated += (sender, e) => {

				this.DeleteAbstract ();

			};
			this.btnAddKeywords.Activated += (sender, e) => {

				this.AddKeywords ();

			};
			this.btnDeleteKeywords.Activated += (sender, e) => {

				this.DeleteKeywords ();

			};
		}

		private void AddAbstract()
		{
			var myService = new PaperService(PlatformExtensions.App.Context);
			// The flag is set before UpdateTitlePage so the saved title page includes the
			// abstract.
			_paper.IncludeAbstract = true;
			myService.UpdateTitlePage(_paper);

			// The reload happens before the error check, so SetDisplay below reflects the stored
			// paper even when the update failed.
			_paper = myService.GetPaper(_paper.LocalPaperID);

			if(myService.Errors.Count == 0)
			{
				var abstractOperations = new PaperOperations();
				abstractOperations.AddAbstract (_paper);
				// Keyword state is re-derived from the reloaded paper rather than kept from
				// before.
				_hasKeywords = abstractOperations.HasKeywords (_paper);

				PlatformExtensions.Sync ();

				PlatformExtensions.App.Context.MainWindowController.RefreshPaper(_paper);

			}

			SetDisplay();
		}

		private void DeleteAbstract(){

            var myService = new PaperService (PlatformExtensions.App.Context);
			// Mirror of AddAbstract with the flag cleared; the same reload, error check and
			// SetDisplay order applies.
			_paper.IncludeAbstract = false;
            myService.UpdateTitlePage (_paper);

			_paper = myService.GetPaper(_paper.LocalPaperID);

            if (myService.Errors.Count == 0) {
                var abstractOperations = new PaperOperations ();
				abstractOperations.RemoveAbstract ();
                _hasKeywords = abstractOperations.HasKeywords (_paper);

                PlatformExtensions.Sync ();

                PlatformExtensions.App.Context.MainWindowController.RefreshPaper (_paper);

            }

			SetDisplay();
        }
			

		private void AddKeywords(){

            var abstractOperations = new PaperOperations ();

            // A false result shows a prompt and leaves _hasKeywords and the buttons unchanged.
            if (!(abstractOperations.AddKeywords ())) {
                PlatformExtensions.App.Context.MainWindowController.MissingAddKeywordPrompt ();

            } else {
                _hasKeywords = true;

                SetDisplay ();
            }

        }

        private void DeleteKeywords(){

            var abstractOperations = new PaperOperations ();

            if (!(abstractOperations.RemoveKeywords ())) {
                PlatformExtensions.App.Context.MainWindowController.MissingDeleteKeywordPrompt ();

            } else {
                _hasKeywords = false;

                SetDisplay ();
            }

        }


		/// <summary>
		/// Each add/delete pair is always in opposite states, hidden and disabled together. Keyword
		/// buttons appear only when the abstract is included, e.g. IncludeAbstract true and
		/// _hasKeywords false shows delete-abstract and add-keywords; IncludeAbstract false hides
		/// both keyword buttons whatever _hasKeywords is.
		/// </summary>
		private void SetDisplay()
		{
			if (_paper.IncludeAbstract)
			{
				this.btnAddAbstract.Hidden = true;
				this.btnAddAbstract.Enabled = false;
				this.btnDeleteAbstract.Hidden = false;
				this.btnDeleteAbstract.Enabled = true;

				if (_hasKeywords)
				{
					this.btnAddKeywords.Hidden = true;
					this.btnAddKeywords.Enabled = false;
					this.btnDeleteKeywords.Hidden = false;
					this.btnDeleteKeywords.Enabled = true;
				}
				else
				{
					this.btnAddKeywords.Hidden = false;
					this.btnAddKeywords.Enabled = true;
					this.btnDeleteKeywords.Hidden = true;
					this.btnDeleteKeywords.Enabled = false;
				}
			}
			else
			{
				this.btnAddAbstract.Hidden = false;
				this.btnAddAbstract.Enabled = true;
				this.btnDeleteAbstract.Hidden = true;
				this.btnDeleteAbstract.Enabled = false;
				this.btnAddKeywords.Hidden = true;
				this.btnAddKeywords.Enabled = false;
				this.btnDeleteKeywords.Hidden = true;
				this.btnDeleteKeywords.Enabled = false;

			}
		}

	}
}
