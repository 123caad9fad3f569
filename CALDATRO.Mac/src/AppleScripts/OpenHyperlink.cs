/*
 * Opens a link with the system's default handler through NSWorkspace.
 */
using Foundation;
using AppKit;

namespace CALDATRO.Mac.AppleScripts
{
	public static class OpenHyperlink
	{
		const string source = "open location \"@link\"";
		public static void Execute(string link)
		{
			NSWorkspace.SharedWorkspace.OpenUrl (new NSUrl (link));
		}
	}
}
