using Foundation;

namespace CALDATRO.Mac
{
	[Register ("ErrorWindowController")]
	partial class ErrorWindowController
	{
		[Outlet]
		AppKit.NSButton btnSendToSupport { get; set; }

		[Outlet]
		AppKit.NSButton chkAttachPaper { get; set; }

		[Outlet]
		AppKit.NSTextField lblHeader { get; set; }

		[Outlet]
		AppKit.NSTextField lblMessage { get; set; }

		[Outlet]
		AppKit.NSTextField txtSupportRequest { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (btnSendToSupport != null) {
				btnSendToSupport.Dispose ();
				btnSendToSupport = null;
			}

			if (chkAttachPaper != null) {
				chkAttachPaper.Dispose ();
				chkAttachPaper = null;
			}

			if (lblHeader != null) {
				lblHeader.Dispose ();
				lblHeader = null;
			}

			if (lblMessage != null) {
				lblMessage.Dispose ();
				lblMessage = null;
			}

			if (txtSupportRequest != null) {
				txtSupportRequest.Dispose ();
				txtSupportRequest = null;
			}
		}
	}
}
