using Foundation;

namespace CALDATRO.Mac
{
	[Register ("Citation_APA_HolyWorksViewController")]
	partial class Citation_APA_HolyWorksViewController
	{
		[Outlet]
		AppKit.NSButton btnCancel { get; set; }

		[Outlet]
		AppKit.NSButton btnInsert { get; set; }

		[Outlet]
		AppKit.NSTextField txtBookName { get; set; }

		[Outlet]
		AppKit.NSTextField txtChapter { get; set; }

		[Outlet]
		AppKit.NSTextField txtVerse { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (txtBookName != null) {
				txtBookName.Dispose ();
				txtBookName = null;
			}

			if (txtChapter != null) {
				txtChapter.Dispose ();
				txtChapter = null;
			}

			if (txtVerse != null) {
				txtVerse.Dispose ();
				txtVerse = null;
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
