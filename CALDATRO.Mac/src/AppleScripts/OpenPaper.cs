/*
 * Opens a paper in Word and sizes its window. The script reads the screen height from the bounds
 * of Finder's desktop window, opens and activates the document, and sets the active window to run
 * from the left edge to the computed width at full screen height. EnableDesktop runs before the
 * script is built.
 */
using System;
using System.IO;
using System.Reflection;
using CALDATRO.Model;
using Serilog;
using Mindscape.Raygun4Net.Xamarin.Mac;
using Newtonsoft.Json;
using CALDATRO.Mac;

namespace CALDATRO.Mac.AppleScripts {
	public class OpenPaper : BaseAppleScript {

		private const string source = @"

tell application ""Finder""
	set screenResolution to bounds of window of desktop
end tell

set screenWidth to item 3 of screenResolution
set screenHeight to item 4 of screenResolution
		
tell application ""@WordAppPath""

open ""@FullFilePath""
activate

set the bounds of the active window to {0, 0, @DocWidth, screenHeight}

end tell";

		public static void Execute(Paper myPaper) {
			EnableDesktop.Execute();

			Stream docStream = GetDocumentStream(myPaper.FullFilePath);
			string myScript = source;

			myScript = myScript.Replace("@WordAppPath", GetWordAppPath(PlatformExtensions.App.Context.WordVersions));
			myScript = myScript.Replace("@FullFilePath", EscapeAppleScriptString(GetFilePathForWordVersion(PlatformExtensions.App.Context.WordVersions, myPaper.FullFilePath)));
			myScript = myScript.Replace("@DocWidth", GetDocWidth());

			RunScript(MethodInfo.GetCurrentMethod().DeclaringType.Name, myScript, docStream, myPaper.FileName);
		}

		private static string EscapeAppleScriptString(string value) {
			if(value == null){
				return null;
			}

			return value.Replace("\\", "\\\\").Replace("\"", "\\\"");
		}

		/// <summary>
		/// The width left for Word is the main window's screen width minus the app's default width.
		/// It goes unquoted into the AppleScript bounds list, so it must stay numeric text; for
		/// example, 1440 minus 400 gives 1040.
		/// </summary>
		private static string GetDocWidth() {
			return (PlatformExtensions.App.Context.MainWindowController.Window.Screen.Frame.Size.Width - (nfloat)PlatformExtensions.DefaultAppWidth()).ToString();
		}
	}
}
