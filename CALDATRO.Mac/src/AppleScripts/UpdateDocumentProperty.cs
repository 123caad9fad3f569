/*
 * Sets a named document property of a paper to a new text value in Word and saves the document.
 * The name goes through the null-tolerant escape helper; the value is escaped inline and must be
 * non-null. Both end up inside quoted AppleScript strings.
 */
using System;
using System.IO;
using System.Reflection;
using CALDATRO.Model;

namespace CALDATRO.Mac.AppleScripts {
	public class UpdateDocumentProperty : BaseAppleScript {

		private const string source = @"tell application ""@WordAppPath""

	activate 
	open ""@PaperPath""	

	set value of document property ""@Name"" of active document to ""@Value""

	save active document
	
end tell";

		public static void Execute(Paper myPaper, string name, string value){
			Stream docStream = GetDocumentStream(myPaper.FullFilePath);
			string myScript = source;

			myScript = myScript.Replace("@WordAppPath", GetWordAppPath(PlatformExtensions.App.Context.WordVersions));
			myScript = myScript.Replace("@PaperPath", EscapeAppleScriptString(GetFilePathForWordVersion(PlatformExtensions.App.Context.WordVersions, myPaper.FullFilePath)));
			myScript = myScript.Replace("@Name", EscapeAppleScriptString(name));

			// Backslashes are doubled before quotes are escaped; in the reverse order, the
			// backslash added for each quote would be doubled again.
			value = value.Replace("\\", "\\\\");
			value = value.Replace("\"", "\\\"");
			myScript = myScript.Replace("@Value", value);

			RunScript(MethodInfo.GetCurrentMethod().DeclaringType.Name, myScript, docStream, myPaper.FileName);
		}

		private static string EscapeAppleScriptString(string value){
			if(value == null){
				return null;
			}

			return value.Replace("\\", "\\\\").Replace("\"", "\\\"");
		}
	}
}
