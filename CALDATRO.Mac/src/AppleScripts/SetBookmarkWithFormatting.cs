/*
 * Replaces the contents of a named bookmark in the paper with formatted text given as HTML, then
 * re-creates the bookmark around it. The script converts the HTML to RTF with textutil, puts it on
 * the clipboard with pbcopy and pastes it over the bookmark's range. Execute escapes the inputs
 * and runs the script, and runs it once more if the paste failed both times inside it. A missing
 * bookmark makes the script return without changes.
 */
using System;
using System.Linq;
using CALDATRO.Mac;
using CALDATRO.Model;
using CALDATRO.Engine;
using System.Reflection;

namespace CALDATRO.Mac.AppleScripts
{
	public class SetBookmarkWithFormatting: BaseAppleScript
	{
		/// <summary>
		/// The rebuilt bookmark keeps the old start and ends one character before the end of
		/// paragraph paragraphNum + 1, which leaves out that paragraph's mark.
		/// </summary>
		private const string source = @"tell application ""@WordAppPath""
			activate 
			open ""@PaperPath""

			--see if this bookmark even exists
 			if not (exists (bookmark ""@BookmarkName"" of active document)) then
				return
			end if
			
			set myRange to text object of bookmark ""@BookmarkName"" of active document
			
			set fullRange to create range active document start 0 end(start of content of text object of bookmark ""@BookmarkName"" of active document)
			set paragraphNum to(count paragraphs in fullRange)

			set bmStart to start of content of myRange
			do shell script ""echo "" & quoted form of ""@BookmarkValue"" & "" | textutil -stdin -stdout -format html -convert rtf | pbcopy""

			try
				paste special myRange data type paste rtf
			on error errMsg
				try
					paste special myRange data type paste rtf
				on error anotherErrMsg
					return ""PasteError: TryAgain""
				end try
			end try

			set myRange to text object of paragraph(paragraphNum + 1) of active document
			set bmEnd to end of content of myRange

			make new bookmark at active document with properties {name:""@BookmarkName"", start of bookmark:bmStart, end of bookmark:bmEnd - 1}

			save active document
		end tell";

		public static void Execute(Paper myPaper, string bookmarkName, string bookmarkValue)
		{
			var myPaperFile = GetDocumentStream(myPaper.FullFilePath);
			var myScript = source;

			myScript = myScript.Replace("@WordAppPath", GetWordAppPath(PlatformExtensions.App.Context.WordVersions));
			myScript = myScript.Replace("@PaperPath", EscapeAppleScriptString(GetFilePathForWordVersion(PlatformExtensions.App.Context.WordVersions, myPaper.FullFilePath)));
			var bookmarkNameLiteral = bookmarkName.Replace(@"\", @"\\").Replace(@"""", @"\""");
			myScript = myScript.Replace("@BookmarkName", bookmarkNameLiteral);
			// Backslashes are escaped before quotes so the added ones are not doubled. Inside
			// AppleScript the value becomes the plain text again and reaches echo through quoted
			// form.
			bookmarkValue = bookmarkValue.Replace(@"\", @"\\");
			bookmarkValue = bookmarkValue.Replace(@"""", @"\""");
			myScript = myScript.Replace("@BookmarkValue", bookmarkValue);

			var results = RunScript(MethodInfo.GetCurrentMethod().DeclaringType.Name, myScript, myPaperFile, myPaper.FileName);

			if ((null != results) && results.Contains("PasteError: TryAgain"))
			{
				//If we fail to paste, try the same thing a second time and see if that works
				RunScript(MethodInfo.GetCurrentMethod().DeclaringType.Name, myScript, myPaperFile, myPaper.FileName);
			}
			
			return;
		}
	}
}
