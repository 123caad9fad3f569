using Foundation;

namespace CALDATRO.Mac
{
	partial class PaperImportSuccessViewController
	{
		[Outlet]
		AppKit.NSButton btnMoreInformation { get; set; }

		[Outlet]
		AppKit.NSButton btnOK { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (btnOK != null) {
				btnOK.Dispose ();
				btnOK = null;
			}

			if (btnMoreInformation != null) {
				btnMoreInformation.Dispose ();
				btnMoreInformation = null;
			}
		}
	}
}
