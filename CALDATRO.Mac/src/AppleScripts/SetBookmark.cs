/*
 * Replaces the text of a named bookmark in a paper and saves the document. The script opens the
 * document and overwrites the bookmark's range with the new value. It then makes a bookmark of the
 * same name that starts at the old start and spans exactly the new text.
 */
using System;
using System.IO;
using System.Reflection;
using CALDATRO.Model;

namespace CALDATRO.Mac.AppleScripts {
	public class SetBookmark : BaseAppleScript {

		private const string source = @"tell application ""@WordAppPath""
	activate 
	open ""@PaperPath""
	
	set myRange to text object of bookmark ""@BookmarkName"" of active document
	set bmStart to myRange's start of content
	set content of myRange to ""@BookmarkValue""
	set bmEnd to bmStart + (count ""@BookmarkValue"")
	make new bookmark at active document with properties {name:""@BookmarkName"", start of bookmark:bmStart, end of bookmark:bmEnd}

	save active document
end tell";

		public static void Execute(Paper myPaper, string bookmarkName, string bookmarkValue) {
			Stream docStream = GetDocumentStream(myPaper.FullFilePath);
			string myScript = source;

			myScript = myScript.Replace("@WordAppPath", GetWordAppPath(PlatformExtensions.App.Context.WordVersions));
			myScript = myScript.Replace("@PaperPath", EscapeAppleScriptString(GetFilePathForWordVersion(PlatformExtensions.App.Context.WordVersions, myPaper.FullFilePath)));
			myScript = myScript.Replace("@BookmarkName", EscapeAppleScriptString(bookmarkName));

			// The value must be non-null here, because it is escaped inline rather than through
			// the null-tolerant helper. AppleScript counts the unescaped literal, so a value a"b
			// spans three characters: starting at 100, the new bookmark runs from 100 to 103.
			bookmarkValue = bookmarkValue.Replace("\\", "\\\\");
			bookmarkValue = bookmarkValue.Replace("\"", "\\\"");
			myScript = myScript.Replace("@BookmarkValue", bookmarkValue);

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
