/*
 * Brings the application named CALDATRO to the front by running an activate script through
 * AppleScript.Run, ignoring the returned text.
 */
using Foundation;
using AppKit;
using CoreGraphics;
using System.Xml.Serialization;
using MonoDevelop.MacInterop;

namespace CALDATRO.Mac.AppleScripts
{
	public static class ReturnFocusToCALDATRO
	{
		//language=applescript
		const string source = 
		@"tell application ""CALDATRO""
	activate
end tell";
		
		public static void Execute()
		{
			AppleScript.Run (source);
		}
	}
}
