using Foundation;

namespace CALDATRO.Mac
{
	[Register ("Citation_MLA_ClassicalViewController")]
	partial class Citation_MLA_ClassicalViewController
	{
		[Outlet]
		AppKit.NSButton btnCancel { get; set; }

		[Outlet]
		AppKit.NSButton btnInsert { get; set; }

		[Outlet]
		AppKit.NSTextField txtBook { get; set; }

		[Outlet]
		AppKit.NSTextField txtChapter { get; set; }

		[Outlet]
		AppKit.NSTextField txtPage { get; set; }

		[Outlet]
		AppKit.NSTextField txtParagraph { get; set; }

		[Outlet]
		AppKit.NSTextField txtPart { get; set; }

		[Outlet]
		AppKit.NSTextField txtSection { get; set; }

		[Outlet]
		AppKit.NSTextField txtVolume { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (txtPage != null) {
				txtPage.Dispose ();
				txtPage = null;
			}

			if (txtVolume != null) {
				txtVolume.Dispose ();
				txtVolume = null;
			}

			if (txtChapter != null) {
				txtChapter.Dispose ();
				txtChapter = null;
			}

			if (txtBook != null) {
				txtBook.Dispose ();
				txtBook = null;
			}

			if (txtSection != null) {
				txtSection.Dispose ();
				txtSection = null;
			}

			if (txtPart != null) {
				txtPart.Dispose ();
				txtPart = null;
			}

			if (txtParagraph != null) {
				txtParagraph.Dispose ();
				txtParagraph = null;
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
