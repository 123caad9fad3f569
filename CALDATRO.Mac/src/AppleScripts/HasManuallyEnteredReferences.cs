/*
 * Decides whether the paper's references section in Word contains text the program did not place
 * there, and saves the document when it does. If a bookmark whose name contains bmReferences
 * exists, the script takes each paragraph of the bookmark bmReferences, strips its line-break
 * characters and compares it with the content of every bookmark whose name contains bmRef_. A
 * paragraph matching none of them is accepted only when a formatted find for the annotation style,
 * selected from the current search start to the section's end, succeeds. After each successful
 * find, the search start moves to the end of the paragraph being checked. One failed find sets
 * hasManualData, and every later paragraph then skips the annotation check.
 */
using MonoDevelop.MacInterop;
using CALDATRO.Model;

namespace CALDATRO.Mac.AppleScripts
{
	public class HasManuallyEnteredReferences : BaseAppleScript
	{
		//language=applescript
		private const string source =
		@"tell application ""@WordAppPath""
	
	activate 
	open ""@FullFilePath""	
	
	--see if our reference section already exists
	set myList to bookmarks of active document
	set doRefsExist to false

	repeat with bmItem in myList
		if name of bmItem contains ""bmReferences"" then set doRefsExist to true
	end repeat
	
	--if we have a reference section, make sure that we don't have any manual data entered
	set hasManualData to false
	
	if doRefsExist then
		
set refBookmark to bookmark ""bmReferences"" of active document
set refText to text object of refBookmark
set refStart to refText's start of content
		set refEnd to refText's end of content
		set searchStart to refText's start of content
		set searchEnd to refText's end of content
		set searchRange to create range active document start(searchStart) end(searchEnd)
		
		--loop through existing references and throw fake ones into fake reference section
		set refSectionText to content of text object of refBookmark
		set refBookmarks to bookmarks of active document
		set paragraphCount to count of paragraphs in text object of refBookmark
		
		--look at every paragraph in the reference bookmark
		repeat with counter from 1 to paragraphCount
			set thisParagraph to paragraph counter in text object of refBookmark
			set thisParaTextObject to text object of thisParagraph
			set thisParagraphText to content of text object of thisParagraph
			
			--replace any line feeds at the end of the paragraph to compare
			set AppleScript's text item delimiters to {return & linefeed, return, linefeed, character id 8233, character id 8232}
			set newText to text items of thisParagraphText
			set AppleScript's text item delimiters to {""""}
			set newText to newText as text
			set thisParagraphText to newText

			set isRealRef to false
			--now look to see if this reference is in a reference bookmark
			repeat with thisBookmark in refBookmarks
				
				if (name of thisBookmark contains ""bmRef_"") then
					set refText to content of text object of thisBookmark


					if (thisParagraphText is equal to refText) then
						set isRealRef to true
					end if
				end if
			end repeat

			--if it is not a real ref, see if it's an annotation
			if isRealRef is false and hasManualData is false then
				repeat with annCounter from 1 to paragraphCount
					set thisAnnParagraph to paragraph annCounter in text object of refBookmark
					set thisAnnParagraphText to content of text object of thisAnnParagraph

					--replace any line feeds at the end of the paragraph to compare
					set AppleScript's text item delimiters to {return & linefeed, return, linefeed, character id 8233, character id 8232}
					set newAnnText to text items of thisAnnParagraphText
					set AppleScript's text item delimiters to {""""}
					set newAnnText to newAnnText as text
					set thisAnnParagraphText to newAnnText

					select searchRange

					set selFind to find object of selection
					clear formatting selFind
					set style of selFind to ""@PaperFormat Annotation""
					execute find selFind find text """" wrap find find stop with find format and match forward
					if found of selFind is false then
						set hasManualData to true
						exit repeat
					else
						set searchStart to thisParaTextObject's end of content
						set searchRange to create range active document start (searchStart)end(searchEnd)
						
						if (thisParagraphText is equal to thisAnnParagraphText) then
							exit repeat
						end if
					end if
				end repeat
			end if
		end repeat
	end if


	if hasManualData then
		save active document
	end if


	return hasManualData
	
end tell";

		/// <summary>
		/// Returns true when manual data was found; in that case the script has already saved the
		/// document.
		/// </summary>
		public static bool Execute (Paper myPaper)
		{
			var docStream = GetDocumentStream(myPaper.FullFilePath);

			//set any replacements
			var source = HasManuallyEnteredReferences.source;
			source = source.Replace ("@WordAppPath", GetWordAppPath (PlatformExtensions.App.Context.WordVersions));
			source = source.Replace ("@FullFilePath", EscapeAppleScriptString (GetFilePathForWordVersion (PlatformExtensions.App.Context.WordVersions, myPaper.FullFilePath)));
			// @PaperFormat becomes the template's default style name, so the style searched for is
			// that name followed by " Annotation": a style X makes the script search for X
			// Annotation. It is escaped because it sits inside a quoted literal.
			source = source.Replace ("@PaperFormat", EscapeAppleScriptString (myPaper.PaperTemplate.DefaultStyleName));

			// The script selects ranges in the document while it searches, so the selection in
			// Word changes.
			var result = RunScript(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType.Name, source, docStream, myPaper.FileName);

			// Braces and double quotes are removed so Convert.ToBoolean sees a bare true or false;
			// any other text makes it throw FormatException.
			var formattedResult = result.Replace ("{", "").Replace("}", "").Replace("\"","");

			return System.Convert.ToBoolean(formattedResult);
		}

		private static string EscapeAppleScriptString(string value)
		{
			if (value == null)
				return null;

			return value.Replace ("\\", "\\\\").Replace ("\"", "\\\"");
		}
	}
}
