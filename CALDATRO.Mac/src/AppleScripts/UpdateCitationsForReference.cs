/*
 * Rewrites the text of citation bookmarks in a Word document from a list of citations, then saves
 * the document. Execute fills the template with parallel AppleScript lists (IDs, values,
 * subsequent values and both sets of lengths) plus one hasSubsequents flag. For each bookmark
 * whose name contains bmCit_, the script goes through every citation and converts its HTML text to
 * RTF with textutil. It puts the RTF on the clipboard with pbcopy, pastes it over that citation's
 * bookmark, recreates the bookmark as start plus the supplied length and sets the font to Times
 * New Roman. Each citation's steps run inside a try, so a citation whose bookmark no longer exists
 * is skipped.
 */
using System;
using MonoDevelop.MacInterop;
using System.Collections.Generic;
using CALDATRO.Model;

namespace CALDATRO.Mac.AppleScripts
{
	public class UpdateCitationsForReference : BaseAppleScript
	{		
		//language=applescript
		private const string source =
		@"tell application ""@WordAppPath""
	
	activate 
	open ""@PaperPath""
	
	set citationIds to {@CitationIDs}
	set citationValues to {@CitationValues}
	set citationSubsequents to {@CitationSubsequents}
	set hasSubsequents to {@HasSubsequents}
	
	set citationValueLengths to {@CitationValueLengths}
	set citationSubsequentLengths to {@CitationSubsequentLengths}

	set docBookmarks to bookmarks of active document
	set firstValueBookmark to """"
	set firstValue to """"
	set firstValueLocation to 0
	set firstValueLength to 0
	
	--loop through all of the citation bookmarks
	repeat with bmItem in docBookmarks
		if (name of bmItem contains ""bmCit_"") then
			
			--find this bookmark
			repeat with counter from 1 to count of citationIds
				
				try
					
					set citationID to item counter of citationIds
					set citationBookmarkName to ""bmCit_"" & citationID
					set citationValue to item counter of citationValues
					set citationSubsequentValue to item counter of citationSubsequents
					
					set citationValueLength to item counter of citationValueLengths
					set citationSubsequentValueLength to item counter of citationSubsequentLengths

					set citationText to """"
					set citationLength to 0
					
					--if we have subsequents, assume all are subsequent, then we'll reset the first one at the end
					if hasSubsequents then
						set citationText to citationSubsequentValue
						set citationLength to citationSubsequentValueLength
					else
						set citationText to citationValue
						set citationLength to citationValueLength
					end if
					
					set myRange to text object of bookmark citationBookmarkName of active document
					set bookmarkPos to myRange's start of content
					set bmStart to myRange's start of content

					do shell script ""echo "" & quoted form of citationText & "" | textutil -stdin -stdout -format html -convert rtf | pbcopy""
					paste special myRange data type paste rtf
					set bmEnd to bmStart + citationLength

					make new bookmark at active document with properties {name:citationBookmarkName, start of bookmark:bmStart, end of bookmark:bmEnd}
					
					set myRange to text object of bookmark citationBookmarkName of active document

					set name of font object of myRange to ""Times New Roman""

					--determine if this is our first citation
					if firstValueLocation is equal to 0 then
						set firstValueLocation to bookmarkPos
						set firstValueBookmark to citationBookmarkName
						set firstValue to citationValue
						set firstValueLength to citationValueLength
					else
						if firstValueLocation is greater than bookmarkPos then
							--we have a new first value
							set firstValueLocation to bookmarkPos
							set firstValueBookmark to citationBookmarkName
							set firstValue to citationValue
							set firstValueLength to citationValueLength
						end if
					end if
					
				on error errMsg number errorNumber
					--sometimes we'll reference a bookmark thats already been deleted
				end try
				
			end repeat
			
		end if
	end repeat
	
	--if we have subsequents, go back and reset our first one
	if hasSubsequents then
		try
			--we have a first value we need to go back and set
			set myRange to text object of bookmark firstValueBookmark of active document
			set bmStart to myRange's start of content
			do shell script ""echo "" & quoted form of firstValue & "" | textutil -stdin -stdout -format html -convert rtf | pbcopy""
			paste special myRange data type paste rtf
			set bmEnd to bmStart + firstValueLength
			make new bookmark at active document with properties {name:firstValueBookmark, start of bookmark:bmStart, end of bookmark:bmEnd}
			
			set myRange to text object of bookmark firstValueBookmark of active document

			set name of font object of myRange to ""Times New Roman""
		on error errMsg number errorNumber
			--sometimes we'll reference a bookmark thats already been deleted
		end try
	end if
	
	save active document
	
end tell";



		/// <summary>
		/// When the flag is set, every citation is first written in its subsequent form while the
		/// script records the one with the lowest start position. That citation is then rewritten
		/// with its full value and full length, so the earliest one in the document shows the full
		/// form. Each paste replaces the clipboard's contents. With an empty list, no citation is
		/// written, but the document is still saved.
		/// </summary>
		public static void Execute(Paper myPaper, List<Citation> citations)
		{
			var docStream = GetDocumentStream(myPaper.FullFilePath);

			string source = UpdateCitationsForReference.source;
			source = source.Replace ("@WordAppPath", GetWordAppPath (PlatformExtensions.App.Context.WordVersions));
			source = source.Replace ("@PaperPath", EscapeAppleScriptString (GetFilePathForWordVersion (PlatformExtensions.App.Context.WordVersions, myPaper.FullFilePath)));
			// All five lists come from the same citations list in the same order, because the
			// script reads item N of each list for the same citation.
			source = source.Replace ("@CitationIDs", GetCitationIDList(citations));
			source = source.Replace ("@CitationValueLengths", GetCitationLengthList(citations));
			source = source.Replace ("@CitationValues", GetCitationValueList(citations));
			source = source.Replace ("@CitationSubsequentLengths", GetCitationSubsequentLengthList(citations));
			source = source.Replace ("@CitationSubsequents", GetCitationSubsequentList(citations));


			// The flag goes in as the bare word true or false, unquoted, so AppleScript reads it
			// as a boolean rather than text.
			string hasSubsequentsString = "false";
			if (HasSubsequents (citations))
				hasSubsequentsString = "true";

			source = source.Replace ("@HasSubsequents", hasSubsequentsString);
			
			RunScript(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType.Name, source, docStream, myPaper.FileName);
		}

		private static string EscapeAppleScriptString(string value)
		{
			if (value == null)
				return null;

			return value.Replace ("\\", "\\\\").Replace ("\"", "\\\"");
		}

		private static string GetCitationIDList(List<Citation> citations)
		{
			string list = "";
			foreach (Citation c in citations) {
				if (list.Length > 0)
					list += ", ";
				
				// Hyphens are removed so that bmCit_ plus the ID names the citation's bookmark.
				list += "\"" + c.CitationUniqueID.Replace ("-", "") + "\"";
			}

			return list;
		}

		private static string GetCitationValueList(List<Citation> citations)
		{
			string list = "";
			foreach (Citation c in citations) {
				if (list.Length > 0)
					list += ", ";
				
				// Values are escaped for the AppleScript literal but not trimmed, unlike the
				// reference texts in the other scripts.
				list += "\"" + c.Value.Replace ("\\", "\\\\").Replace ("\"", "\\\"") + "\"";
			}

			return list;
		}

		private static string GetCitationSubsequentList(List<Citation> citations)
		{
			string list = "";
			foreach (Citation c in citations) {
				if (list.Length > 0)
					list += ", ";
				
				list += "\"" + c.SubsequentValue.Replace ("\\", "\\\\").Replace ("\"", "\\\"") + "\"";
			}

			return list;
		}

		/// <summary>
		/// Returns true as soon as any citation has a SubsequentValue that is not blank. The one
		/// flag then applies to every citation in the script, not to each citation separately:
		/// subsequent values "" and "A" give true.
		/// </summary>
		private static bool HasSubsequents(List<Citation> citations)
		{
			bool hasSubsequents = false;
			foreach (Citation c in citations) {
				if (c.SubsequentValue.Trim().Length > 0)
					hasSubsequents = true;
			}

			return hasSubsequents;
		}

		/// <summary>
		/// Counts characters after removing &lt;i&gt; and &lt;/i&gt;, so "&lt;i&gt;Smith&lt;/i&gt;,
		/// 2001" becomes "Smith, 2001" and gives 11. The script sets the bookmark end to start plus
		/// this number instead of measuring the pasted text, so it equals the pasted length only
		/// when &lt;i&gt; and &lt;/i&gt; are the only tags.
		/// </summary>
		private static string GetCitationLength( string citation)
		{
			citation = citation.Replace ("<i>", "");
			citation = citation.Replace ("</i>", "");

			return citation.Length.ToString ();
		}

		/// <summary>
		/// Each length is written as a quoted string, such as "11", at the same index as its
		/// citation.
		/// </summary>
		private static string GetCitationLengthList(List<Citation> citations)
		{
			string list = "";

			foreach (Citation c in citations) {
				if (list.Length > 0)
					list += ", ";

				list += "\"" + GetCitationLength (c.Value) + "\"";
			}

			return list;
		}

		/// <summary>
		/// Lengths of the subsequent forms; when the flag is set, the script uses them for every
		/// citation except the earliest, which gets its full-value length.
		/// </summary>
		private static string GetCitationSubsequentLengthList(List<Citation> citations)
		{
			string list = "";

			foreach (Citation c in citations) {
				if (list.Length > 0)
					list += ", ";

				list += "\"" + GetCitationLength (c.SubsequentValue) + "\"";
			}

			return list;
		}
	}
}
