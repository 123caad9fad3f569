/*
 * Shows the citation-entry panel for one reference of a paper. When the controller's view loads,
 * it dims its own background, turns the detail area white, and fills that area with a
 * sub-controller chosen from the reference's citation type. The paper, reference and optional
 * existing citation given to the constructor are passed unchanged to whichever sub-controller is
 * built. Manuscript types get no sub-controller: a citation is saved at once and the main window
 * returns to the paper's reference tab. When the chosen sub-controller exposes an InitialView, it
 * is republished through this controller's InitialView property.
 */
using System;

using Foundation;
using AppKit;
using CALDATRO.Client;
using CALDATRO.Model;
using CALDATRO.Engine;


namespace CALDATRO.Mac
{
    public partial class CreateCitationView : NSView
    {
        public CreateCitationView(IntPtr handle) : base(handle)
        {
			Initialize ();
        }

        [Export("initWithCoder:")]
        public CreateCitationView(NSCoder coder) : base(coder)
        {
			Initialize ();
        }

        void Initialize ()
        {
            
        }
    }

    public partial class CreateCitationViewController : NSViewController
    {
        #region Private Variables
        private Reference _reference;
		private Paper _paper;
        /// <summary>
        /// Null unless the caller passes a citation; DisplayCitationDetail hands it as-is to every
        /// citation sub-controller it builds.
        /// </summary>
        private Citation _existingCitation;

        #endregion

        #region Constructors

        public CreateCitationViewController (IntPtr handle) : base (handle)
		{
			Initialize ();
		}

		[Export ("initWithCoder:")]
		public CreateCitationViewController (NSCoder coder) : base (coder)
		{
			Initialize ();
		}

        /// <summary>
        /// Loads the CreateCitationView nib from the main bundle. The view itself loads lazily, so
        /// the fields set here are what ViewDidLoad and DisplayCitationDetail read later.
        /// </summary>
        public CreateCitationViewController(Paper paper, Reference reference, Citation existingCitation = null) : base("CreateCitationView", NSBundle.MainBundle)
        {
            _reference = reference;
            _paper = paper;
            _existingCitation = existingCitation;

            Initialize();
        }

        void Initialize ()
		{
            
		}

        #endregion

		public override void ViewDidLoad()
		{
			base.ViewDidLoad();

			View.SetNSViewBackgroundColor(NSColor.FromCalibratedRgba(0, 0, 0, 125));

			vwCitationDetail.SetNSViewBackgroundColor (NSColor.White);

			DisplayCitationDetail(_reference.ReferenceTypeID);
		}

        #region Properties

        /// <summary>
        /// Set by DisplayCitationDetail from the sub-controller's InitialView. It keeps its
        /// previous value, null at first, when no sub-controller is built or the one built reports
        /// none.
        /// </summary>
        public NSView InitialView { get; set; }

        /// <summary>
        /// Retypes the base View as CreateCitationView; the cast assumes the nib's root view has
        /// that class.
        /// </summary>
        public new CreateCitationView View
        {
            get { return (CreateCitationView)base.View; }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Clears vwCitationDetail first, so repeated calls never stack two forms. It then asks
        /// ReferenceTypeEngine which citation type the reference type maps to. Several citation
        /// types share one form; for example, APA_General and APA_Hyperlink both get the APA
        /// standard form. A citation type not listed in the switch leaves the area empty and
        /// InitialView unchanged.
        /// </summary>
        private void DisplayCitationDetail(int referenceTypeID)
        {
            foreach (NSView view in vwCitationDetail.Subviews)
            {
                view.RemoveFromSuperview();
            }

            ReferenceTypeEngine rteng = new ReferenceTypeEngine("");
            Enums.CitationType ct = rteng.GetCitationTypeForReferenceType(referenceTypeID);

            ICitationItemViewController citationController = null;

            switch (ct)
            {
                case Enums.CitationType.APA_General:
                case Enums.CitationType.APA_Hyperlink:
                    citationController = new Citation_APA_StandardViewController(_paper, _reference, _existingCitation);

                    // The controller is held through the interface, so it is cast back to its
                    // class to reach the View that gets embedded.
                    vwCitationDetail.AddSubview(((Citation_APA_StandardViewController)citationController).View);
                    break;

                case Enums.CitationType.APA_HolyWorks:
                case Enums.CitationType.APA_Play:
                    citationController = new Citation_APA_HolyWorksViewController(_paper, _reference, _existingCitation);

                    vwCitationDetail.AddSubview(((Citation_APA_HolyWorksViewController)citationController).View);
                    break;

                case Enums.CitationType.APA_Classical:
                    citationController = new Citation_APA_ClassicalViewController(_paper, _reference, _existingCitation);

                    vwCitationDetail.AddSubview(((Citation_APA_ClassicalViewController)citationController).View);
                    break;

                case Enums.CitationType.APA_Letter:
                    citationController = new Citation_APA_LetterViewController(_paper, _reference, _existingCitation);

                    vwCitationDetail.AddSubview(((Citation_APA_LetterViewController)citationController).View);
                    break;

                // Manuscripts add no form. The citation is stored through PaperService before Sync
                // is called, and the window transition runs last. citationController stays null in
                // this branch.
                case Enums.CitationType.APA_Manuscript:
                case Enums.CitationType.MLA_Manuscript:


                    //For manuscripts, they do not have a citation.  So create a "citation" to fill the LocalPaperID automatically.

                    Citation citation = new Citation();
                    citation.Reference = _reference;
                    citation.LocalPaperID = _reference.LocalPaperID;
                    citation.LocalReferenceID = _reference.LocalReferenceID;

                    PaperService paperService = new PaperService(PlatformExtensions.App.Context);
                    paperService.AddCitationToPaper(citation);

					PlatformExtensions.Sync();

					//Reload the references tab.
					PlatformExtensions.App.Context.MainWindowController
                        .TransitionWindowMode(MainWindowController.ScreenMode.Document, _paper, EditPaperViewController.PaperTabView.RefData, false);
                    break;

                case Enums.CitationType.MLA_VersePlayPoem:
                    citationController = new Citation_MLA_VersePlayPoemViewController(_paper, _reference, _existingCitation);

                    vwCitationDetail.AddSubview(((Citation_MLA_VersePlayPoemViewController)citationController).View);
                    break;

                case Enums.CitationType.MLA_Classical:
                     citationController =new Citation_MLA_ClassicalViewController(_paper, _reference, _existingCitation);

                    vwCitationDetail.AddSubview(((Citation_MLA_ClassicalViewController)citationController).View);
                    break;

                case Enums.CitationType.MLA_MultiVolume:
                    citationController = new Citation_MLA_MultiVolumeController(_paper, _reference, _existingCitation);

                    vwCitationDetail.AddSubview(((Citation_MLA_MultiVolumeController)citationController).View);
                    break;
				case Enums.CitationType.MLA_Greek_StandardText:
					citationController = new Citation_MLA_Greek_ViewController (_paper, _reference, _existingCitation);

					vwCitationDetail.AddSubview (((Citation_MLA_Greek_ViewController)citationController).View);
					break;
                case Enums.CitationType.MLA_TimeBased:
                    citationController = new Citation_MLA_TimeBased_ViewController(_paper, _reference, _existingCitation);

                    vwCitationDetail.AddSubview(((Citation_MLA_TimeBased_ViewController)citationController).View);
                    break;
            }

            // Both checks are needed: the manuscript branch and unmatched types leave the
            // controller null, and a form may report no InitialView.
            if (citationController != null && citationController.InitialView != null)
            {
                this.InitialView = citationController.InitialView;
            }
        }

        #endregion
    }
}
