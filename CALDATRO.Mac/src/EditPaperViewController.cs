/*
 * Hosts the paper editor: four tab buttons switch among title, body, references and details child
 * controllers, whose views fill the cvTabContent container. Every tab change goes through SetTabs.
 * It clears the container, reloads the paper by its LocalPaperID, builds a fresh child controller
 * for the selected tab and swaps the tab button images. The reference and citation methods either
 * forward to the references child controller or call PaperService and then sync. The references
 * tab must therefore have been opened before ShowRefType, ShowRefData or ShowRefConfirm is called.
 * _paper and _tabView are shared by all handlers and replaced as the user moves between tabs.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using AppKit;
using Foundation;
using CALDATRO.Client;

namespace CALDATRO.Mac
{
    [Register("EditPaperViewController")]
    public partial class EditPaperViewController : NSViewController
    {
        /// <summary>
        /// Reloaded from PaperService on every SetTabs call, so changes saved by a child controller
        /// are picked up when a tab is shown again.
        /// </summary>
        private Paper _paper;
        /// <summary>
        /// Tab whose controller is currently shown; the button handlers set it before calling
        /// SetTabs.
        /// </summary>
        private PaperTabView _tabView;
        private CreateCitationViewController _createCitationViewController;
        
        private EditPaper_TitlePageViewController _titleController;
        private EditPaper_PaperBodyViewController _bodyController;
        /// <summary>
        /// Stays null until SetTabs has shown the RefData tab; each later visit to that tab
        /// replaces it with a new instance.
        /// </summary>
        private EditPaper_ReferencesViewController _refController;
        private EditPaper_PaperDetailsViewController _detailsController;

        public enum PaperTabView
        {
            Title,
            Body,
            RefData,
            Sections
        }

        #region Constructors

        public EditPaperViewController(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public EditPaperViewController(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        /// <summary>
        /// The default tab is Title, and the view comes from the EditPaperView nib.
        /// </summary>
        public EditPaperViewController(Paper myPaper, PaperTabView tabView = PaperTabView.Title) : base("EditPaperView", NSBundle.MainBundle)
        {
            // Both fields must be assigned before Initialize, because reading View there loads the
            // nib and runs ViewDidLoad, whose SetTabs dereferences _paper.
            _paper = myPaper;
            _tabView = tabView;
            Initialize();
        }

        void Initialize()
        {
            View.SetNSViewBackgroundColor(NSColor.White);
        }

        #endregion

        //strongly typed view accessor
        public new EditPaperView View
        {
            get
            {
                return (EditPaperView)base.View;
            }
        }

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();

            // Do any additional setup after loading the view.
            SetTabs();

            // Each button records its tab and rebuilds the content through SetTabs. The Title
            // handler also focuses the title field again for chapter papers, using the title
            // controller that SetTabs has just created.
            btnTitle.Activated += (a, c) =>
            {
                _tabView = PaperTabView.Title;
                SetTabs();
                switch (_paper.PaperType)
                {
                    case Enums.PaperType.Chapter:
                        _titleController.SetFocusOnTitle();
                        break;
                    case Enums.PaperType.Thesis:
                        break;
                }
            };

            btnBody.Activated += (a, c) =>
            {
                _tabView = PaperTabView.Body;
                SetTabs();
            };

            btnRefandCit.Activated += (a, c) =>
            {
                _tabView = PaperTabView.RefData;
                SetTabs();
            };

            btnSections.Activated += (a, c) =>
            {
                _tabView = PaperTabView.Sections;
                SetTabs();
            };
        }

        /// <summary>
        /// ShowRefType, ShowRefData and ShowRefConfirm forward to the references child controller,
        /// which exists only after the RefData tab has been shown.
        /// </summary>
        public void ShowRefType()
        {
            _refController.ShowRefType();
        }

        public void ShowRefData(ReferenceType refType = null, Reference reference = null)
        {
            _refController.ShowRefData(refType, reference);
            // Re-adds the references view to cvTabContent after the child has been told what to
            // show.
            cvTabContent.AddSubview(_refController.View);
        }

        public void ShowRefConfirm(Reference myReference, ReferenceType refType, bool isEdit = false)
        {
            _refController.ShowRefConfirm(myReference, refType, isEdit);
            cvTabContent.AddSubview(_refController.View);
        }

        public void ShowCreateCitation(Reference reference, Citation citation = null)
        {
            // A new create-citation controller is built on every call, for the current paper, the
            // given reference and, when editing, an existing citation. Its view is added over the
            // whole editor view rather than inside cvTabContent.
            _createCitationViewController = new CreateCitationViewController(_paper, reference, citation);
            View.AddSubview(_createCitationViewController.View);

            // Keyboard focus moves to the controller's InitialView only when it supplies one.
            if (_createCitationViewController.InitialView != null)
            {
                _createCitationViewController.InitialView.BecomeFirstResponder();
            }
        }

        /// <summary>
        /// hadManualReference becomes true when the service reports at least one
        /// ManualEntryRefCitationRemoved error for this removal. A sync runs afterwards either way,
        /// and HTTP sync failures are only logged.
        /// </summary>
        public void RemoveReferenceFromPaper(Reference myReference, out bool hadManualReference)
        {
            hadManualReference = false;
            PaperService ps = new PaperService(PlatformExtensions.App.Context);
            ps.RemoveReferenceFromPaper(_paper.LocalPaperID, myReference.LocalReferenceID);
            if (ps.Errors.Where(x => x.ErrorType == Enums.ErrorMessageType.ManualEntryRefCitationRemoved).ToList().Count > 0)
            {
                hadManualReference = true;
            }

            PlatformExtensions.Sync();
        }

        /// <summary>
        /// Removes one citation by its LocalPaperCitationID and then syncs; the open tab is not
        /// rebuilt here.
        /// </summary>
        public void RemoveCitationFromPaper(Citation myCitation)
        {
            PaperService ps = new PaperService(PlatformExtensions.App.Context);
            ps.RemoveCitationFromPaper(myCitation.LocalPaperCitationID);

            PlatformExtensions.Sync();
        }

        /// <summary>
        /// Requires the title controller to exist, which means the Title tab must have been shown
        /// at least once.
        /// </summary>
        public void SetTitleFocus()
        {
            _titleController.SetFocusOnTitle();
        }

        /// <summary>
        /// Gives the button of the active tab its "Selected" image variant and the other three
        /// buttons their plain images.
        /// </summary>
        void SetTabColors()
        {
            switch (_tabView)
            {
                case PaperTabView.Title:
                    btnTitle.Image = NSImage.ImageNamed("editPaper_SectionsSelected");
                    btnBody.Image = NSImage.ImageNamed("editPaper_Body");
                    btnRefandCit.Image = NSImage.ImageNamed("editPaper_Ref");
                    btnSections.Image = NSImage.ImageNamed("editPaper_Details");
                    break;
                case PaperTabView.Body:
                    btnTitle.Image = NSImage.ImageNamed("editPaper_Sections");
                    btnBody.Image = NSImage.ImageNamed("editPaper_BodySelected");
                    btnRefandCit.Image = NSImage.ImageNamed("editPaper_Ref");
                    btnSections.Image = NSImage.ImageNamed("editPaper_Details");
                    break;
                case PaperTabView.RefData:
                    btnTitle.Image = NSImage.ImageNamed("editPaper_Sections");
                    btnBody.Image = NSImage.ImageNamed("editPaper_Body");
                    btnRefandCit.Image = NSImage.ImageNamed("editPaper_RefSelected");
                    btnSections.Image = NSImage.ImageNamed("editPaper_Details");
                    break;
                case PaperTabView.Sections:
                    btnTitle.Image = NSImage.ImageNamed("editPaper_Sections");
                    btnBody.Image = NSImage.ImageNamed("editPaper_Body");
                    btnRefandCit.Image = NSImage.ImageNamed("editPaper_Ref");
                    btnSections.Image = NSImage.ImageNamed("editPaper_DetailsSelected");
                    break;
            }
        }

        /// <summary>
        /// Returns the paper as last loaded by SetTabs or set by RefreshPaper.
        /// </summary>
        public Paper GetPaper()
        {
            return _paper;
        }

        /// <summary>
        /// Only replaces the cached paper and redraws nothing. The next SetTabs reloads the paper
        /// by this object's LocalPaperID.
        /// </summary>
        public void RefreshPaper(Paper paper)
        {
            _paper = paper;
        }

        void SetTabs()
        {
            // When the main window's content controller is the dashboard, every subview of the
            // window's content view is removed first.
            if (PlatformExtensions.App.Context.MainWindowController.Window.ContentViewController is DashboardViewController)
            {
                foreach (NSView view in PlatformExtensions.App.Context.MainWindowController.Window.ContentView.Subviews)
                {
                    view.RemoveFromSuperview();
                }
            }

            // Removes the previous tab's view, and any reference or citation views added later,
            // before the new child view is inserted.
            foreach (NSView view in cvTabContent.Subviews)
            {
                view.RemoveFromSuperview();
            }

            PaperService ps = new PaperService(PlatformExtensions.App.Context);
            // Reloads the paper so the new tab sees changes saved while another tab was open.
            _paper = ps.GetPaper(_paper.LocalPaperID);

            switch (_tabView)
            {
                case PaperTabView.Title:
                    PlatformExtensions.App.Context.DebugLog.LogMessage("ScreenView: Edit Paper-Title");
                    // Each tab switch creates a fresh child controller; the previous instance for
                    // that tab is replaced, not reused.
                    _titleController = new EditPaper_TitlePageViewController(_paper);

                    // Chapter papers get focus on the title field; Thesis papers and any other
                    // type are left as they are.
                    switch (_paper.PaperType)
                    {
                        case Enums.PaperType.Chapter:
                            _titleController.SetFocusOnTitle();
                            break;
                        case Enums.PaperType.Thesis:
                            break;
                    }

                    SetTabColors();
                    cvTabContent.AddSubview(_titleController.View);
                    break;
                case PaperTabView.Body:
                    PlatformExtensions.App.Context.DebugLog.LogMessage("ScreenView: Edit Paper-Body");
                    _bodyController = new EditPaper_PaperBodyViewController(_paper);

                    SetTabColors();
                    cvTabContent.AddSubview(_bodyController.View);
                    break;
                case PaperTabView.RefData:
                    PlatformExtensions.App.Context.DebugLog.LogMessage("ScreenView: Edit Paper-Reference");
                    _refController = new EditPaper_ReferencesViewController(_paper);

                    SetTabColors();
                    cvTabContent.AddSubview(_refController.View);
                    PlatformExtensions.App.Context.DebugLog.LogMessage("ScreenView: Edit Paper-Reference Loaded");
                    break;
                case PaperTabView.Sections:
                    PlatformExtensions.App.Context.DebugLog.LogMessage("ScreenView: Edit Paper-Sections");
                    _detailsController = new EditPaper_PaperDetailsViewController(_paper);

                    SetTabColors();
                    cvTabContent.AddSubview(_detailsController.View);
                    break;
            }
        }

        [Outlet]
        NSButton btnBody { get; set; }

        [Outlet]
        NSButton btnRefandCit { get; set; }

        [Outlet]
        NSButton btnSections { get; set; }

        [Outlet]
        NSButton btnTitle { get; set; }

        [Outlet]
        NSTextField CopyForWebResult { get; set; }

        [Outlet]
        NSTextField CopyToClipboardResult { get; set; }

        [Outlet]
        NSView cvTabContent { get; set; }

        /// <summary>
        /// Copies the paper through PaperService, shows the result label, and hides it again about
        /// five seconds later. A background task sleeps 5000 ms and then switches to the main
        /// thread, since AppKit views must be changed there. Each click starts its own timer, so an
        /// earlier timer can hide the label less than five seconds after a later click.
        /// </summary>
        [Action("CopyForWeb:")]
        void CopyForWeb(NSObject sender)
        {
            new PaperService(PlatformExtensions.App.Context).CopyPaperForWeb(_paper);

            CopyForWebResult.Hidden = false;

            Task.Factory.StartNew(() =>
            {
                System.Threading.Thread.Sleep(5000);

                InvokeOnMainThread(new Action(() =>
                {
                    CopyForWebResult.Hidden = true;
                }));
            });
        }

        /// <summary>
        /// Disposes each outlet that is still set and then clears it; the null checks let this run
        /// when some outlets were never connected or have already been released.
        /// </summary>
        private void ReleaseDesignerOutlets()
        {
            if (btnBody != null)
            {
                btnBody.Dispose();
                btnBody = null;
            }

            if (btnRefandCit != null)
            {
                btnRefandCit.Dispose();
                btnRefandCit = null;
            }

            if (btnSections != null)
            {
                btnSections.Dispose();
                btnSections = null;
            }

            if (btnTitle != null)
            {
                btnTitle.Dispose();
                btnTitle = null;
            }

            if (CopyForWebResult != null)
            {
                CopyForWebResult.Dispose();
                CopyForWebResult = null;
            }

            if (CopyToClipboardResult != null)
            {
                CopyToClipboardResult.Dispose();
                CopyToClipboardResult = null;
            }

            if (cvTabContent != null)
            {
                cvTabContent.Dispose();
                cvTabContent = null;
            }
        }
    }
}
