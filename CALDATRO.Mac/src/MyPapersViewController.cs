/*
 * Shows a table of papers fetched through PaperService and opens a detail pane beside it for a
 * chosen paper. The constructor stores the view context, an optional preset search result, the
 * open-papers flag and a paper to preselect. Initialize then touches View, which loads the nib and
 * runs ViewDidLoad with those fields already set. ViewDidLoad calls SetTableData, which either
 * binds the preset results or runs a ListPapers query whose filter, sort order and limit depend on
 * the context, and then preselects the requested paper. RowSelected toggles the detail pane for a
 * table and its paper list, while SortSelection, BrowseDirectory and ResetSize requery, relink or
 * resize afterwards.
 */
using System;
using Foundation;
using AppKit;
using static CALDATRO.Model.Enums;
using Mindscape.Raygun4Net;
using System.Collections.Generic;
using static CALDATRO.Mac.MainWindowController;
using CALDATRO.Client;
using System.Linq;
using static AppKit.NSTableView;

namespace CALDATRO.Mac
{
    [Register("MyPapersViewController")]
    public class MyPapersViewController : NSViewController
    {
        /// <summary>
        /// When this is non-null, SetTableData shows the list as is and runs no query.
        /// </summary>
        private List<Paper> _paperSearchResult;
        /// <summary>
        /// In the Dashboard context the sort controls are hidden, SortSelection is capped at five
        /// rows and the open-papers lookup for the table delegate is skipped.
        /// </summary>
        private MyPapersViewContext _viewContext;
        /// <summary>
        /// In open-papers mode the detail pane never opens, and on the dashboard the query filter
        /// has IsOpen set.
        /// </summary>
        private bool _forOpenPapers;
        /// <summary>
        /// The paper to select once the table is filled, matched by LocalPaperID.
        /// </summary>
        private Paper _paperToSelect;
        /// <summary>
        /// The list currently bound to the table, kept so SelectPaper can map a paper to its row
        /// index.
        /// </summary>
        private List<Paper> _papersInTable;
        //Used to get table to de-select values
        private nint _priorSelectedRow = -1;

        #region Constructors

        public MyPapersViewController(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public MyPapersViewController(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        /// <summary>
        /// Every parameter is optional; with none, the controller shows the recent dashboard
        /// papers.
        /// </summary>
        public MyPapersViewController(MainWindowController.MyPapersViewContext viewContext = MainWindowController.MyPapersViewContext.Dashboard, List<Paper> paperSearchResult = null, bool forOpenPapers = false, Paper paperToSelect = null) : base("MyPapersView", NSBundle.MainBundle)
        {
            _paperSearchResult = paperSearchResult;
            _viewContext = viewContext;
            _forOpenPapers = forOpenPapers;
            _paperToSelect = paperToSelect;
            // The fields must be assigned before Initialize, because its access to View loads the
            // nib and runs ViewDidLoad, which reads them.
            Initialize();
        }

        void Initialize()
        {
            this.View.SetNSViewBackgroundColor(NSColor.White);
        }
        #endregion

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();
            // Sorting is offered only outside the dashboard.
            if (_viewContext == MainWindowController.MyPapersViewContext.Dashboard)
            {
                drpSort.Hidden = true;
                lblSort.Hidden = true;
            }

            // The table must be filled before SelectPaper runs, because SelectPaper searches
            // _papersInTable.
            SetTableData();
            // The separator box gets a layer so its background can be painted mid-gray.
            lineMyPapers.WantsLayer = true;
            lineMyPapers.Layer.BackgroundColor = NSColor.FromRgb(155, 155, 155).CGColor;
            if (_paperToSelect != null)
            {
                SelectPaper();
            }
        }

        //Strongly typed view accessor
        public new MyPapersView View
        {
            get
            {
                return (MyPapersView)base.View;
            }
        }

        /// <summary>
        /// Queries papers with the given sort, filter, search text and limit, which is five by
        /// default and unlimited when null. It shows the results, or leaves only the no-data label
        /// visible when no returned paper has a title.
        /// </summary>
        public void ListPapers(PaperSortOrder sortOrder, PaperFilter filter = null, string search = null, int? limit = 5)
        {
            var paperService = new PaperService(PlatformExtensions.App.Context);
            var myPapers = paperService.GetPapers(sortOrder, filter, search, limit);
            var paperFilter = new PaperFilter();
            var openPapers = new List<Paper>();

            // Starts from the empty state; the table is revealed only when the check below passes.
            scrollViewPapers.Hidden = true;
            PaperLabel.Hidden = true;
            NoDataLabel.Hidden = false;

            // A list that is empty or holds only untitled papers counts as no data, and the
            // previous data source stays bound to the hidden table.
            if (myPapers.Any(x => x.Title != null))
            {
                var paperSource = new tblPaperDataSource();
                paperSource.Papers = myPapers;
                tblPapers.DataSource = paperSource;

                // Outside the dashboard, and when not listing open papers, the open papers are
                // also fetched for the table delegate; otherwise the delegate gets an empty list.
                if (_viewContext != MainWindowController.MyPapersViewContext.Dashboard && !_forOpenPapers)
                {
                    paperFilter.IsOpen = true;
                    openPapers = paperService.GetPapers(PaperSortOrder.Status_Title, paperFilter);
                }
                var paperTableDelegate = new Delegate_PaperTable(this, paperSource, _forOpenPapers, openPapers);
                tblPapers.Delegate = paperTableDelegate;
                _papersInTable = myPapers;

                scrollViewPapers.Hidden = false;
                PaperLabel.Hidden = false;
                NoDataLabel.Hidden = true;

                //Action for deselecting table view
                tblPapers.Activated += (sender, e) =>
                {
                    // A click where ClickedRow is -1, such as one on empty space below the rows,
                    // resets the row fonts through the delegate.
                    var tblView = sender as NSTableView;
                    if (tblView.ClickedRow == -1)
                    {
                        paperTableDelegate.ResetFont(tblView);
                    }
                };
            }
        }

        /// <summary>
        /// Compares the new selection with _priorSelectedRow; a customSelectedRow other than -1
        /// overrides the table's own selection.
        /// </summary>
        public void RowSelected(NSTableView tableView, List<Paper> myPapers, int customSelectedRow = -1)
        {
            var newRow = tableView.SelectedRow;
            if (customSelectedRow != -1)
            {
                newRow = customSelectedRow;
            }
            
            // A different row, or a change to no row, counts as a new selection; clicking the same
            // row again falls through to the else branch.
            if (_priorSelectedRow != newRow)
            {
                if (newRow != -1)
                {
                    // newRow indexes myPapers directly, so the list must match the table's rows in
                    // order.
                    var paper = myPapers[(int)newRow];
                    //If paper exists, open detail pane
                    if (paper.FileExists && !_forOpenPapers)
                    {
                        //show detail pane
                        var paperTableRect = scrollViewPapers.Frame;
                        var paperViewRect = View.Frame;
                        // The table shrinks only when it and the pane would not fit. For example,
                        // an 800-wide table at X 20 with a 300-wide pane in a 900-wide view gives
                        // 1100, which exceeds 900, so the width becomes 800 - 300 - 20 = 480.
                        if (paperTableRect.Width + cvPaperDetail.Frame.Width > paperViewRect.Width)
                        {
                            paperTableRect.Width = (paperTableRect.Width - cvPaperDetail.Frame.Width - paperTableRect.X);
                            scrollViewPapers.Frame = paperTableRect;
                            tblPapers.Frame = paperTableRect;
                        }

                        // A new detail controller is created for the paper, and its view is added
                        // to the pane container.
                        cvPaperDetail.AddSubview(new PaperDetailPaneViewController(paper, this).View);
                        cvPaperDetail.Hidden = false;
                    }
                }
                // The row is recorded even when newRow is -1 or the paper has no file, so the next
                // comparison uses it.
                _priorSelectedRow = newRow;
            }
            else
            {
                //Unselect row and hide second nsview
                if (!cvPaperDetail.Hidden)
                {
                    // Re-selecting the open row closes the pane and forgets the selection, so a
                    // further click on that row opens it again.
                    ResetSize();
                    _priorSelectedRow = -1;
                }
            }
        }


        /// <summary>
        /// Lets the user pick a file or a folder to relink a paper; RunModal returns 1 when the
        /// user confirms.
        /// </summary>
        public void BrowseDirectory(Paper myPaper)
        {
            var browseOpenPanel = new NSOpenPanel();
            browseOpenPanel.Prompt = "Select";
            browseOpenPanel.CanChooseFiles = true;
            browseOpenPanel.CanChooseDirectories = true;

            if (browseOpenPanel.RunModal() == 1)
            {
                string path = browseOpenPanel.Filename;
                // The path is split into its last segment and its parent directory, so
                // /x/Docs/essay.docx gives essay.docx and /x/Docs.
                var fileName = path.Split('/').Last();
                var filePath = System.IO.Path.GetDirectoryName(path);
                var paperService = new PaperService(PlatformExtensions.App.Context);
                paperService.UpdatePaperFilePath(myPaper.LocalPaperID, fileName, filePath);
                // Rebuilding the table shows the paper's updated file state.
                SetTableData();
            }
        }

        /// <summary>
        /// Restores the table to the full view width and hides the detail pane.
        /// </summary>
        public void ResetSize()
        {
            var paperTableRect = scrollViewPapers.Frame;
            paperTableRect.Width = View.Frame.Width;
            scrollViewPapers.Frame = paperTableRect;
            cvPaperDetail.Hidden = true;
        }

        /// <summary>
        /// Binds a preset list without running a query. Unlike ListPapers, it shows the table even
        /// when the list is empty, and it passes false for open-papers mode to the delegate.
        /// </summary>
        private void UpdateTableFromSearch(List<Paper> paperSearch)
        {
            var paperSource = new tblPaperDataSource();
            paperSource.Papers = paperSearch;

            var paperService = new PaperService(PlatformExtensions.App.Context);
            var paperFilter = new PaperFilter();
            var openPapers = new List<Paper>();
            if (_viewContext != MainWindowController.MyPapersViewContext.Dashboard && !_forOpenPapers)
            {
                paperFilter.IsOpen = true;
                openPapers = paperService.GetPapers(PaperSortOrder.Status_Title, paperFilter);
            }


            tblPapers.DataSource = paperSource;
            tblPapers.Delegate = new Delegate_PaperTable(this, paperSource, false, openPapers);
            _papersInTable = paperSearch;

            scrollViewPapers.Hidden = false;
            PaperLabel.Hidden = false;
            NoDataLabel.Hidden = true;
        }

        public void ReloadTable()
        {
            tblPapers.ReloadData();
        }

        /// <summary>
        /// The header text also serves as the table's accessibility label. In the search branch,
        /// PaperLabel keeps its nib text while the accessibility label is "My Papers".
        /// </summary>
        private void SetTableData()
        {
            var headerText = "My Papers";
            //Dashboard And Search results
            if (_paperSearchResult != null)
            {
                UpdateTableFromSearch(_paperSearchResult);
            }
            else
            {
                var paperFilter = new PaperFilter();
                if (_viewContext == MainWindowController.MyPapersViewContext.Dashboard)
                {
                    // Dashboard open papers use IsOpen true, sort by title then status and have no
                    // limit. Dashboard recent papers use IsOpen false, sort by status then title
                    // and keep the default limit of five.
                    if (_forOpenPapers)
                    {
                        paperFilter.IsOpen = true;
                        headerText = "Open Papers";
                        PaperLabel.StringValue = headerText;
                        ListPapers(PaperSortOrder.Title_Status, paperFilter, null, null);
                    }
                    else
                    {
                        paperFilter.IsOpen = false;
                        headerText = "My Recent Papers";
                        PaperLabel.StringValue = headerText;
                        ListPapers(PaperSortOrder.Status_Title, paperFilter);
                    }
                }
                else
                {
                    // Outside the dashboard every paper is listed, with an empty filter and no
                    // limit.
                    paperFilter = new PaperFilter();
                    headerText = "My Papers";
                    PaperLabel.StringValue = headerText;
                    ListPapers(PaperSortOrder.Title_Status, paperFilter, null, null);
                }
            }

            AccessibilityHelper.SetAccessibilityLabel(tblPapers, headerText);
        }

        /// <summary>
        /// Finds the row of _paperToSelect by LocalPaperID, selects it and scrolls to it, then
        /// opens its detail pane under the same conditions as RowSelected.
        /// </summary>
        private void SelectPaper()
        {
            nint rowindex = 0;
            if (_papersInTable == null)
            {
                return;
            }
            foreach (var paper in _papersInTable)
            {
                if (paper.LocalPaperID == _paperToSelect.LocalPaperID)
                {
                    break;
                }

                rowindex++;
            }

            // If no ID matched, the loop ends with rowindex equal to Count, for example 3 for
            // three rows, and nothing is selected.
            if (rowindex >= _papersInTable.Count)
            {
                return;
            }

            tblPapers.SelectRow(rowindex, false);
            tblPapers.ScrollRowToVisible(rowindex);

            var currentPaper = _papersInTable[(int)rowindex];
            if (currentPaper.FileExists && !_forOpenPapers)
            {
                //show detail pane
                var paperTableRect = scrollViewPapers.Frame;
                var paperViewRect = View.Frame;
                // Here only the pane width is subtracted and only the scroll view frame changes,
                // whereas RowSelected also subtracts the table's X and resizes tblPapers.
                if (paperTableRect.Width + cvPaperDetail.Frame.Width > paperViewRect.Width)
                {
                    paperTableRect.Width = (paperTableRect.Width - cvPaperDetail.Frame.Width);
                    scrollViewPapers.Frame = paperTableRect;
                }

                cvPaperDetail.AddSubview(new PaperDetailPaneViewController(currentPaper, this).View);
                cvPaperDetail.Hidden = false;
            }
        }

        [Outlet]
        AppKit.NSView cvPaperDetail { get; set; }

        [Outlet]
        AppKit.NSPopUpButton drpSort { get; set; }

        [Outlet]
        AppKit.NSTextField lblSort { get; set; }

        [Outlet]
        AppKit.NSBox lineMyPapers { get; set; }

        [Outlet]
        AppKit.NSTextField NoDataLabel { get; set; }

        [Outlet]
        AppKit.NSTextField PaperLabel { get; set; }

        [Outlet]
        AppKit.NSScrollView scrollViewPapers { get; set; }

        [Outlet]
        AppKit.NSTableView tblPapers { get; set; }

        //Dropdown select event.
        [Action("SortSelection:")]
        void SortSelection(NSObject sender)
        {
            // Dashboard lists stay capped at five rows; elsewhere no limit is passed.
            int? limit = null;
            if (_viewContext == MainWindowController.MyPapersViewContext.Dashboard)
            {
                limit = 5;
            }

            // Tags 1 to 4 pick title, style, status or modified-date ordering, with filter and
            // search cleared; any other tag leaves the table unchanged.
            switch (drpSort.SelectedItem.Tag)
            {
                case 1:
                    {
                        ListPapers(PaperSortOrder.Title_Status, null, null, limit);
                        return;
                    }
                case 2:
                    {
                        ListPapers(PaperSortOrder.APA_MLA_Title_Status, null, null, limit);
                        return;
                    }
                case 3:
                    {
                        ListPapers(PaperSortOrder.Status_Title, null, null, limit);
                        return;
                    }
                case 4:
                    {
                        ListPapers(PaperSortOrder.Modified_Status_Title, null, null, limit);
                        return;
                    }
            }
        }

        void ReleaseDesignerOutlets()
        {
            // Each connected outlet is disposed and then nulled, so repeated calls skip it.
            if (cvPaperDetail != null)
            {
                cvPaperDetail.Dispose();
                cvPaperDetail = null;
            }

            if (drpSort != null)
            {
                drpSort.Dispose();
                drpSort = null;
            }

            if (lblSort != null)
            {
                lblSort.Dispose();
                lblSort = null;
            }

            if (lineMyPapers != null)
            {
                lineMyPapers.Dispose();
                lineMyPapers = null;
            }

            if (NoDataLabel != null)
            {
                NoDataLabel.Dispose();
                NoDataLabel = null;
            }

            if (PaperLabel != null)
            {
                PaperLabel.Dispose();
                PaperLabel = null;
            }

            if (scrollViewPapers != null)
            {
                scrollViewPapers.Dispose();
                scrollViewPapers = null;
            }

            if (tblPapers != null)
            {
                tblPapers.Dispose();
                tblPapers = null;
            }
        }
    }
}
