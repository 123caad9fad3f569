using Foundation;

namespace CALDATRO.Mac
{
	[Register ("DocumentToolbarViewController")]
	partial class DocumentToolbarViewController
	{
		[Outlet]
		AppKit.NSButton btnBackHome { get; set; }

		[Outlet]
		AppKit.NSButton btnHelp { get; set; }

		[Outlet]
		AppKit.NSView cvEditPaper { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (btnBackHome != null) {
				btnBackHome.Dispose ();
				btnBackHome = null;
			}

			if (btnHelp != null) {
				btnHelp.Dispose ();
				btnHelp = null;
			}

			if (cvEditPaper != null) {
				cvEditPaper.Dispose ();
				cvEditPaper = null;
			}
		}
	}
}
