using Foundation;

namespace CALDATRO.Mac
{
	[Register ("EditPaper_TitlePage_AbstractSectionViewController")]
	partial class EditPaper_TitlePage_AbstractSectionViewController
	{
		[Outlet]
		AppKit.NSButton btnAddAbstract { get; set; }

		[Outlet]
		AppKit.NSButton btnAddKeywords { get; set; }

		[Outlet]
		AppKit.NSButton btnDeleteAbstract { get; set; }

		[Outlet]
		AppKit.NSButton btnDeleteKeywords { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (btnDeleteKeywords != null) {
				btnDeleteKeywords.Dispose ();
				btnDeleteKeywords = null;
			}

			if (btnAddKeywords != null) {
				btnAddKeywords.Dispose ();
				btnAddKeywords = null;
			}

			if (btnDeleteAbstract != null) {
				btnDeleteAbstract.Dispose ();
				btnDeleteAbstract = null;
			}

			if (btnAddAbstract != null) {
				btnAddAbstract.Dispose ();
				btnAddAbstract = null;
			}
		}
	}
}
