/*
 * Inserts HTML-formatted text at the Word cursor and wraps it in a named bookmark by filling
 * placeholders in an AppleScript template and running it against the active document. Execute
 * escapes each value for an AppleScript string literal, substitutes it, and runs the script
 * through RunScript with the paper's document stream and file name. If the script reports a paste
 * failure, the same filled script runs once more. The caller's length must match the pasted text's
 * visible character count, because the bookmark's end is computed from it rather than measured.
 */
using System;
using System.Reflection;
using MonoDevelop.MacInterop;
using CALDATRO.Client;
using static CALDATRO.Mac.PlatformExtensions;

namespace CALDATRO.Mac.AppleScripts
{
	/// <summary>
	/// Create a new bookmark with a given value
	/// </summary>
	public class CreateNewBookmark : BaseAppleScript
	{

		#region Apple Script

		/// <summary>
		/// The script keeps any selected text by collapsing the selection to its end. A name
		/// containing "bmCit_" takes the current paragraph's style instead of the given one. The
		/// value is converted from HTML to RTF through the clipboard and pasted. The bookmark spans
		/// bmStart to bmStart plus length, for example 100 to 112 for length 12. It is then styled
		/// and set in Times New Roman, and the document is saved.
		/// </summary>
		private const string source = @"tell application ""@WordAppPath""
	
	set bookmarkName to ""@BookmarkName""
	set bookmarkValue to ""@BookmarkValue""
	set bookmarkLength to @BookmarkLength
	set bookmarkStyle to ""@BookmarkStyle""
	set includeBracketCheck to @IncludeBracketCheck
	
	--if they have text selected, lets don't remove it...just move to the end
	set selectedtext to content of text object of selection
	
	--if this is a citation, adopt the current paragraph style instead of applying APA
	if bookmarkName contains ""bmCit_"" then
		set selStyle to name local of style of paragraph 1 of selection

		if selStyle is not equal to bookmarkStyle then
			set bookmarkStyle to selStyle
		end if
	end if

	if selectedtext is not equal to missing value then
		collapse range text object of selection direction collapse end
	end if

	set currentPos to start of content of text object of selection
	
	set bmRange to text object of selection
	set bmStart to bmRange's start of content
	
	do shell script ""echo "" & quoted form of bookmarkValue & "" | textutil -stdin -stdout -format html -convert rtf | pbcopy""
	
	try
		paste special bmRange data type paste rtf
	on error errMsg
		return ""PasteError:TryAgain""
	end try
	
	collapse range bmRange direction collapse end
	set bmEnd to bmStart + bookmarkLength
	
	make new bookmark at active document with properties {name:bookmarkName, start of bookmark:bmStart, end of bookmark:bmEnd}
	
	set myRange to text object of bookmark bookmarkName of active document
	set style of myRange to bookmarkStyle
	set name of font object of myRange to ""Times New Roman""
	
	--move back to where we started
	select bookmark bookmarkName of active document
	collapse range text object of selection direction collapse end
	
	--pasting from HTML causing weird spaces to show up and bookmarks to be off..this oddness fixes it
	
	if includeBracketCheck then
		set lastChar to content of character -1 of text object of bookmark bookmarkName of active document
		
		if lastChar is not equal to "")"" then
			make new bookmark at active document with properties {name:bookmarkName, start of bookmark:bmStart + 1, end of bookmark:bmEnd + 1}
			select bookmark bookmarkName of active document
			collapse range text object of selection direction collapse end
		end if
		
	end if

	save active document
end tell";

		#endregion

		/// <summary>
		/// Create a new bookmark with a given value
		/// </summary>
		/// <param name="myPaper">My paper.</param>
		/// <param name="name">Name.</param>
		/// <param name="value">Value.</param>
		/// <param name="length">Length.</param>
		/// <param name="style">Style.</param>
		/// <param name="includeBracketCheck">If set to <c>true</c> include bracket check.</param>
		public static void Execute(Paper myPaper, string name, string value, int length, string style, bool includeBracketCheck)
		{
			//AppleScript to create a new bookmark with a given value
			System.IO.Stream stream = GetDocumentStream(myPaper.FullFilePath);

			string myScript = CreateNewBookmark.source;

			myScript = myScript.Replace("@WordAppPath", GetWordAppPath(App.Context.WordVersions));
			myScript = myScript.Replace("@FullFilePath", EscapeScriptText(myPaper.FullFilePath));
			// Quotes and backslashes are escaped so the name stays inside its AppleScript string
			// literal; a null name removes the placeholder, leaving an empty string.
			myScript = myScript.Replace("@BookmarkName", EscapeScriptText(name));
			// The value is escaped inline rather than through EscapeScriptText, so a null value
			// throws here instead of becoming an empty string.
			myScript = myScript.Replace("@BookmarkValue", value.Replace("\\", "\\\\").Replace("\"", "\\\""));
			// The count of characters the pasted text will occupy, not the length of its HTML
			// markup; the script adds it to the start position to place the bookmark's end.
			myScript = myScript.Replace("@BookmarkLength", length.ToString());
			myScript = myScript.Replace("@BookmarkStyle", EscapeScriptText(style));

			// AppleScript needs a bare boolean literal here, so the flag is written out as
			// lowercase text.
			string strBracketCheck = "false";
			if (includeBracketCheck)
			{
				strBracketCheck = "true";
			}

			myScript = myScript.Replace("@IncludeBracketCheck", strBracketCheck);

			// A result containing "PasteError:TryAgain" means the script stopped at the paste
			// step, before any bookmark was made or the document saved.
			string txtResult = RunScript(MethodBase.GetCurrentMethod().DeclaringType.Name, myScript, stream, myPaper.FileName);

			//sometimes we have to to the paste command 2x to make it stick
			if (txtResult != null && txtResult.Contains("PasteError:TryAgain"))
			{
				// The retry repeats the whole filled script exactly once; its result is not
				// examined, so a second paste failure passes silently.
				RunScript(MethodBase.GetCurrentMethod().DeclaringType.Name, myScript, stream, myPaper.FileName);
			}
		}

		/// <summary>
		/// Backslashes are doubled before quotes are escaped, so the backslashes added for quotes
		/// are not doubled again: a"b\c becomes a\"b\\c.
		/// </summary>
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
