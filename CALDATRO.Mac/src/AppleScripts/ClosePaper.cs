/*
 * Closes the paper's document in Word, saving it, and ignores any error the close raises, such as
 * the document not being open. Execute fills in the Word application path and the escaped,
 * version-adjusted file path, then runs the script.
 */
using MonoDevelop.MacInterop;
using CALDATRO.Model;

namespace CALDATRO.Mac.AppleScripts
{
	public class ClosePaper : BaseAppleScript
	{
		//language=applescript
		private const string source =
		@"tell application ""@WordAppPath""
	try
    close document ""@FullFilePath"" saving yes
 on error errMsg
    --if the file doesn't exist or isn't open, diregard
end try
end tell";

		public static void Execute(Paper myPaper)
		{
			var docStream = GetDocumentStream (myPaper.FullFilePath);

			string source = ClosePaper.source;
			source = source.Replace ("@WordAppPath", GetWordAppPath (PlatformExtensions.App.Context.WordVersions));
			// The path goes through GetFilePathForWordVersion before escaping, so the form Word
			// receives depends on the detected versions.
			source = source.Replace ("@FullFilePath", EscapeAppleScriptString (GetFilePathForWordVersion (PlatformExtensions.App.Context.WordVersions, myPaper.FullFilePath)));
			
			RunScript(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType.Name, source, docStream, myPaper.FileName);
		}

		private static string EscapeAppleScriptString(string value)
		{
			if (value == null)
				return null;

			return value.Replace ("\\", "\\\\").Replace ("\"", "\\\"");
		}
	}
}
