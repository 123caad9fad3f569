using Foundation;

namespace CALDATRO.Mac
{
	[Register ("Citation_APA_ClassicalViewController")]
	partial class Citation_APA_ClassicalViewController
	{
		[Outlet]
		AppKit.NSButton btnCancel { get; set; }

		[Outlet]
		AppKit.NSButton btnInsert { get; set; }

		[Outlet]
		AppKit.NSTextField txtLocation { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (txtLocation != null) {
				txtLocation.Dispose ();
				txtLocation = null;
			}

			if (btnCancel != null) {
				btnCancel.Dispose ();
				btnCancel = null;
			}

			if (btnInsert != null) {
				btnInsert.Dispose ();
				btnInsert = null;
			}
		}
	}
}
