using Foundation;

namespace CALDATRO.Mac
{
	[Register ("HelpView")]
	partial class HelpView
	{
	}

	[Register ("HelpViewController")]
	partial class HelpViewController
	{
		[Outlet]
		AppKit.NSButton btnClose { get; set; }

		[Outlet]
		AppKit.NSButton btnFAQs { get; set; }

		[Outlet]
		AppKit.NSButton btnKBAs { get; set; }

		[Outlet]
		AppKit.NSButton btnPaperWriting { get; set; }

		[Outlet]
		AppKit.NSButton btnSendSupport { get; set; }

		[Outlet]
		AppKit.NSButton btnVideoLibrary { get; set; }

		[Outlet]
		AppKit.NSButton ckAttachPaper { get; set; }

		[Outlet]
		AppKit.NSTextField lblContactSupport { get; set; }

		[Outlet]
		AppKit.NSTextField lblMessageReceived { get; set; }

		[Outlet]
		AppKit.NSTextField lblWeGotYourMessage { get; set; }

		[Outlet]
		AppKit.NSTextField txtSupportConversation { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (btnClose != null) {
				btnClose.Dispose ();
				btnClose = null;
			}

			if (btnFAQs != null) {
				btnFAQs.Dispose ();
				btnFAQs = null;
			}

			if (btnKBAs != null) {
				btnKBAs.Dispose ();
				btnKBAs = null;
			}

			if (btnPaperWriting != null) {
				btnPaperWriting.Dispose ();
				btnPaperWriting = null;
			}

			if (btnSendSupport != null) {
				btnSendSupport.Dispose ();
				btnSendSupport = null;
			}

			if (btnVideoLibrary != null) {
				btnVideoLibrary.Dispose ();
				btnVideoLibrary = null;
			}

			if (ckAttachPaper != null) {
				ckAttachPaper.Dispose ();
				ckAttachPaper = null;
			}

			if (lblContactSupport != null) {
				lblContactSupport.Dispose ();
				lblContactSupport = null;
			}

			if (lblMessageReceived != null) {
				lblMessageReceived.Dispose ();
				lblMessageReceived = null;
			}

			if (lblWeGotYourMessage != null) {
				lblWeGotYourMessage.Dispose ();
				lblWeGotYourMessage = null;
			}

			if (txtSupportConversation != null) {
				txtSupportConversation.Dispose ();
				txtSupportConversation = null;
			}
		}
	}
}
