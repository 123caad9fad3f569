/*
 * Drives the wizard's Cancel, Back and Next buttons, choosing where each one goes by whether the
 * wizard was opened for a paper. Next is enabled only when the constructor's canCreate is true.
 * Back is disabled once the wizard's reference has a positive LocalReferenceID.
 */
using System;
using System.Linq;

using AppKit;
using Foundation;
using CALDATRO.Engine;

namespace CALDATRO.Mac
{
    [Register("HomeReferenceWizardFooterViewController")]
    public class HomeReferenceWizardFooterViewController : NSViewController
    {
        private ReferenceWizard _wizard;
        private Paper _paper;
        private ReferenceType _refType;
        private bool _canCreate;
        private bool _isEdit;

        /// <summary>
        /// Hands callers the btnCancel outlet.
        /// </summary>
        public NSButton GenerateButton { get { return btnCancel; } }

        #region Constructors

        // Called when created from unmanaged code
        public HomeReferenceWizardFooterViewController(IntPtr handle) : base(handle)
        {
            this.Initialize();
        }

        // Called when created directly from a XIB file
        [Export("initWithCoder:")]
        public HomeReferenceWizardFooterViewController(NSCoder coder) : base(coder)
        {
            this.Initialize();
        }

        // Call to load from the XIB/NIB file
        public HomeReferenceWizardFooterViewController(ReferenceWizard wizard, ReferenceType refType, Paper paper = null, bool canCreate = true, bool isEdit = false) : base("HomeReferenceWizardFooterView", NSBundle.MainBundle)
        {
            // paper is null when the wizard was opened without a document. refType, canCreate and
            // isEdit are kept for ViewDidLoad and the Next button.
            _wizard = wizard;
            _paper = paper;
            _refType = refType;
            _canCreate = canCreate;
            _isEdit = isEdit;
            // Comes after the assignments because reading View in Initialize loads the nib and
            // runs ViewDidLoad, which reads _wizard and _canCreate.
            this.Initialize();
        }

        // Shared initialization code
        void Initialize()
        {
            View.SetNSViewBackgroundColor(NSColor.White);
        }
        #endregion

        //strongly typed view accessor
        public new HomeReferenceWizardFooterView View
        {
            get
            {
                return (HomeReferenceWizardFooterView)base.View;
            }
        }

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();

            // All three buttons get the same colour, font name and size.
            btnCancel.StyleButton(NSColor.FromRgb(255, 255, 255), "HelveticaNeue", 14);
            btnBack.StyleButton(NSColor.FromRgb(255, 255, 255), "HelveticaNeue", 14);
            btnNext.StyleButton(NSColor.FromRgb(255, 255, 255), "HelveticaNeue", 14);

            btnCancel.Activated += delegate (object sender, EventArgs e)
            {
                // Without a paper, Cancel returns to the home screen. With one, it switches back
                // to document mode for that paper on the reference data tab.
                if (_paper == null)
                    PlatformExtensions.App.Context.MainWindowController.ShowHome();
                else
                    PlatformExtensions.App.Context.MainWindowController.TransitionWindowMode(MainWindowController.ScreenMode.Document, _paper, EditPaperViewController.PaperTabView.RefData, false);
            };

            btnBack.Activated += delegate (object sender, EventArgs e)
            {
                // fromPaper is true exactly when a paper was given, and it tells the type screen
                // where the wizard was started from.
                bool fromPaper = true;
                if (_paper == null)
                    fromPaper = false;
                PlatformExtensions.App.Context.MainWindowController.ShowRefType(fromPaper);
            };

            btnNext.Activated += delegate (object sender, EventArgs e)
            {
                bool fromPaper = true;
                if (_paper == null)
                    fromPaper = false;
                // Passes the wizard's current reference and type to the confirm screen, along with
                // isEdit as given to the constructor.
                PlatformExtensions.App.Context.MainWindowController.ShowRefConfirm(_wizard.Reference, _refType, fromPaper, _isEdit);
            };

            // Next starts disabled and is enabled only when canCreate was true.
            btnNext.Enabled = false;
            if (_canCreate)
                btnNext.Enabled = true;

            // A reference with a positive LocalReferenceID cannot be sent back to the type screen
            // from this footer.
            if (_wizard.Reference.LocalReferenceID > 0)
                btnBack.Enabled = false;
        }

        #region Outlets

        [Outlet]
        NSButton btnBack { get; set; }

        [Outlet]
        NSButton btnCancel { get; set; }

        [Outlet]
        NSButton btnNext { get; set; }

        /// <summary>
        /// Disposes each designer outlet that is set and clears the property.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (btnNext != null)
            {
                btnNext.Dispose();
                btnNext = null;
            }

            if (btnBack != null)
            {
                btnBack.Dispose();
                btnBack = null;
            }

            if (btnCancel != null)
            {
                btnCancel.Dispose();
                btnCancel = null;
            }
        }

        #endregion
    }
}
