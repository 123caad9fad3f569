using Foundation;

namespace CALDATRO.Mac
{
    [Register ("HomeReferenceTypeViewController")]
    partial class HomeReferenceTypeViewController
    {
        [Outlet]
        AppKit.NSButton btnCancel { get; set; }

        [Outlet]
        AppKit.NSButton btnCancelAll { get; set; }

        [Outlet]
        AppKit.NSButton btnCancelMostCommon { get; set; }

        [Outlet]
        AppKit.NSButton btnCancelRecent { get; set; }

        [Outlet]
        AppKit.NSButton btnCancelSearch { get; set; }

        [Outlet]
        AppKit.NSTextField lblNoData { get; set; }

        [Outlet]
        AppKit.NSScrollView svSearchReferences { get; set; }

        [Outlet]
        AppKit.NSTabView tabViewRefType { get; set; }

        [Outlet]
        AppKit.NSOutlineView tblAllReferences { get; set; }

        [Outlet]
        AppKit.NSOutlineView tblMostCommonTypes { get; set; }

        [Outlet]
        AppKit.NSOutlineView tblRecentlyUsed { get; set; }

        [Outlet]
        AppKit.NSOutlineView tblSearch { get; set; }

        [Outlet]
        AppKit.NSSearchField txtSearch { get; set; }

        [Outlet]
        AppKit.NSView vwAll { get; set; }

        [Outlet]
        AppKit.NSView vwMostCommon { get; set; }

        [Outlet]
        AppKit.NSView vwRecent { get; set; }

        [Outlet]
        AppKit.NSView vwSearch { get; set; }

        void ReleaseDesignerOutlets ()
        {
            if (lblNoData != null) {
                lblNoData.Dispose ();
                lblNoData = null;
            }

            if (svSearchReferences != null) {
                svSearchReferences.Dispose ();
                svSearchReferences = null;
            }

            if (btnCancelSearch != null) {
                btnCancelSearch.Dispose ();
                btnCancelSearch = null;
            }

            if (btnCancelRecent != null) {
                btnCancelRecent.Dispose ();
                btnCancelRecent = null;
            }

            if (btnCancelAll != null) {
                btnCancelAll.Dispose ();
                btnCancelAll = null;
            }

            if (btnCancelMostCommon != null) {
                btnCancelMostCommon.Dispose ();
                btnCancelMostCommon = null;
            }

            if (txtSearch != null) {
                txtSearch.Dispose ();
                txtSearch = null;
            }

            if (tblSearch != null) {
                tblSearch.Dispose ();
                tblSearch = null;
            }

            if (tblRecentlyUsed != null) {
                tblRecentlyUsed.Dispose ();
                tblRecentlyUsed = null;
            }

            if (tblAllReferences != null) {
                tblAllReferences.Dispose ();
                tblAllReferences = null;
            }

            if (btnCancel != null) {
                btnCancel.Dispose ();
                btnCancel = null;
            }

            if (tabViewRefType != null) {
                tabViewRefType.Dispose ();
                tabViewRefType = null;
            }

            if (tblMostCommonTypes != null) {
                tblMostCommonTypes.Dispose ();
                tblMostCommonTypes = null;
            }

            if (vwAll != null) {
                vwAll.Dispose ();
                vwAll = null;
            }

            if (vwMostCommon != null) {
                vwMostCommon.Dispose ();
                vwMostCommon = null;
            }

            if (vwRecent != null) {
                vwRecent.Dispose ();
                vwRecent = null;
            }

            if (vwSearch != null) {
                vwSearch.Dispose ();
                vwSearch = null;
            }
        }
    }
}
