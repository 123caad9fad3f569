using Foundation;

namespace CALDATRO.Mac
{
	[Register ("MostCommonReferencesView")]
	partial class MostCommonReferencesView
	{
	}

	[Register ("MostCommonReferencesViewController")]
	partial class MostCommonReferencesViewController
	{
		[Outlet]
		AppKit.NSOutlineView tblMostCommonTypes { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (tblMostCommonTypes != null) {
				tblMostCommonTypes.Dispose ();
				tblMostCommonTypes = null;
			}
		}
	}
}
