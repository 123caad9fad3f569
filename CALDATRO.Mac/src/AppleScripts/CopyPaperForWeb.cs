/*
 * Copies a paper's full text to the clipboard through Word. Execute puts the Word app path and the
 * escaped document path into an AppleScript that opens the document and copies its text object. It
 * then passes the script, the document stream and the file name to RunScript.
 */
using System;
using System.IO;
using System.Reflection;
using CALDATRO.Model;
using Serilog;

namespace CALDATRO.Mac.AppleScripts {
	public class CopyPaperForWeb : BaseAppleScript {

		private const string source = @"tell application ""@WordAppPath""
	
	activate 
	open ""@FullFilePath""
	copy object text object of active document
	
end tell";

		public static void Execute(Paper myPaper) {
			Stream docStream = GetDocumentStream(myPaper.FullFilePath);
			string myScript = source;

			myScript = myScript.Replace("@WordAppPath", GetWordAppPath(PlatformExtensions.App.Context.WordVersions));
			myScript = myScript.Replace("@FullFilePath", EscapeAppleScriptString(GetFilePathForWordVersion(PlatformExtensions.App.Context.WordVersions, myPaper.FullFilePath)));

			RunScript(MethodInfo.GetCurrentMethod().DeclaringType.Name, myScript, docStream, myPaper.FileName);
		}

		private static string EscapeAppleScriptString(string value) {
			if(value == null){
				return null;
			}

			return value.Replace("\\", "\\\\").Replace("\"", "\\\"");
		}
	}
}
