using Foundation;

namespace CALDATRO.Mac
{
	[Register ("KillVersionWindowController")]
	partial class KillVersionWindowController
	{
		[Outlet]
		AppKit.NSTextField MessageLabel { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (MessageLabel != null) {
				MessageLabel.Dispose ();
				MessageLabel = null;
			}
		}
	}
}
