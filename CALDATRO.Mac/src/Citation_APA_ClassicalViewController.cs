/*
 * Shows a one-field form for a location within a classical work and saves it as a citation of one
 * reference, either adding a new citation or updating one passed in. The three-argument
 * constructor stores the paper, the reference and the optional existing citation. ViewDidLoad
 * styles the view, wires Cancel and Insert, and prefills the field when editing. Insert, or Enter
 * in the location field, runs DoInsert, which saves through PaperService, syncs, reloads the paper
 * and returns the main window to the paper's reference tab.
 */
using System;
using Foundation;
using AppKit;
using System.Linq;
using CALDATRO.Client;
using Serilog;
using static CALDATRO.Mac.PlatformExtensions;

namespace CALDATRO.Mac
{
	public partial class Citation_APA_ClassicalViewController : NSViewController, ICitationItemViewController
	{
		#region Variables
		/// <summary>
		/// State shared by the handlers: _reference supplies the IDs of a new citation, _paper is
		/// replaced by a reloaded copy after each save, and a null _existingCitation means insert
		/// mode while a value means that object is edited in place.
		/// </summary>
		Reference _reference;
		Paper _paper;
		Citation _existingCitation;
		#endregion

		#region ICitationItemViewController
		public NSView InitialView {get; set;}
		public NSView LastView {get; set;}
		#endregion

		#region Constructors
		// Called when created from unmanaged code
		public Citation_APA_ClassicalViewController(IntPtr handle) : base(handle)
		{
			// This constructor and the coder one leave the three fields null, so Cancel and Insert
			// depend on the constructor that takes a paper and a reference.
			Initialize();
		}

		// Called when created directly from a XIB file
		[Export("initWithCoder:")]
		public Citation_APA_ClassicalViewController(NSCoder coder) : base(coder)
		{
			Initialize();
		}

        // Call to load from the XIB/NIB file
        public Citation_APA_ClassicalViewController(Paper paper, Reference reference, Citation existingCitation = null) : base("Citation_APA_ClassicalView", NSBundle.MainBundle)
        {
            //Set Vars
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

        #region Override Methods
        public override void ViewDidLoad()
        {
            base.ViewDidLoad();

            //White Background
            View.SetNSViewBackgroundColor(NSColor.White);

            //Format Buttons
            btnCancel.StyleButton(NSColor.FromRgb(255,255,255), "HelveticaNeue", 14f);
            btnInsert.StyleButton(NSColor.FromRgb(255,255,255), "HelveticaNeue", 14f);

            //Add Handlers
            btnCancel.Activated += (sender, e) => { 
                App.Context.MainWindowController.TransitionWindowMode(MainWindowController.ScreenMode.Document, _paper, EditPaperViewController.PaperTabView.RefData);  
            };

            btnInsert.Activated += (sender, e) => { 
                DoInsert();
            };

            //Edit?
            if (_existingCitation != null)
            {
                ProcessEditCitation();
                btnInsert.Title = "Update";
            }

            //Pass on enter for each field////////////////////
            ////View's inital key view
            InitialView = txtLocation;

            //Tab order
            txtLocation.NextKeyView = btnInsert;
            btnInsert.NextKeyView = txtLocation;

            //txtLocation will look for enter key being pressed
            txtLocation.WeakDelegate = this;
        }
        #endregion 

        #region Accessors
        public new Citation_APA_ClassicalView View {
			get { return (Citation_APA_ClassicalView)base.View; }
		}
		#endregion
	
        #region Events

        /// <summary>
        /// Runs for a field that has this controller as its delegate. The NSTextMovement entry in
        /// UserInfo records how editing ended; only code 16 saves, and any other code leaves the
        /// form open.
        /// </summary>
        [Export("controlTextDidEndEditing:")]
        public void EditingEnded(NSNotification notification)
        {
            //Pass Reminder on ENTER key for main fields//
            var returnCode = (notification.UserInfo.ObjectForKey(new NSString("NSTextMovement")) as NSNumber).Int32Value;
            
            //Return
            if (returnCode == 16)
            {
                DoInsert();
            }   
        }

        /// <summary>
        /// The new Citation takes both IDs from _reference. In edit mode the field value is copied
        /// onto _existingCitation instead, which keeps its own IDs. The text is not checked, so an
        /// empty field saves an empty location.
        /// </summary>
        private void DoInsert() {

			//Build Entry
			Citation myCitation = new Citation();
			myCitation.Reference = _reference;
			myCitation.LocalPaperID = _reference.LocalPaperID;
			myCitation.LocalReferenceID = _reference.LocalReferenceID;
			myCitation.ClassicalWorkLocation = txtLocation.StringValue;

			if (_existingCitation == null) {
				
				//Add Entry
				InsertCitation(myCitation);

			} else {

				_existingCitation.ClassicalWorkLocation = txtLocation.StringValue;
				
				EditCitation(_existingCitation);
			}
			//Return to Document View
			App.Context.MainWindowController.TransitionWindowMode(MainWindowController.ScreenMode.Document, _paper, EditPaperViewController.PaperTabView.RefData);    
		}

        private void InsertCitation(Citation myCitation)
		{
			// Each save uses its own PaperService. Sync follows the add, then the paper is
			// reloaded by LocalPaperID, so DoInsert navigates with the updated copy.
			var myService = new PaperService(App.Context);
			myService.AddCitationToPaper(myCitation);
			PlatformExtensions.Sync();

            _paper = myService.GetPaper(_paper.LocalPaperID);
        }

		private void EditCitation(Citation myCitation){

			var myService = new PaperService(App.Context);
			myService.EditCitation(myCitation);
			PlatformExtensions.Sync();

            _paper = myService.GetPaper(_paper.LocalPaperID);
        }

		private void ProcessEditCitation(){
            // Called from ViewDidLoad only in edit mode, so the form opens showing the stored
            // location.
            txtLocation.StringValue = _existingCitation.ClassicalWorkLocation;
         }
		#endregion
	}
}
