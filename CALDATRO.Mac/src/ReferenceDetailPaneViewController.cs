/*
 * Shows the details of one Reference in a pane loaded from the ReferenceDetailPaneView nib,
 * together with a table of the papers that use that reference. ViewDidLoad styles the buttons and
 * wires Edit and Delete to the main window controller. It wires Close to remove the pane and ask
 * the owning MyReferencesViewController to resize. It then fills the labels and the papers table.
 * Only the constructor that takes a Reference sets _reference and _refController, and ViewDidLoad
 * and the handlers need both.
 */
using System;
using Foundation;
using AppKit;
using CALDATRO.Model;
using CALDATRO.Client;
using System.Collections.Generic;

namespace CALDATRO.Mac
{
    [Register("ReferenceDetailPaneViewController")]
    public class ReferenceDetailPaneViewController : NSViewController
    {
        /// <summary>
        /// The reference on display. ViewDidLoad, SetData, SetReferences and the Edit and Delete
        /// handlers all read it, so it must be set before the view loads.
        /// </summary>
        Reference _reference;
        /// <summary>
        /// The owning list controller. Close calls its ResetSize after this pane leaves the view
        /// hierarchy.
        /// </summary>
        MyReferencesViewController _refController;

        public ReferenceDetailPaneViewController(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public ReferenceDetailPaneViewController(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        /// <summary>
        /// Loads the nib named ReferenceDetailPaneView from the main bundle and stores the
        /// reference and list controller before Initialize runs.
        /// </summary>
        public ReferenceDetailPaneViewController(Reference reference, MyReferencesViewController refController) : base("ReferenceDetailPaneView", NSBundle.MainBundle)
        {
            _reference = reference;
            _refController = refController;

            Initialize();
        }

        private void Initialize()
        {
        }

        /// <summary>
        /// Hides the base View with a typed accessor. The cast throws if the nib's root view is not
        /// a ReferenceDetailPaneView.
        /// </summary>
        new public ReferenceDetailPaneView View
        {
            get
            {
                return (ReferenceDetailPaneView)base.View;
            }
        }

        //Manual Events and Methods
        #region "Manual Events and Methods"
        public override void ViewDidLoad()
        {
            base.ViewDidLoad();

            //// Do any additional setup after loading the view.
            View.SetNSViewBackgroundColor(NSColor.FromRgb(250, 250, 250));
            btnEdit.StyleButton(NSColor.FromRgb(255, 255, 255), "HelveticaNeue", 14);
            btnDelete.StyleButton(NSColor.FromRgb(255, 255, 255), "HelveticaNeue", 14);

            //Events
            btnEdit.Activated += (sender, e) =>
            {
                // Show panel
                PlatformExtensions.App.Context.MainWindowController.ShowRefData(false, null, _reference);
            };

            // Delete only asks the main window controller to prompt; the pane itself stays open
            // here.
            btnDelete.Activated += (sender, e) =>
            {
                PlatformExtensions.App.Context.MainWindowController.DeleteReferencePrompt(_reference);
            };

            btnClose.Activated += (sender, e) =>
            {
                // Close hides the view, detaches it from its superview and only then calls
                // ResetSize on the list controller.
                View.Hidden = true;
                View.RemoveFromSuperview();
                _refController.ResetSize();
            };

            //Set the data
            SetData();
            SetReferences();
        }

        private void SetData()
        {
            // The reference's Value holds HTML and is rendered to an attributed string, while the
            // other labels get plain strings.
            NSAttributedString value = PlatformExtensions.GetAttributedStringFromHtml(_reference.Value);

            lblRefDisplayName.AttributedStringValue = value;
            lblRefType.StringValue = _reference.ReferenceType;
            lblRefNickname.StringValue = _reference.Name;
            // "MMM dd, yyyy" gives a three-letter month, a two-digit day and a four-digit year.
            // The last-modified label also appends " at " and the 12-hour time with AM/PM.
            lblCreatedDate.StringValue = _reference.CreatedDate.ToString("MMM dd, yyyy");
            lblLastModified.StringValue = _reference.LastModifiedDate.ToString("MMM dd, yyyy") + " at " + _reference.LastModifiedDate.ToString("h:mm tt");
        }

        private void SetReferences()
        {
            tblPaperDataSource ds;
            // Papers are looked up by the reference's LocalReferenceID. When the list is empty,
            // the table gets no data source or delegate and the scroll view keeps the visibility
            // the nib gave it.
            List<Paper> refPapers = new PaperService(PlatformExtensions.App.Context).GetPapersByReference(_reference.LocalReferenceID);
            if(refPapers.Count > 0)
            {
                ds = new tblPaperDataSource();
                ds.Papers = refPapers;

                tblReferencePapers.DataSource = ds;

                // The delegate gets the same data source instance, so its cells and row heights
                // index into the same Papers list the table counts.
                tblReferencePapers.Delegate = new ReferenceDetailPaperDelegate(ds);

                svReferencePapers.Hidden = false;
            }
        }
        #endregion

        [Outlet]
        NSButton btnClose { get; set; }

        [Outlet]
        NSButton btnDelete { get; set; }

        [Outlet]
        NSButton btnEdit { get; set; }

        [Outlet]
        NSTextField lblCreatedDate { get; set; }

        [Outlet]
        NSTextField lblLastModified { get; set; }

        [Outlet]
        NSTextField lblRefDisplayName { get; set; }

        [Outlet]
        NSTextField lblRefNickname { get; set; }

        [Outlet]
        NSTextField lblRefType { get; set; }

        [Outlet]
        NSScrollView svReferencePapers { get; set; }

        [Outlet]
        NSTableView tblReferencePapers { get; set; }

        /// <summary>
        /// Disposes each outlet and sets it to null. The null checks skip outlets already released,
        /// so a second call does nothing.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (btnDelete != null)
            {
                btnDelete.Dispose();
                btnDelete = null;
            }

            if (btnClose != null)
            {
                btnClose.Dispose();
                btnClose = null;
            }

            if (btnEdit != null)
            {
                btnEdit.Dispose();
                btnEdit = null;
            }

            if (lblCreatedDate != null)
            {
                lblCreatedDate.Dispose();
                lblCreatedDate = null;
            }

            if (lblLastModified != null)
            {
                lblLastModified.Dispose();
                lblLastModified = null;
            }

            if (lblRefDisplayName != null)
            {
                lblRefDisplayName.Dispose();
                lblRefDisplayName = null;
            }

            if (lblRefNickname != null)
            {
                lblRefNickname.Dispose();
                lblRefNickname = null;
            }

            if (lblRefType != null)
            {
                lblRefType.Dispose();
                lblRefType = null;
            }

            if (svReferencePapers != null)
            {
                svReferencePapers.Dispose();
                svReferencePapers = null;
            }

            if (tblReferencePapers != null)
            {
                tblReferencePapers.Dispose();
                tblReferencePapers = null;
            }
        }
    }
}
