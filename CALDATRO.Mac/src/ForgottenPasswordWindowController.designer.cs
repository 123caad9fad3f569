using Foundation;

namespace CALDATRO.Mac
{
	[Register ("ForgottenPasswordWindowController")]
	partial class ForgottenPasswordWindowController
	{
		[Outlet]
		AppKit.NSButton btnSubmit { get; set; }

		[Outlet]
		AppKit.NSTextField EmailError { get; set; }

		[Outlet]
		AppKit.NSTextField txtEmail { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (EmailError != null) {
				EmailError.Dispose ();
				EmailError = null;
			}

			if (txtEmail != null) {
				txtEmail.Dispose ();
				txtEmail = null;
			}

			if (btnSubmit != null) {
				btnSubmit.Dispose ();
				btnSubmit = null;
			}
		}
	}
}
