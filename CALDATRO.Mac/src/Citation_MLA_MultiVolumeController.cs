/*
 * Drives a form for the multi-volume parts of a citation: letter number and pages. The controller
 * is built with a paper, a reference and an optional existing citation. In edit mode ViewDidLoad
 * fills both fields and relabels Insert as Update. Insert, or ending edit of the pages field with
 * movement code 16, runs DoInsert. DoInsert creates or updates the citation through PaperService,
 * syncs, reloads the paper and shows the document screen's reference-data tab. Cancel goes to the
 * same screen without saving.
 */
using AppKit;
using Foundation;
using System;
using CALDATRO.Client;
using CALDATRO.Model;
using CoreGraphics;

namespace CALDATRO.Mac
{
    [Register("Citation_MLA_MultiVolumeController")]
    public partial class Citation_MLA_MultiVolumeController : NSViewController, ICitationItemViewController
    {
        
        /// <summary>
        /// Supplies the new citation's Reference object and both its local paper ID and local
        /// reference ID.
        /// </summary>
        Reference _reference { get; set; }
        /// <summary>
        /// Paper handed back to the document screen; replaced by a reloaded copy after each save.
        /// </summary>
        Paper _paper { get; set; }
        /// <summary>
        /// Null means insert mode; otherwise the citation that is overwritten and saved.
        /// </summary>
        Citation _existingCitation { get; set; }

        public NSView InitialView { get; set; }
        public NSView LastView { get; set; }

        public Citation_MLA_MultiVolumeController(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public Citation_MLA_MultiVolumeController(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        /// <summary>
        /// Loads the Citation_MLA_MultiVolume nib from the main bundle; leaving existingCitation
        /// out selects insert mode.
        /// </summary>
        public Citation_MLA_MultiVolumeController(Paper paper, Reference reference, Citation existingCitation = null) : base("Citation_MLA_MultiVolume", NSBundle.MainBundle)
        {
            _paper = paper;
            _reference = reference;
            _existingCitation = existingCitation;
            Initialize();
        }

        void Initialize()
        {

        }

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();
            PlatformExtensions.SetNSViewBackgroundColor(this.View, NSColor.White);
            PlatformExtensions.StyleButton(btnCancel, NSColor.FromRgb(255,255,255), "HelveticaNeue", 14);
            PlatformExtensions.StyleButton(btnInsert, NSColor.FromRgb(255,255,255), "HelveticaNeue", 14);
            btnCancel.Activated += (a, c) => 
            {
                PlatformExtensions.App.Context.MainWindowController.TransitionWindowMode(MainWindowController.ScreenMode.Document, _paper, EditPaperViewController.PaperTabView.RefData);
            };

            btnInsert.Activated += (a, c) => 
            {
                DoInsert();
            };

            // Fields are filled before editing starts, so an untouched form saves the stored
            // values unchanged.
            if(_existingCitation != null)
            {
                ProcessEditCitation();
                btnInsert.Title = "Update";
            }

            // Tab alternates between the two text fields; the Insert button is not part of this
            // loop.
            InitialView = txtLetterNumber;
            txtLetterNumber.NextKeyView = txtPages;
            txtPages.NextKeyView = txtLetterNumber;
            // Only the pages field reports to this controller, so EditingEnded fires just when
            // that field ends editing.
            this.txtPages.WeakDelegate = this;
        }

        [Export("controlTextDidEndEditing:")]
        public void EditingEnded(NSNotification notification)
        {
            // Reads the movement code stored under NSTextMovement in UserInfo, via its string
            // form, as an int.
            var textMove = int.Parse(((NSNumber)notification.UserInfo.ObjectForKey((NSString)"NSTextMovement")).StringValue);

            // Code 16 submits like the Insert button; any other code saves nothing.
            if (textMove == 16)
            {
                DoInsert();
            }
        }

        /// <summary>
        /// The nib's root view must be a Citation_MLA_MultiVolume or this cast throws
        /// InvalidCastException.
        /// </summary>
        public new Citation_MLA_MultiVolume View
        {
            get { return (Citation_MLA_MultiVolume)base.View; }

        }

        private void DoInsert()
        {
            var myCitation = new Citation();
            myCitation.Reference = this._reference;
            // The paper ID comes from the reference, not from _paper.
            myCitation.LocalPaperID = _reference.LocalPaperID;
            myCitation.LocalReferenceID = _reference.LocalReferenceID;

            myCitation.MultiVolumeLetterNumber = txtLetterNumber.StringValue;
            myCitation.MultiVolumePages = txtPages.StringValue;
            


            // In edit mode only the existing citation is saved, with both text values copied onto
            // it, so its IDs and reference are kept.
            if(this._existingCitation == null)
            {
                InsertCitation(myCitation);
            }
            else
            {
                _existingCitation.MultiVolumeLetterNumber = this.txtLetterNumber.StringValue;
                _existingCitation.MultiVolumePages = this.txtPages.StringValue;
                EditCitation(_existingCitation);
            }

            // Runs after the save and reload, so the document screen gets the reloaded paper.
            PlatformExtensions.App.Context.MainWindowController.TransitionWindowMode(MainWindowController.ScreenMode.Document, _paper, EditPaperViewController.PaperTabView.RefData);
        }
        private void InsertCitation(Citation myCitation)
        {


            // Creates a PaperService per save over the shared app context.
            var paperService = new PaperService(PlatformExtensions.App.Context);
            paperService.AddCitationToPaper(myCitation);

            PlatformExtensions.Sync();

            /*
                any insert to a document that is not sync-ed, nor new is marked for sync. The sync
                needs to occur, and then the document needs to be retrieved again so we don't work
                with any newly generated IDs
            */
            _paper = paperService.GetPaper(_paper.LocalPaperID);

        }
        /// <summary>
        /// Same sequence as InsertCitation: save the change, sync, reload the paper.
        /// </summary>
        private void EditCitation(Citation myCitation)
        {


            var paperService = new PaperService(PlatformExtensions.App.Context);
            paperService.EditCitation(myCitation);

            PlatformExtensions.Sync();

            /*
                any insert to a document that is not sync-ed, nor new is marked for sync. The sync
                needs to occur, and then the document needs to be retrieved again so we don't work
                with any newly generated IDs
            */
            _paper = paperService.GetPaper(_paper.LocalPaperID);

        }

        /// <summary>
        /// Fills the fields from the stored citation, the reverse of what DoInsert reads.
        /// </summary>
        private void ProcessEditCitation()
        {
            this.txtLetterNumber.StringValue = _existingCitation.MultiVolumeLetterNumber;
            this.txtPages.StringValue = _existingCitation.MultiVolumePages;
        }
    }
}
