using Foundation;

namespace CALDATRO.Mac
{
	[Register ("Citation_MLA_VersePlayPoemViewController")]
	partial class Citation_MLA_VersePlayPoemViewController
	{
		[Outlet]
		AppKit.NSButton btnCancel { get; set; }

		[Outlet]
		AppKit.NSButton btnInsert { get; set; }

		[Outlet]
		AppKit.NSTextField txtAct { get; set; }

		[Outlet]
		AppKit.NSTextField txtBook { get; set; }

		[Outlet]
		AppKit.NSTextField txtCanto { get; set; }

		[Outlet]
		AppKit.NSTextField txtLine { get; set; }

		[Outlet]
		AppKit.NSTextField txtPart { get; set; }

		[Outlet]
		AppKit.NSTextField txtScene { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (txtAct != null) {
				txtAct.Dispose ();
				txtAct = null;
			}

			if (txtBook != null) {
				txtBook.Dispose ();
				txtBook = null;
			}

			if (txtScene != null) {
				txtScene.Dispose ();
				txtScene = null;
			}

			if (txtCanto != null) {
				txtCanto.Dispose ();
				txtCanto = null;
			}

			if (txtPart != null) {
				txtPart.Dispose ();
				txtPart = null;
			}

			if (txtLine != null) {
				txtLine.Dispose ();
				txtLine = null;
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
