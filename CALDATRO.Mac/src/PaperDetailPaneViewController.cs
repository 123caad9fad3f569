/*
 * Shows a summary pane for one paper. It fills labels from the paper, lists the paper's named
 * references in a table, and offers buttons to open the paper for editing or close the pane.
 * Closing removes the view and calls ResetSize on the owning MyPapersViewController, so the paper
 * and that controller must come through the two-argument constructor; the handle and coder
 * constructors leave both null.
 */
using System;
using System.Linq;
using Foundation;
using AppKit;
using CALDATRO.Client;
using static CALDATRO.Mac.PlatformExtensions;

namespace CALDATRO.Mac
{
    [Register("PaperDetailPaneViewController")]
    public partial class PaperDetailPaneViewController : NSViewController
    {
        Paper _paper;
        MyPapersViewController _paperController;

        #region Constructors

        // Called when created from unmanaged code
        public PaperDetailPaneViewController(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        // Called when created directly from a XIB file
        [Export("initWithCoder:")]
        public PaperDetailPaneViewController(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        // Call to load from the XIB/NIB file
        public PaperDetailPaneViewController(Paper paper, MyPapersViewController paperController) : base("PaperDetailPaneView", NSBundle.MainBundle)
        {
            _paper = paper;
            _paperController = paperController;

            Initialize();
        }

        // Shared initialization code
        void Initialize()
        {

        }
        #endregion

        public new PaperDetailPaneView View
        {
            get { return (PaperDetailPaneView)base.View; }
        }

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();

            this.View.SetNSViewBackgroundColor(NSColor.FromRgb(250, 250, 250));

            btnOpen.StyleButton(NSColor.FromRgb(255, 255, 255), "HelveticaNeue", 14F);

            btnOpen.Activated += (sender, e) =>
            {
                App.Context.MainWindowController.OpenPaper(_paper, EditPaperViewController.PaperTabView.Body);
            };

            btnClose.Activated += (sender, e) =>
            {
                // The pane is hidden and detached, and then the owning list controller is told to
                // resize through ResetSize.
                this.View.Hidden = true;
                this.View.RemoveFromSuperview();
                _paperController.ResetSize();
            };

            SetData();
            SetReferences();
        }

        private void SetData()
        {
            var displayName = _paper.DisplayName;
            // Names longer than 33 characters are cut to their first 30 plus an ellipsis, keeping
            // the label at 33 characters; a 40-character name shows 30 characters and "...".
            if (displayName.Length > 33)
            {
                displayName = displayName.Substring(0, 30) + "...";
            }
            lblPaperDisplayName.StringValue = displayName;
            lblCourseInfo.StringValue = _paper.CourseName;
            lblTeacher.StringValue = _paper.Teacher;
            lblCreated.StringValue = _paper.CreatedDate.ToString("MMM dd, yyyy");
            // A missing modified date leaves the label empty. Otherwise it shows the abbreviated
            // month, two-digit day and year, then "at" and the 12-hour time with AM/PM, with month
            // and designator text depending on the culture.
            lblModified.StringValue = !_paper.LastModifiedDate.HasValue ? string.Empty : (_paper.LastModifiedDate.Value.ToString("MMM dd, yyyy") + " at " + _paper.LastModifiedDate.Value.ToString("h:mm tt"));
        }

        private void SetReferences()
        {
            // The table is attached only when at least one reference has a Name, and unnamed
            // references are filtered out of its list. With none, the scroll view keeps its nib
            // visibility.
            if (_paper.References.Any(x => x.Name != null))
            {
                var dataSource = new tblReferenceDataSource();
                dataSource.References = _paper.References.Where(x => x.Name != null).ToList();
                tblPaperReferences.DataSource = dataSource;
                tblPaperReferences.Delegate = new PaperDetailReferenceDelegate(dataSource);
                svPaperReferences.Hidden = false;
            }
        }
    }
}
