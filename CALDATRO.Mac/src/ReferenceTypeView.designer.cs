using Foundation;

namespace CALDATRO.Mac
{
	[Register ("ReferenceTypeView")]
	partial class ReferenceTypeView
	{
	}

	[Register ("ReferenceTypeViewController")]
	partial class ReferenceTypeViewController
	{
		[Outlet]
		AppKit.NSButton btnCancelMostCommon { get; set; }

		[Outlet]
		AppKit.NSButton btnCancelRecentlyUsed { get; set; }

		[Outlet]
		AppKit.NSButton btnCancelSearch { get; set; }

		[Outlet]
		AppKit.NSButton btnCanelAll { get; set; }

		[Outlet]
		AppKit.NSView cvAllReferences { get; set; }

		[Outlet]
		AppKit.NSView cvMostCommon { get; set; }

		[Outlet]
		AppKit.NSView cvRecentlyUsed { get; set; }

		[Outlet]
		AppKit.NSView cvSearch { get; set; }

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

		[Action ("SearchRefTypes:")]
		partial void SearchRefTypes (Foundation.NSObject sender);

		void ReleaseDesignerOutlets ()
		{
			if (btnCancelMostCommon != null) {
				btnCancelMostCommon.Dispose ();
				btnCancelMostCommon = null;
			}

			if (btnCancelRecentlyUsed != null) {
				btnCancelRecentlyUsed.Dispose ();
				btnCancelRecentlyUsed = null;
			}

			if (btnCancelSearch != null) {
				btnCancelSearch.Dispose ();
				btnCancelSearch = null;
			}

			if (btnCanelAll != null) {
				btnCanelAll.Dispose ();
				btnCanelAll = null;
			}

			if (cvAllReferences != null) {
				cvAllReferences.Dispose ();
				cvAllReferences = null;
			}

			if (cvMostCommon != null) {
				cvMostCommon.Dispose ();
				cvMostCommon = null;
			}

			if (cvRecentlyUsed != null) {
				cvRecentlyUsed.Dispose ();
				cvRecentlyUsed = null;
			}

			if (cvSearch != null) {
				cvSearch.Dispose ();
				cvSearch = null;
			}

			if (lblNoData != null) {
				lblNoData.Dispose ();
				lblNoData = null;
			}

			if (svSearchReferences != null) {
				svSearchReferences.Dispose ();
				svSearchReferences = null;
			}

			if (tabViewRefType != null) {
				tabViewRefType.Dispose ();
				tabViewRefType = null;
			}

			if (tblAllReferences != null) {
				tblAllReferences.Dispose ();
				tblAllReferences = null;
			}

			if (tblMostCommonTypes != null) {
				tblMostCommonTypes.Dispose ();
				tblMostCommonTypes = null;
			}

			if (tblRecentlyUsed != null) {
				tblRecentlyUsed.Dispose ();
				tblRecentlyUsed = null;
			}

			if (tblSearch != null) {
				tblSearch.Dispose ();
				tblSearch = null;
			}

			if (txtSearch != null) {
				txtSearch.Dispose ();
				txtSearch = null;
			}
		}
	}
}
