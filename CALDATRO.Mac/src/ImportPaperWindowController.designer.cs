using Foundation;

namespace CALDATRO.Mac
{
	partial class ImportPaperWindowController
	{
		[Outlet]
		AppKit.NSButton btnOK { get; set; }

		[Outlet]
		AppKit.NSProgressIndicator ImportProgress { get; set; }

		[Outlet]
		AppKit.NSTextField lblStatus { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (lblStatus != null) {
				lblStatus.Dispose ();
				lblStatus = null;
			}

			if (ImportProgress != null) {
				ImportProgress.Dispose ();
				ImportProgress = null;
			}

			if (btnOK != null) {
				btnOK.Dispose ();
				btnOK = null;
			}
		}
	}
}
