using Foundation;

namespace CALDATRO.Mac
{
	[Register ("Citation_APA_LetterViewController")]
	partial class Citation_APA_LetterViewController
	{
		[Outlet]
		AppKit.NSButton btnCancel { get; set; }

		[Outlet]
		AppKit.NSButton btnInsert { get; set; }

		[Outlet]
		AppKit.NSButton chkSpecificLetter { get; set; }

		[Outlet]
		AppKit.NSTextField txtDate { get; set; }

		[Outlet]
		AppKit.NSTextField txtSenderReceiver { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (chkSpecificLetter != null) {
				chkSpecificLetter.Dispose ();
				chkSpecificLetter = null;
			}

			if (txtDate != null) {
				txtDate.Dispose ();
				txtDate = null;
			}

			if (txtSenderReceiver != null) {
				txtSenderReceiver.Dispose ();
				txtSenderReceiver = null;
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
