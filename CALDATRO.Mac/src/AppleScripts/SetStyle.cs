/*
 * Applies a named Word style to the current selection in a paper. Execute puts the app path, the
 * escaped document path and the escaped style name into the script. The script opens the document
 * and sets the style of the selection's text only for block or normal selections. An insertion
 * point or any other selection type shows an alert asking the user to select text first. The
 * script does not save the document.
 */
using System;
using System.IO;
using System.Reflection;
using CALDATRO.Model;

namespace CALDATRO.Mac.AppleScripts {
	public class SetStyle : BaseAppleScript {

		private const string source = @"tell application ""@WordAppPath""
	
	activate 
	open ""@PaperPath""

	if selection type of selection is not selection ip then
		if selection type of selection is selection block then
			set style of text object of selection to ""@Style""
		else if selection type of selection is selection normal then
			set style of text object of selection to ""@Style""
		else
			display alert ""Select Text Before Formatting"" message ""Please select text in your document before you apply the desired formatting."" buttons {""OK""}
		end if
	else
		display alert ""Select Text Before Formatting"" message ""Please select text in your document before you apply the desired formatting."" buttons {""OK""}
	end if
	
end tell";

		public static void Execute(Paper myPaper, string myStyle) {
			Stream docStream = GetDocumentStream(myPaper.FullFilePath);
			string myScript = source;

			myScript = myScript.Replace("@WordAppPath", GetWordAppPath(PlatformExtensions.App.Context.WordVersions));
			myScript = myScript.Replace("@PaperPath", EscapeAppleScriptString(GetFilePathForWordVersion(PlatformExtensions.App.Context.WordVersions, myPaper.FullFilePath)));
			myScript = myScript.Replace("@Style", EscapeAppleScriptString(myStyle));

			RunScript(MethodInfo.GetCurrentMethod().DeclaringType.Name, myScript, docStream, myPaper.FileName);
		}

		/// <summary>
		/// A null style yields null, which string.Replace treats as empty, so the script receives
		/// an empty style name.
		/// </summary>
		private static string EscapeAppleScriptString(string value) {
			if(value == null){
				return null;
			}

			return value.Replace("\\", "\\\\").Replace("\"", "\\\"");
		}

	}
}
