using Foundation;

namespace CALDATRO.Mac
{
	[Register ("EditPaper_TitlePage_AppendixSectionViewController")]
	partial class EditPaper_TitlePage_AppendixSectionViewController
	{
		[Outlet]
		AppKit.NSButton btnAddAppendix { get; set; }

		[Outlet]
		AppKit.NSButton btnDeleteAppendix { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (btnDeleteAppendix != null) {
				btnDeleteAppendix.Dispose ();
				btnDeleteAppendix = null;
			}

			if (btnAddAppendix != null) {
				btnAddAppendix.Dispose ();
				btnAddAppendix = null;
			}
		}
	}
}
