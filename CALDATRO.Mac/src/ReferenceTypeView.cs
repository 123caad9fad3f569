/*
 * Lets the user pick a reference type for a paper from four tabs of outline views: most common,
 * all, recently used, and search results. On load, PopulateData fills the first three for the
 * paper's format version. Each table gets its own data source of view models and a
 * Delegate_ReferenceType that knows which tab it belongs to. The search table is filled only when
 * SearchRefTypes runs. Every tab's cancel button sends the main window back to the paper's
 * reference-data tab. CloseNodesForTable and ProcessNodeForTable take a tab value, so a caller
 * holding only that value can act on the matching table.
 */
using System;
using System.Collections.Generic;
using AppKit;
using Foundation;
using CALDATRO.Engine;
using CALDATRO.Model;
using CALDATRO.Client;

namespace CALDATRO.Mac
{
	public partial class ReferenceTypeView : NSView
	{
		public ReferenceTypeView (IntPtr handle) : base (handle)
		{
			Initialize ();
		}

		[Export ("initWithCoder:")]
		public ReferenceTypeView (NSCoder coder) : base (coder)
		{
			Initialize ();
		}

		void Initialize ()
		{

		}


	}

	public partial class ReferenceTypeViewController : NSViewController
	{
		#region Private Variables
		private Paper _paper;

		/// <summary>
		/// Tab to select on load. Its integer value is used directly as the tab index, so the enum
		/// order must match the tab order in the nib.
		/// </summary>
		private MainWindowController.ReferenceTypeTabView _tabView;

		#endregion

		#region Constructors

		public ReferenceTypeViewController (IntPtr handle) : base (handle)
		{
			Initialize ();
		}

		[Export ("initWithCoder:")]
		public ReferenceTypeViewController (NSCoder coder) : base (coder)
		{
			Initialize ();
		}

		/// <summary>
		/// The fields are set before Initialize because reading View there loads the nib and runs
		/// ViewDidLoad, which reads _paper and _tabView.
		/// </summary>
		public ReferenceTypeViewController (Paper paper, MainWindowController.ReferenceTypeTabView tabView = MainWindowController.ReferenceTypeTabView.MostCommon) : base ("ReferenceTypeView", NSBundle.MainBundle)
		{
			_paper = paper;
			_tabView = tabView;

			Initialize ();
		}

        void Initialize()
        {
			View.SetNSViewBackgroundColor(NSColor.White);
        }

        #endregion

        #region Events

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();

            PopulateData();

            btnCanelAll.StyleButton(NSColor.FromRgb(255, 255, 255), "HelveticaNeue", 14);
            btnCancelSearch.StyleButton(NSColor.FromRgb(255, 255, 255), "HelveticaNeue", 14);
            btnCancelMostCommon.StyleButton(NSColor.FromRgb(255, 255, 255), "HelveticaNeue", 14);
            btnCancelRecentlyUsed.StyleButton(NSColor.FromRgb(255, 255, 255), "HelveticaNeue", 14);

            // All four cancel buttons make the same call, so cancelling from any tab returns to
            // the same place.
            btnCanelAll.Activated += (a, c) => {
                PlatformExtensions.App.Context.MainWindowController.CancelReference(_paper, EditPaperViewController.PaperTabView.RefData);
            };

            btnCancelSearch.Activated += (a, c) => {
                PlatformExtensions.App.Context.MainWindowController.CancelReference(_paper, EditPaperViewController.PaperTabView.RefData);
            };

            btnCancelMostCommon.Activated += (a, c) => {
                PlatformExtensions.App.Context.MainWindowController.CancelReference(_paper, EditPaperViewController.PaperTabView.RefData);
            };

            btnCancelRecentlyUsed.Activated += (a, c) => {
                PlatformExtensions.App.Context.MainWindowController.CancelReference(_paper, EditPaperViewController.PaperTabView.RefData);
            };

			//Select the appropriate tab
			tabViewRefType.Select (tabViewRefType.Item((nint)_tabView));

            // Both search-result areas start hidden, so the search tab shows neither the results
            // table nor the empty-result label until the first search.
            lblNoData.Hidden = true;
            svSearchReferences.Hidden = true;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Retypes the base View as ReferenceTypeView; the cast assumes the nib's root view has
        /// that class.
        /// </summary>
        public new ReferenceTypeView View
        {
            get { return (ReferenceTypeView)base.View; }
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Bound to the search field's action. It runs the engine search with the paper's format
        /// version and the field text, and gives tblSearch a fresh data source and delegate on
        /// every call. It then shows the results scroll view when at least one type matched, or the
        /// no-data label when none did.
        /// </summary>
        partial void SearchRefTypes(NSObject sender)
        {
            List<ReferenceType> refTypes = new List<ReferenceType>();
            ReferenceTypeEngine rteng = new ReferenceTypeEngine("");

            refTypes = rteng.SearchReferenceTypes((Enums.PaperFormatVersion)_paper.PaperFormatVersionID, txtSearch.StringValue);

            //Populate Search data.
            tblReferenceTypesDataSource datasource = new tblReferenceTypesDataSource();
            var viewModelList = new List<ReferenceTypeViewModel>();
            foreach (var item in refTypes)
            {
                viewModelList.Add(new ReferenceTypeViewModel(item));
            }
            datasource.ReferenceTypes = viewModelList;

            tblSearch.DataSource = datasource;
            tblSearch.Delegate = new Delegate_ReferenceType(this, datasource, MainWindowController.ReferenceTypeTabView.Search, true);


            if (refTypes.Count > 0)
            {
                lblNoData.Hidden = true;
                svSearchReferences.Hidden = false;
            }
            else
            {
                lblNoData.Hidden = false;
                svSearchReferences.Hidden = true;
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Builds three independent data sources, one per table, so expanding or reloading one tab
        /// never affects another. Most-common and all types come from ReferenceTypeEngine, using
        /// the paper's format version cast to the enum. Recently used types come from
        /// ReferenceService, which takes the raw PaperFormatVersionID.
        /// </summary>
        private void PopulateData()
        {
            ReferenceTypeEngine rtEng = new ReferenceTypeEngine("");

            //Populate Most Common data.
            var mostCommon = rtEng.GetMostCommonReferenceTypesForFormat((Enums.PaperFormatVersion)_paper.PaperFormatVersionID);

            var mostCommonDataSource = new tblReferenceTypesDataSource();
            var mostCommonViewModelList = new List<ReferenceTypeViewModel>();
            foreach (var item in mostCommon)
            {
                mostCommonViewModelList.Add(new ReferenceTypeViewModel(item));
            }
            mostCommonDataSource.ReferenceTypes = mostCommonViewModelList;

            tblMostCommonTypes.DataSource = mostCommonDataSource;
            tblMostCommonTypes.Delegate = new Delegate_ReferenceType(this, mostCommonDataSource, MainWindowController.ReferenceTypeTabView.MostCommon, true);

            //Populate All References data.
            var allReferences = rtEng.GetAllReferenceTypesForFormat((Enums.PaperFormatVersion)_paper.PaperFormatVersionID);

            var allReferencesDataSource = new tblReferenceTypesDataSource();
            var allReferencesViewModelList = new List<ReferenceTypeViewModel>();
            foreach (var item in allReferences)
            {
                allReferencesViewModelList.Add(new ReferenceTypeViewModel(item));
            }
            allReferencesDataSource.ReferenceTypes = allReferencesViewModelList;

            tblAllReferences.DataSource = allReferencesDataSource;
            tblAllReferences.Delegate = new Delegate_ReferenceType(this, allReferencesDataSource, MainWindowController.ReferenceTypeTabView.All, true);

            //Populate Recently Used data.
            var recentlyUsed = new ReferenceService(PlatformExtensions.App.Context).GetRecentlyUsedReferenceTypes(_paper.PaperFormatVersionID);

            var recentlyUsedDataSource = new tblReferenceTypesDataSource();
            var recentlyUsedViewModelList = new List<ReferenceTypeViewModel>();
            foreach (var item in recentlyUsed)
            {
                recentlyUsedViewModelList.Add(new ReferenceTypeViewModel(item));
            }
            recentlyUsedDataSource.ReferenceTypes = recentlyUsedViewModelList;

            tblRecentlyUsed.DataSource = recentlyUsedDataSource;
            tblRecentlyUsed.Delegate = new Delegate_ReferenceType(this, recentlyUsedDataSource, MainWindowController.ReferenceTypeTabView.Recent, true);
        }//end populate data

        /// <summary>
        /// Collapses every node of the table that belongs to tabView. Passing null as the item
        /// targets the root, and true also collapses all descendants. Only the most-common table is
        /// reloaded afterwards.
        /// </summary>
        public void CloseNodesForTable(NSOutlineView outlineView, NSObject item, MainWindowController.ReferenceTypeTabView tabView)
        {
            switch (tabView)
            {
                case MainWindowController.ReferenceTypeTabView.MostCommon:
                    tblMostCommonTypes.CollapseItem(null, true);
                    tblMostCommonTypes.ReloadData();

                    break;
                case MainWindowController.ReferenceTypeTabView.All:

                    tblAllReferences.CollapseItem(null, true);
                    break;

                case MainWindowController.ReferenceTypeTabView.Recent:

                    tblRecentlyUsed.CollapseItem(null, true);
                    break;

                case MainWindowController.ReferenceTypeTabView.Search:

                    tblSearch.CollapseItem(null, true);
                    break;
            }
        }

        /// <summary>
        /// Toggles one node: an expandable item is collapsed if open and expanded if closed,
        /// without changing its children, and leaf items are ignored. The state is read from the
        /// outlineView argument, but the change is made on the table chosen by tabView, so both
        /// must refer to the same table.
        /// </summary>
        public void ProcessNodeForTable(NSOutlineView outlineView, NSObject item, MainWindowController.ReferenceTypeTabView tabView)
        {
            switch (tabView)
            {
                case MainWindowController.ReferenceTypeTabView.MostCommon:

                    if (outlineView.IsExpandable(item))
                    {
                        if (outlineView.IsItemExpanded(item))
                            tblMostCommonTypes.CollapseItem(item, false);
                        else
                            tblMostCommonTypes.ExpandItem(item, false);
                    }
                    break;

                case MainWindowController.ReferenceTypeTabView.All:

                    if (outlineView.IsExpandable(item))
                    {
                        if (outlineView.IsItemExpanded(item))
                            tblAllReferences.CollapseItem(item, false);
                        else
                            tblAllReferences.ExpandItem(item, false);
                    }
                    break;

                case MainWindowController.ReferenceTypeTabView.Recent:

                    if (outlineView.IsExpandable(item))
                    {
                        if (outlineView.IsItemExpanded(item))
                            tblRecentlyUsed.CollapseItem(item, false);
                        else
                            tblRecentlyUsed.ExpandItem(item, false);
                    }
                    break;

                case MainWindowController.ReferenceTypeTabView.Search:

                    if (outlineView.IsExpandable(item))
                    {
                        if (outlineView.IsItemExpanded(item))
                            tblSearch.CollapseItem(item, false);
                        else
                            tblSearch.ExpandItem(item, false);
                    }
                    break;
            }//end switch
        }
        #endregion
    }
}
