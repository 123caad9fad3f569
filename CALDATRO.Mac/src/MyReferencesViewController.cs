/*
 * Lists the user's references in a table and opens a detail pane beside it for the chosen row. The
 * table is filled either from a search result passed to the constructor or from ReferenceService
 * in A-to-Z order, and ViewDidLoad can then preselect a given reference. RowSelected and
 * SelectReference narrow the table's scroll view to make room for a
 * ReferenceDetailPaneViewController view in cvReferenceDetail. ResetSize restores the full width
 * and hides the pane. _priorSelectedRow lets a second click on the same row close the pane.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using CoreGraphics;
using Foundation;
using CALDATRO.Client;
using LetsMove;

namespace CALDATRO.Mac
{
    [Register("MyReferencesViewController")]
    public class MyReferencesViewController : NSViewController
    {
        /// <summary>
        /// When set, ViewDidLoad shows these references instead of querying the service.
        /// </summary>
        List<Reference> _refSearchResult = null;
        /// <summary>
        /// Reference to select and open in the detail pane once the table is filled; it is matched
        /// by LocalReferenceID.
        /// </summary>
        Reference _referenceToSelect = null;
        /// <summary>
        /// Holds the list as passed in, before the null-Name filter that is applied to the data
        /// source.
        /// </summary>
        List<Reference> _referencesInTable = null;

        /// <summary>
        /// Row whose detail pane was last opened, or -1 when none is open. A repeat click on this
        /// row closes the pane instead of reopening it.
        /// </summary>
        nint _priorSelectedRow = -1;

        #region Constructors

        public MyReferencesViewController(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public MyReferencesViewController(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        /// <summary>
        /// Both arguments are optional; without a search result, ViewDidLoad loads the full list.
        /// </summary>
        public MyReferencesViewController(List<Reference> refSearchResult = null, Reference referenceToSelect = null) : base("MyReferencesView", NSBundle.MainBundle)
        {
            _refSearchResult = refSearchResult;
            _referenceToSelect = referenceToSelect;

            Initialize();
        }

        void Initialize()
        {

        }

        #endregion

        //strongly typed view accessor
        public new MyReferencesView View
        {
            get
            {
                return (MyReferencesView)base.View;
            }
        }

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();

            View.SetNSViewBackgroundColor(NSColor.FromRgb(255, 255, 255));

            if (_refSearchResult != null)
            {
                UpdateTableFromSearch(_refSearchResult);
            }
            else
            {
                // Do any additional setup after loading the view.
                ListReferences(Enums.ReferenceSortOrder.AToZ);
            }

            // Runs after the table is filled, since SelectReference searches _referencesInTable.
            if (_referenceToSelect != null)
            {
                SelectReference();
            }
        }

        /// <summary>
        /// Queries ReferenceService with the given sort order, filter, search text and limit. The
        /// no-data label is shown first and is swapped for the table only when at least one result
        /// has a non-null Name. An empty result, or one with only unnamed entries, therefore leaves
        /// the label showing.
        /// </summary>
        public void ListReferences(Enums.ReferenceSortOrder sortOrder, ReferenceFilter filter = null, string search = null, int? limit = null)
        {
            List<Reference> myReferences = new ReferenceService(PlatformExtensions.App.Context).GetReferences(sortOrder, filter, search, limit);
            scrollViewReferences.Hidden = true;
            RefLabel.Hidden = true;
            NoDataLabel.Hidden = false;

            if (myReferences.Any(x => (x.Name != null)))
            {
                tblReferenceDataSource ds = new tblReferenceDataSource();
                ds.References = myReferences.Where(x => x.Name != null).ToList();
                tblReferences.DataSource = ds;

                // The delegate gets the same data source instance that the table uses.
                Delegate_ReferenceTable del = new Delegate_ReferenceTable(this, ds);
                tblReferences.Delegate = del;

                _referencesInTable = myReferences;

                scrollViewReferences.Hidden = false;
                RefLabel.Hidden = false;
                NoDataLabel.Hidden = true;

                // A click that lands on no row (ClickedRow -1) calls the delegate's ResetFont on
                // the table.
                tblReferences.Activated += (sender, e) =>
                {
                    NSTableView t = sender as NSTableView;
                    if (t.ClickedRow == -1)
                    {
                        del.ResetFont(t);
                    }
                };
            }
        }

        /// <summary>
        /// customSelectedRow replaces the table's ClickedRow when it is not -1. Example: with no
        /// pane open (_priorSelectedRow -1), clicking row 3 opens the detail for myReferences[3]
        /// and stores 3. Clicking row 3 again while the pane is visible calls ResetSize and stores
        /// -1. A click on no row, with a different prior row, only stores -1 and leaves any open
        /// pane as it is.
        /// </summary>
        public void RowSelected(NSTableView tableView, List<Reference> myReferences, int customSelectedRow = -1)
        {
            nint clickedRow = tableView.ClickedRow;

            if (customSelectedRow != -1)
            {
                clickedRow = customSelectedRow;
            }

            if (_priorSelectedRow != clickedRow)
            {
                if (clickedRow != -1)
                {
                    Reference reference = myReferences[(int)clickedRow];

                    CGRect frame = scrollViewReferences.Frame;
                    CGRect viewFrame = View.Frame;
                    // The table shrinks only when the table and the pane would not fit together.
                    // Example: a table 600 wide at X 20, a pane 300 wide and a view 700 wide give
                    // 900 > 700, so the new width is 600 - 300 - 20 = 280.
                    if ((frame.Width + cvReferenceDetail.Frame.Width) > viewFrame.Width)
                    {
                        frame.Width = frame.Width - cvReferenceDetail.Frame.Width - frame.X;
                        scrollViewReferences.Frame = frame;
                    }

                    // A new detail pane controller is created for each selection, and its view is
                    // added to cvReferenceDetail.
                    cvReferenceDetail.AddSubview(new ReferenceDetailPaneViewController(reference, this).View);
                    cvReferenceDetail.Hidden = false;
                }

                _priorSelectedRow = clickedRow;
            }
            else
            {
                if (!cvReferenceDetail.Hidden)
                {
                    ResetSize();
                    _priorSelectedRow = -1;
                }
            }
        }

        /// <summary>
        /// Shows the given search results without checking for named entries, so the table is shown
        /// even when the list is empty.
        /// </summary>
        private void UpdateTableFromSearch(List<Reference> referenceSearch)
        {
            tblReferenceDataSource ds = new tblReferenceDataSource();
            ds.References = referenceSearch.Where(x => x.Name != null).ToList();
            tblReferences.DataSource = ds;

            Delegate_ReferenceTable del = new Delegate_ReferenceTable(this, ds);
            tblReferences.Delegate = del;

            _referencesInTable = referenceSearch;

            scrollViewReferences.Hidden = false;
            RefLabel.Hidden = false;
            NoDataLabel.Hidden = true;

            tblReferences.Activated += (sender, e) =>
            {
                NSTableView t = sender as NSTableView;
                if (t.ClickedRow == -1)
                {
                    del.ResetFont(t);
                }
            };
        }

        /// <summary>
        /// Redraws rows from the current data source without querying the service again.
        /// </summary>
        public void ReloadTable()
        {
            tblReferences.ReloadData();
        }

        /// <summary>
        /// Restores the table's scroll view to the full view width and hides the detail pane; the
        /// pane's existing subviews are not removed.
        /// </summary>
        public void ResetSize()
        {
            CGRect frame = scrollViewReferences.Frame;
            frame.Width = View.Frame.Width;
            scrollViewReferences.Frame = frame;
            cvReferenceDetail.Hidden = true;
        }

        /// <summary>
        /// Finds the 0-based index of the first reference whose LocalReferenceID matches
        /// _referenceToSelect. It selects that row without extending the selection, scrolls it into
        /// view, then opens its detail pane.
        /// </summary>
        private void SelectReference()
        {
            nint rowIndex = 0;
            foreach (Reference r in _referencesInTable)
            {
                if (r.LocalReferenceID == _referenceToSelect.LocalReferenceID)
                {
                    break;
                }
                rowIndex++;
            }

            tblReferences.SelectRow(rowIndex, false);
            tblReferences.ScrollRowToVisible(rowIndex);

            Reference reference = _referencesInTable[(int)rowIndex];

            CGRect frame = scrollViewReferences.Frame;
            CGRect viewFrame = View.Frame;
            // Same fit check as in RowSelected: the table width drops by the pane width when the
            // two would not fit in the view.
            if ((frame.Width + cvReferenceDetail.Frame.Width) > viewFrame.Width)
            {
                frame.Width = (frame.Width - cvReferenceDetail.Frame.Width);
                scrollViewReferences.Frame = frame;
            }

            cvReferenceDetail.AddSubview(new ReferenceDetailPaneViewController(reference, this).View);
            cvReferenceDetail.Hidden = false;
        }

        [Outlet]
        NSView cvReferenceDetail { get; set; }

        [Outlet]
        NSTextField NoDataLabel { get; set; }

        [Outlet]
        NSTextField RefLabel { get; set; }

        [Outlet]
        NSScrollView scrollViewReferences { get; set; }

        [Outlet]
        NSTableView tblReferences { get; set; }

        /// <summary>
        /// Disposes and clears each connected outlet; the null checks allow for outlets that were
        /// never connected.
        /// </summary>
        private void ReleaseDesignerOutlets()
        {
            if (cvReferenceDetail != null)
            {
                cvReferenceDetail.Dispose();
                cvReferenceDetail = null;
            }

            if (NoDataLabel != null)
            {
                NoDataLabel.Dispose();
                NoDataLabel = null;
            }

            if (RefLabel != null)
            {
                RefLabel.Dispose();
                RefLabel = null;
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
