/*
 * Shows a paper's references in an outline view, with each reference row expandable into its
 * citations. ViewDidLoad reloads the paper from PaperService. When the paper has references, it
 * wraps each one in a ReferenceOutlineViewModel and hands the list to a data source and a delegate
 * that share it. A double-click toggles a reference row open or closed. The mouse-enter and
 * mouse-exit overrides show or clear the edit and delete icons of the row under the pointer, using
 * white icons for a selected row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Foundation;
using CALDATRO.Client;

namespace CALDATRO.Mac
{
    [Register("PaperReferenceViewController")]
    public class PaperReferenceViewController : NSViewController
    {
        /// <summary>
        /// Replaced by a fresh copy from PaperService when the list is built; only its LocalPaperID
        /// is used from the value passed in.
        /// </summary>
        Paper _paper;

        #region Constructors

        public PaperReferenceViewController(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public PaperReferenceViewController(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        public PaperReferenceViewController(Paper paper) : base("PaperReferenceView", NSBundle.MainBundle)
        {
            // _paper is set before Initialize because reading View there loads the nib and runs
            // ViewDidLoad, which reads _paper.LocalPaperID.
            _paper = paper;
            Initialize();
        }

        void Initialize()
        {
            View.SetNSViewBackgroundColor(NSColor.White);
        }

        #endregion

        //strongly typed view accessor
        public new PaperReferenceView View
        {
            get
            {
                return (PaperReferenceView)base.View;
            }
        }

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();

            ListReferenceData();
        }

        public override void MouseEntered(NSEvent theEvent)
        {
            // Acts only on tracking areas owned by a table row view. Buttons are found among the
            // subviews of the row's last subview and recognised by their Title, "edit" or
            // "delete"; other buttons are left alone. The row must have at least one subview,
            // since Last() throws on an empty list.
            NSTableRowView rowView = theEvent.TrackingArea.Owner as NSTableRowView;
            if (rowView != null)
            {
                foreach (NSView view in rowView.Subviews.Last().Subviews)
                {
                    NSButton button = view as NSButton;
                    if (button != null)
                    {
                        // Selected rows get the white icon variants, and other rows get the normal
                        // ones.
                        if (rowView.Selected)
                        {
                            switch (button.Title)
                            {
                                case "edit":
                                    button.Image = NSImage.ImageNamed("edit_white.png");
                                    break;
                                case "delete":
                                    button.Image = NSImage.ImageNamed("delete_white.png");
                                    break;
                                default:
                                    break;
                            }
                        }
                        else
                        {
                            switch (button.Title)
                            {
                                case "edit":
                                    button.Image = NSImage.ImageNamed("edit.png");
                                    break;
                                case "delete":
                                    button.Image = NSImage.ImageNamed("delete.png");
                                    break;
                                default:
                                    break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Clears the edit and delete images again, so those icons appear only while the pointer is
        /// over the row.
        /// </summary>
        public override void MouseExited(NSEvent theEvent)
        {
            NSTableRowView rowView = theEvent.TrackingArea.Owner as NSTableRowView;
            if (rowView != null)
            {
                foreach (NSView view in rowView.Subviews.Last().Subviews)
                {
                    NSButton button = view as NSButton;
                    if (button != null)
                    {
                        switch (button.Title)
                        {
                            case "edit":
                                button.Image = null;
                                break;
                            case "delete":
                                button.Image = null;
                                break;
                            default:
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Nothing is bound when the reloaded paper has no references, so the outline keeps
        /// whatever data source it already had.
        /// </summary>
        private void ListReferenceData()
        {
            PaperService ps = new PaperService(PlatformExtensions.App.Context);
            _paper = ps.GetPaper(_paper.LocalPaperID);

            if (_paper.References.Count > 0)
            {
                tblReferenceOutlineDataSource ds = new tblReferenceOutlineDataSource();
                // Each view model copies its reference's citations into child models, which the
                // outline shows under the reference row.
                List<ReferenceOutlineViewModel> references = new List<ReferenceOutlineViewModel>();

                foreach (Reference reference in _paper.References)
                {
                    references.Add(new ReferenceOutlineViewModel(reference));
                }

                ds.References = references;
                tblReferences.DataSource = ds;
                // The delegate receives the same data source, the paper and a true flag.
                tblReferences.Delegate = new ReferenceOutlineDelegate(ds, _paper, true);
                // Passing null with true expands every item from the root down, so all references
                // open with their citations visible.
                tblReferences.ExpandItem(null, true);

                // Double-clicks toggle only reference rows. Citation rows fail the
                // ReferenceOutlineViewModel cast and a click on no row yields no item, so both are
                // ignored, as are references that are not expandable.
                tblReferences.DoubleClick += (sender, e) =>
                {
                    NSOutlineView outlineView = sender as NSOutlineView;
                    nint row = tblReferences.ClickedRow;

                    object item = outlineView.ItemAtRow(tblReferences.ClickedRow);
                    ReferenceOutlineViewModel reference = item as ReferenceOutlineViewModel;

                    if (reference != null)
                    {
                        if (outlineView.IsExpandable(reference))
                        {
                            if (outlineView.IsItemExpanded(reference))
                            {
                                outlineView.CollapseItem(reference);
                            }
                            else
                            {
                                outlineView.ExpandItem(reference);
                            }
                        }
                    }
                };
            }
        }

        [Outlet]
        NSBox boxNoData { get; set; }

        [Outlet]
        NSBox boxReferenceData { get; set; }

        [Outlet]
        NSScrollView scrollViewReferences { get; set; }

        [Outlet]
        NSOutlineView tblReferences { get; set; }

        /// <summary>
        /// Disposes and clears each outlet that is still set.
        /// </summary>
        private void ReleaseDesignerOutlets()
        {
            if (boxNoData != null)
            {
                boxNoData.Dispose();
                boxNoData = null;
            }

            if (boxReferenceData != null)
            {
                boxReferenceData.Dispose();
                boxReferenceData = null;
            }

            if (scrollViewReferences != null)
            {
                scrollViewReferences.Dispose();
                scrollViewReferences = null;
            }

            if (tblReferences != null)
            {
                tblReferences.Dispose();
                tblReferences = null;
            }
        }
    }
}
