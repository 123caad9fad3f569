/*
 * Replaces the content of an existing citation bookmark in the active Word document with
 * HTML-formatted text. It uses the same escape, fill and run steps as CreateNewBookmark. Unlike
 * that script, this one needs the bookmark to exist already, applies no paragraph style and always
 * runs the closing-bracket check. A paste failure leads to one more run of the same script.
 */
using System;
using MonoDevelop.MacInterop;
using CALDATRO.Client;
using System.Reflection;
using static CALDATRO.Mac.PlatformExtensions;

namespace CALDATRO.Mac.AppleScripts
{
	/// <summary>
	/// Update the content of a citation bookmark
	/// </summary>
	public class UpdateCitationBookmark : BaseAppleScript
	{

		#region Apple Script

		/// <summary>
		/// The existing bookmark's range is pasted over, so its start is kept. The bookmark is
		/// recreated from that start plus the given length and set in Times New Roman. If its last
		/// character is not ")", it is moved one position to the right before the document is
		/// saved.
		/// </summary>
		private const string source = @"tell application ""@WordAppPath""
	
	set bookmarkName to ""@BookmarkName""
	set bookmarkValue to ""@BookmarkValue""
	set bookmarkLength to @BookmarkLength
	
	set bmRange to text object of bookmark bookmarkName of active document
	set bmStart to bmRange's start of content
	
	do shell script ""echo "" & quoted form of bookmarkValue & "" | textutil -stdin -stdout -format html -convert rtf | pbcopy""
	
	try
		paste special bmRange data type paste rtf
	on error errMsg
		return ""PasteError:TryAgain""
	end try
	
	set bmEnd to bmStart + bookmarkLength
	
	make new bookmark at active document with properties {name:bookmarkName, start of bookmark:bmStart, end of bookmark:bmEnd}
	
	set myRange to text object of bookmark bookmarkName of active document
	set name of font object of myRange to ""Times New Roman""
	
	--pasting from HTML causing weird spaces to show up and bookmarks to be off..this oddness fixes it
	set lastChar to content of character -1 of text object of bookmark bookmarkName of active document
	
	if lastChar is not equal to "")"" then
		make new bookmark at active document with properties {name:bookmarkName, start of bookmark:bmStart + 1, end of bookmark:bmEnd + 1}
		select bookmark bookmarkName of active document
		collapse range text object of selection direction collapse end
	end if

	save active document
end tell";

		#endregion

		/// <summary>
		/// Update the content of a citation bookmark
		/// </summary>
		/// <param name="myPaper">My paper.</param>
		/// <param name="name">Name.</param>
		/// <param name="value">Value.</param>
		/// <param name="length">Length.</param>
		public static void Execute(Paper myPaper, string name, string value, int length)
		{
			//AppleScript to create a new bookmark with a given value
			System.IO.Stream stream = GetDocumentStream(myPaper.FullFilePath);

			string myScript = UpdateCitationBookmark.source;

			myScript = myScript.Replace("@WordAppPath", GetWordAppPath(App.Context.WordVersions));
			myScript = myScript.Replace("@FullFilePath", EscapeScriptText(myPaper.FullFilePath));
			myScript = myScript.Replace("@BookmarkName", EscapeScriptText(name));
			// A null value is passed to Replace as null, which removes the placeholder and leaves
			// an empty string to paste.
			myScript = myScript.Replace("@BookmarkValue", value == null ? null : value.Replace("\\", "\\\\").Replace("\"", "\\\""));
			myScript = myScript.Replace("@BookmarkLength", length.ToString());

			// The result is checked only for the paste-failure marker; the bookmark is made only
			// after a successful paste.
			string txtResult = RunScript(MethodBase.GetCurrentMethod().DeclaringType.Name, myScript, stream, myPaper.FileName);

			//sometimes we have to to the paste command 2x to make it stick
			if (txtResult != null && txtResult.Contains("PasteError:TryAgain"))
			{
				RunScript(MethodBase.GetCurrentMethod().DeclaringType.Name, myScript, stream, myPaper.FileName);
			}
		}

		private static string EscapeScriptText(string text)
		{
			if (text == null)
			{
				return null;
			}

			return text.Replace("\\", "\\\\").Replace("\"", "\\\"");
		}
	}
}
