/*
 * Builds and runs an AppleScript that opens the paper in Word and rebuilds reference bookmarks
 * whose range no longer lines up with their reference text. Execute fills the template's
 * placeholders with the Word application path, the paper path and two parallel AppleScript lists
 * built from the paper's visible references: one of IDs and one of plain texts. The two lists must
 * have the same length and order, because the script pairs item N of one with item N of the other.
 * When a bmRef_ bookmark spans several paragraphs, the script recreates it over the paragraph
 * whose text, with line breaks removed, equals the reference. When the bookmark covers a single
 * paragraph whose text differs, the script recreates it over that whole paragraph.
 */
using CALDATRO.Model;
using MonoDevelop.MacInterop;

namespace CALDATRO.Mac.AppleScripts
{
	public class CleanReferenceBookmarks : BaseAppleScript
	{
		//language=applescript
		private const string source =
		@"tell application ""@WordAppPath""
	
	activate 
	open ""@PaperPath""	
	set referenceIDs to {@ReferenceIDList}
	set referenceList to {@ReferenceList}

	set myBookmarks to bookmarks of active document
	
	repeat with thisBookmark in myBookmarks
		
		if (name of thisBookmark contains ""bmRef_"") then
			--make sure each reference has only only paragraph
			set paragraphCount to count of paragraphs in text object of thisBookmark
			
			if paragraphCount is greater than 1 then
				--we found one with more than one paragraph, lets find the text that is supposed to be in that paragraph
				
				repeat with counter from 1 to count of referenceIDs
					set thisRefID to item counter of referenceIDs
					set thisRef to item counter of referenceList
					
					if ""bmRef_"" & thisRefID is equal to name of thisBookmark as string then
						
						repeat with counter from 1 to paragraphCount
							set thisParagraph to paragraph counter in text object of thisBookmark
							set thisParagraphText to content of text object of thisParagraph
							
							--replace any line feeds at the end of the paragraph to compare
							set AppleScript's text item delimiters to {return & linefeed, return, linefeed, character id 8233, character id 8232}
							set newText to text items of thisParagraphText
							set AppleScript's text item delimiters to {""""}
							set newText to newText as text
							set thisParagraphText to newText
							
							if thisParagraphText is equal to thisRef then
								
								--recreate the bookmark for this paragraph
								set bmRange to text object of thisParagraph
								set bmStart to bmRange's start of content
								set bmEnd to end of content of the text object of bmRange
								set bm to make new bookmark at active document with properties {name:""bmRef_"" & thisRefID, start of bookmark:bmStart, end of bookmark:bmEnd}
							end if
						end repeat
						
					end if
				end repeat
			else
				--its one paragraph, see if we added any additional text to the end or beginning
				repeat with counter from 1 to count of referenceIDs
					set thisRefID to item counter of referenceIDs
					set thisRef to item counter of referenceList
					
					if ""bmRef_"" & thisRefID is equal to name of thisBookmark as string then
						
						--if this is a reference bookmark, make sure this entire paragraph is in the bookmark
						repeat with counter from 1 to paragraphCount
							set thisParagraph to paragraph counter in text object of thisBookmark
							set thisParagraphText to content of text object of thisParagraph
							
							--replace any line feeds at the end of the paragraph to compare
							set AppleScript's text item delimiters to {return & linefeed, return, linefeed, character id 8233, character id 8232}
							set newText to text items of thisParagraphText
							set AppleScript's text item delimiters to {""""}
							set newText to newText as text
							set thisParagraphText to newText
							
							if thisParagraphText is not equal to thisRef then
								--recreate the bookmark for this paragraph, using the entire parapragh
								set newLength to length of thisParagraphText
								set bmRange to text object of thisParagraph
								set bmStart to start of content of the text object of thisParagraph
								set bmEnd to bmStart + newLength
								set bm to make new bookmark at active document with properties {name:""bmRef_"" & thisRefID, start of bookmark:bmStart, end of bookmark:bmEnd}
							end if
							
						end repeat
						
					end if
				end repeat
			end if
	
		end if
		
	end repeat
	
end tell";

		/// <summary>
		/// Returns nothing, and the value RunScript returns is ignored here.
		/// </summary>
		public static void Execute(Paper myPaper)
		{
			// The stream comes from the paper's file path before the script runs, and is handed to
			// RunScript together with the file name.
			var docStream = GetDocumentStream (myPaper.FullFilePath);

			string source = CleanReferenceBookmarks.source;
			// The Word application path depends on which Word versions the application context has
			// detected.
			source = source.Replace ("@WordAppPath", GetWordAppPath (PlatformExtensions.App.Context.WordVersions));
			// Escaping stops a quote or backslash in the path from ending or changing the quoted
			// AppleScript literal it is placed into.
			source = source.Replace ("@PaperPath", EscapeAppleScriptString (myPaper.FullFilePath));
			// Both lists come from the same VisibleReferences in the same order, because the
			// script matches an ID with the text at the same index.
			source = source.Replace ("@ReferenceList", GetReferenceList(myPaper.VisibleReferences));
			source = source.Replace ("@ReferenceIDList", GetReferenceIDList(myPaper.VisibleReferences));
			
			// The declaring type's name, CleanReferenceBookmarks, is passed as the script's name.
			RunScript(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType.Name, source, docStream, myPaper.FileName);
		}

		/// <summary>
		/// Backslashes are doubled before quotes are escaped; in the other order, the backslash
		/// added before each quote would be doubled again. Example: a"b\c becomes a\"b\\c. Null
		/// comes back as null.
		/// </summary>
		private static string EscapeAppleScriptString(string value)
		{
			if (value == null)
				return null;

			return value.Replace ("\\", "\\\\").Replace ("\"", "\\\"");
		}

		/// <summary>
		/// Produces the inside of an AppleScript list, without braces: quoted reference texts
		/// separated by ", ". An empty reference list yields an empty string, so the script sees
		/// {}. Example: texts A and B give "A", "B".
		/// </summary>
		private static string GetReferenceList(System.Collections.Generic.List<Reference> visibleReferences)
		{
			string list = "";
			foreach (Reference r in visibleReferences) {
				if (list.Length > 0)
					list += ", ";

				// The text is escaped first and then trimmed, so leading or trailing whitespace in
				// the stored value does not take part in the comparison with paragraph text.
				list += "\"" + r.ValueWithoutFormatting.Replace ("\\", "\\\\").Replace ("\"", "\\\"").Trim() + "\"";
			}

			return list;
		}

		/// <summary>
		/// Every hyphen is removed from the ID so that "bmRef_" plus the ID equals the bookmark
		/// name the script looks for. For example, ID 12-ab becomes 12ab and matches bookmark
		/// bmRef_12ab.
		/// </summary>
		private static string GetReferenceIDList(System.Collections.Generic.List<Reference> visibleReferences)
		{
			string list = "";
			foreach (Reference r in visibleReferences) {
				if (list.Length > 0)
					list += ", ";

				list += "\"" + r.ReferenceUniqueID.Replace ("-", "") + "\"";
			}

			return list;
		}
	}
}
