/*
 * Lets the user pick a reference type from four outline lists in a tab view: most common, all,
 * recently used, and search results. The format chosen at construction is mapped to a paper format
 * version. When the view loads, PopulateData fills the first three lists from ReferenceTypeEngine
 * and ReferenceService; the search list is filled only when SearchRefTypes fires. Each list gets
 * its own data source of ReferenceTypeViewModel wrappers and a Delegate_ReferenceType tied to this
 * controller and its tab. ProcessNodeForTable toggles a row's expansion in the list for a given
 * tab.
 */
using System;

using Foundation;
using AppKit;
using System.Collections.Generic;
using CALDATRO.Engine;
using CALDATRO.Client;
using CALDATRO.Model;

namespace CALDATRO.Mac
{
    public partial class HomeReferenceTypeViewController : NSViewController
    {
        /// <summary>
        /// Tab to select when the view loads; its integer value is used as the tab index.
        /// </summary>
        MainWindowController.ReferenceTypeTabView _tabView = MainWindowController.ReferenceTypeTabView.MostCommon;
        MainWindowController.ReferenceTypeSelection _refFormat;
        /// <summary>
        /// Passed to every type query; APA and MLA map to their versions, and any other selection
        /// leaves the enum's default value.
        /// </summary>
        Enums.PaperFormatVersion _formatVersion;

        // Called when created from unmanaged code
        public HomeReferenceTypeViewController(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        // Called when created directly from a XIB file
        [Export("initWithCoder:")]
        public HomeReferenceTypeViewController(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        public HomeReferenceTypeViewController(MainWindowController.ReferenceTypeSelection refFormat, MainWindowController.ReferenceTypeTabView tabView = MainWindowController.ReferenceTypeTabView.MostCommon) : base("HomeReferenceTypeView", NSBundle.MainBundle)
        {
            // These fields are set before Initialize because reading View loads the nib and runs
            // ViewDidLoad, which queries with _formatVersion and selects _tabView.
            _refFormat = refFormat;
            _tabView = tabView;
            switch (refFormat)
            {
                case MainWindowController.ReferenceTypeSelection.APA:
                    _formatVersion = Enums.PaperFormatVersion.APA;
                    break;
                case MainWindowController.ReferenceTypeSelection.MLA:
                    _formatVersion = Enums.PaperFormatVersion.MLA;
                    break;
            }
            Initialize();
        }

        void Initialize()
        {
            View.SetNSViewBackgroundColor(NSColor.White);
        }

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();
            // The lists are filled before the tab is selected at the end, so the tab that is shown
            // already has its rows.
            PopulateData();

            btnCancelAll.StyleButton(NSColor.FromRgb(255, 255, 255), "HelveticaNeue", 14);
            btnCancelSearch.StyleButton(NSColor.FromRgb(255, 255, 255), "HelveticaNeue", 14);
            btnCancelMostCommon.StyleButton(NSColor.FromRgb(255, 255, 255), "HelveticaNeue", 14);
            btnCancelRecent.StyleButton(NSColor.FromRgb(255, 255, 255), "HelveticaNeue", 14);

            // The four cancel buttons, one per tab, all do the same thing: each calls ShowHome on
            // the main window controller.
            btnCancelAll.Activated += (a, c) =>
            {
                PlatformExtensions.App.Context.MainWindowController.ShowHome();
            };

            btnCancelSearch.Activated += (a, c) =>
            {
                PlatformExtensions.App.Context.MainWindowController.ShowHome();
            };

            btnCancelMostCommon.Activated += (a, c) =>
            {
                PlatformExtensions.App.Context.MainWindowController.ShowHome();
            };

            btnCancelRecent.Activated += (a, c) =>
            {
                PlatformExtensions.App.Context.MainWindowController.ShowHome();
            };

            // Selects by position, so the tab order in the nib must match the integer values of
            // ReferenceTypeTabView.
            tabViewRefType.Select(tabViewRefType.Item((int) _tabView));
        }

        // Shortcut to get the view as an HomeReferenceTypeView
        public new HomeReferenceTypeView View { get { return (HomeReferenceTypeView)base.View; } }

        /// <summary>
        /// Toggles a row: expandability and current state are read from outlineView, but the
        /// collapse or expand is applied to the outline chosen by tabView, so the two should refer
        /// to the same list. Rows that cannot expand, and tab values not listed, are left
        /// unchanged.
        /// </summary>
        public void ProcessNodeForTable(NSOutlineView outlineView, NSObject item, MainWindowController.ReferenceTypeTabView tabView)
        {
            switch (tabView)
            {
                case MainWindowController.ReferenceTypeTabView.MostCommon:
                    if (outlineView.IsExpandable(item))
                    {
                        if (outlineView.IsItemExpanded(item))
                        {
                            tblMostCommonTypes.CollapseItem(item);
                        }
                        else
                        {
                            tblMostCommonTypes.ExpandItem(item);
                        }
                    }
                    break;
                case MainWindowController.ReferenceTypeTabView.All:
                    if (outlineView.IsExpandable(item))
                    {
                        if (outlineView.IsItemExpanded(item))
                        {
                            tblAllReferences.CollapseItem(item);
                        }
                        else
                        {
                            tblAllReferences.ExpandItem(item);
                        }
                    }
                    break;
                case MainWindowController.ReferenceTypeTabView.Recent:
                    if (outlineView.IsExpandable(item))
                    {
                        if (outlineView.IsItemExpanded(item))
                        {
                            tblRecentlyUsed.CollapseItem(item);
                        }
                        else
                        {
                            tblRecentlyUsed.ExpandItem(item);
                        }
                    }
                    break;
                case MainWindowController.ReferenceTypeTabView.Search:
                    if (outlineView.IsExpandable(item))
                    {
                        if (outlineView.IsItemExpanded(item))
                        {
                            tblSearch.CollapseItem(item);
                        }
                        else
                        {
                            tblSearch.ExpandItem(item);
                        }
                    }
                    break;
            }
        }

        void PopulateData()
        {
            // Most-common and all types come from ReferenceTypeEngine with the format version;
            // recently used types come from ReferenceService, which takes the version as an int.
            var service = new ReferenceTypeEngine("");

            var mostCommon = service.GetMostCommonReferenceTypesForFormat(_formatVersion);
            // Each list gets a new data source, and its delegate receives that same data source
            // together with the tab it belongs to.
            var datasource = new tblReferenceTypesDataSource();
            var types = new List<ReferenceTypeViewModel>();
            foreach (var type in mostCommon)
            {
                types.Add(new ReferenceTypeViewModel(type));
            }
            datasource.ReferenceTypes = types;
            tblMostCommonTypes.DataSource = datasource;
            tblMostCommonTypes.Delegate = new Delegate_ReferenceType(this, datasource, MainWindowController.ReferenceTypeTabView.MostCommon, false);

            var all = service.GetAllReferenceTypesForFormat(_formatVersion);
            var datasource2 = new tblReferenceTypesDataSource();
            var types2 = new List<ReferenceTypeViewModel>();
            foreach (var type in all)
            {
                types2.Add(new ReferenceTypeViewModel(type));
            }
            datasource2.ReferenceTypes = types2;
            tblAllReferences.DataSource = datasource2;
            tblAllReferences.Delegate = new Delegate_ReferenceType(this, datasource2, MainWindowController.ReferenceTypeTabView.All, false);

            var rService = new ReferenceService(PlatformExtensions.App.Context);
            var ru = rService.GetRecentlyUsedReferenceTypes((int) _formatVersion);
            var datasource3 = new tblReferenceTypesDataSource();
            var types3 = new List<ReferenceTypeViewModel>();
            foreach (var type in ru)
            {
                types3.Add(new ReferenceTypeViewModel(type));
            }
            datasource3.ReferenceTypes = types3;
            tblRecentlyUsed.DataSource = datasource3;
            tblRecentlyUsed.Delegate = new Delegate_ReferenceType(this, datasource3, MainWindowController.ReferenceTypeTabView.Recent, false);
        }

        /// <summary>
        /// Runs as a nib action. Every call queries with the current text in txtSearch and replaces
        /// tblSearch's data source and delegate, so earlier results are dropped.
        /// </summary>
        [Action("SearchRefTypes:")]
        void SearchRefTypes(NSObject sender)
        {
            var refTypes = new List<ReferenceType>();
            var service = new ReferenceTypeEngine("");

            refTypes = service.SearchReferenceTypes(_formatVersion, txtSearch.StringValue);

            var datasource = new tblReferenceTypesDataSource();
            var types = new List<ReferenceTypeViewModel>();
            foreach (var type in refTypes)
            {
                types.Add(new ReferenceTypeViewModel(type));
            }
            datasource.ReferenceTypes = types;
            tblSearch.DataSource = datasource;
            tblSearch.Delegate = new Delegate_ReferenceType(this, datasource, MainWindowController.ReferenceTypeTabView.Search, false);

            // Visibility follows the result count: zero matches show lblNoData and hide the
            // results scroll view, and one or more matches do the reverse.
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

    }
}
