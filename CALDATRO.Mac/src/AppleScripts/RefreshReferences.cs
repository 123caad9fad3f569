/*
 * Rebuilds the reference section at the end of a Word paper from the paper's visible references.
 * Execute builds four parallel AppleScript lists from the references: formatted text, sort keys,
 * IDs without hyphens, and unformatted lengths. It substitutes these and the template settings
 * into the script and runs it, running once more if the script reports a paste error. The script
 * opens the file and notes the cursor position. It creates a header when no bmReferences bookmark
 * exists, or deletes the old section's text when one does. It then pastes each reference under its
 * own bmRef_ bookmark, re-creates bmReferences, trims trailing empty paragraphs, restores the
 * cursor and saves.
 */
using System;
using Models = CALDATRO.Model;
using System.Collections.Generic;

namespace CALDATRO.Mac.AppleScripts
{
    public class RefreshReferences : BaseAppleScript
    {
        private const string source = @"tell application ""@WordAppPath""
	
	activate 
	open ""@PaperPath""	
	
	--get currently selected position
	set myDoc to active document
	set myRange to create range myDoc start 0 end (start of content of text object of selection)
	set charNum to (count characters in myRange)
	
	set myList to bookmarks of active document
	set refCount to 0
	set doRefsExist to false
	
	set pageBreakBeforeReferences to @PageBreakBeforeReferences
	set referenceList to {@ReferenceList}
	set referenceSortList to {@ReferenceSortList}
	set referenceIDs to {@ReferenceIDList}
	set referenceLengths to {@ReferenceLengthList}
	set realReferenceCount to @ReferenceCount
	
	set refHeaderParagraphNum to 0
	
	--see if our reference section already exists
	repeat with bmItem in myList
		if name of bmItem contains ""bmReferences"" then
			set doRefsExist to true
			
			--set header paragraph counter
			set myRange to create range myDoc start 0 end(start of content of text object of bmItem)
			set refHeaderParagraphNum to(count paragraphs in myRange)
		end if
	end repeat
	
	--see if the last section is empty, so we don't add any news ones
	set sectionCounter to(count sections in myDoc)
	set sectionText to content of text object of section sectionCounter of myDoc as string
	
	if content of text object of section sectionCounter of myDoc is equal to missing value then
		set sectionContent to """"
	else
		set sectionContent to content of text object of section sectionCounter of myDoc as string
	end if
	
	--replace any line feeds at the end of the paragraph to compare
	set AppleScript's text item delimiters to {return & linefeed, return, linefeed}
	set newText to text items of sectionContent
	set AppleScript's text item delimiters to {""""}
	set newText to newText as text
	set sectionContent to newText
	
	if sectionContent is equal to """" then
		set hasEmptySection to true
	else
		set hasEmptySection to false
	end if
	
	
	--create our header if we don't have one
	if doRefsExist is false then
		
		--if we have no references, and there are none to add, bail
		if (count of referenceList) is 0 then
			return
		end if
		
		--no existing reference section, so just set it up
		set myRange to text object of last paragraph of active document
		set myRange to collapse range myRange direction collapse end
		
		--see if we need a page break before the reference section
		if hasEmptySection is equal to false then
			if pageBreakBeforeReferences then
				insert paragraph at myRange
				set myRange to move range myRange by a paragraph item count 1
				insert break at myRange break type section break next page
			else
				insert paragraph at myRange
			end if
		end if
		
		set myRange to text object of last paragraph of active document
		set myRange to collapse range myRange direction collapse end
		set myRange to text object of last paragraph of active document
		set content of myRange to ""@ReferenceSectionHeader""
		set style of myRange to ""@ReferenceHeaderStyleName""
		
		set myRange to text object of last paragraph of active document
		set myRange to collapse range myRange direction collapse end
		insert paragraph at myRange
		set myRange to text object of last paragraph of active document

		set startOfRefBookmark to myRange's start of content
	end if
	
	--create a dummy fake reference section
	if doRefsExist then
		
		--clean our existing reference bookmarks
		set allBookmarks to bookmarks of active document

		set refBookmark to bookmark ""bmReferences"" of active document
		set refBookmarks to bookmarks of active document
		
		--loop through existing references and throw fake ones into fake reference section
		set refSectionText to content of text object of refBookmark
		set paragraphCount to count of paragraphs in text object of refBookmark
		
		--now that we have our fakes saved off, blow away the old reference section
		set myRange to text object of refBookmark
		set startOfRefBookmark to myRange's start of content

		--delete the range
		delete myRange

	end if

	set realReferenceCounter to 1
	set refBookmarks to bookmarks of active document

	set myRange to create range active document start startOfRefBookmark end startOfRefBookmark +1
	set myRange to collapse range myRange direction collapse start

	repeat with counter from 1 to(realReferenceCount)

		if realReferenceCounter is less than or equal to realReferenceCount then
			set nextRealReference to item realReferenceCounter of referenceList
			set nextRealReferenceSort to item realReferenceCounter of referenceSortList
			set nextRealReferenceID to item realReferenceCounter of referenceIDs
			set nextRealReferenceLength to item realReferenceCounter of referenceLengths
		else
			set nextRealReferenceSort to ""ZZZZZ""
		end if

		--add the next real reference
		--yeah, this is weird...to preserve formatting, we have to put the reference in the clipboard then paste it
		set bmStart to myRange's start of content
		do shell script ""echo "" & quoted form of nextRealReference & "" | textutil -stdin -stdout -format html -convert rtf | pbcopy""

		set style of myRange to ""APA Reference""

		try
			paste special myRange data type paste rtf
		on error errMsg
			try
				paste special myRange data type paste rtf
			on error anotherErrMsg
				return ""PasteError: TryAgain""
			end try
		end try

		set name of font object of text object of paragraph 1 of myRange to ""Times New Roman""
		set color index of font object of text object of paragraph 1 of myRange to auto

		set myRange to move range myRange by a character item count nextRealReferenceLength
		set myRange to collapse range myRange direction collapse end
		insert paragraph at myRange

		--create our bookmark for this reference
		set bmRange to text object of myRange
		set bmEnd to end of content of the text object of myRange
		set bm to make new bookmark at active document with properties { name: ""bmRef_"" & nextRealReferenceID, start of bookmark: bmStart, end of bookmark: bmEnd}
		set myRange to text object of bm

		set myRange to move range myRange by a paragraph item count 1

		set realReferenceCounter to realReferenceCounter +1
	end repeat

	--readd the reference section bookmark
	set myRange to collapse range myRange direction collapse end
	set bmStart to startOfRefBookmark
	set bmEnd to (myRange's end of content) - 1
	make new bookmark at active document with properties { name: ""bmReferences"", start of bookmark: bmStart, end of bookmark: bmEnd}

	--if our fake reference bookmark is still there, remove it
	set myBookmarks to bookmarks of active document

	--if there are no references, remove the section altogether
	if (count of referenceList) is 0 then
		set myBookmarks to bookmarks of active document


		repeat with bmItem in myBookmarks
			if name of bmItem is ""bmReferences"" then

				if content of text object of bmItem is equal to missing value then
					delete text object of bmItem
					delete bmItem
					set refHeaderStartPoint to start of content of the text object of paragraph refHeaderParagraphNum of active document
					set refHeaderEndPoint to end of content of the text object of paragraph refHeaderParagraphNum of active document

					set refHeaderRange to create range myDoc start refHeaderStartPoint end refHeaderEndPoint
					delete refHeaderRange


					if pageBreakBeforeReferences then
						set refSectionBreakStartPoint to start of content of the text object of paragraph(refHeaderParagraphNum - 1) of active document
					   set refSectionBreakEndPoint to end of content of the text object of paragraph(refHeaderParagraphNum - 1) of active document
					  set refSectionBreakRange to create range myDoc start refSectionBreakStartPoint end refSectionBreakEndPoint

					  delete refSectionBreakRange
				  end if
			  end if
		  end if
	  end repeat
	end if

    --to make sure we haven't orphaned any empty paragraphs at the end of the doc, lets remove them
	set myRange to create range myDoc start 0 end(end of content of text object of myDoc)
	set paragraphCounter to(count paragraphs in myRange)

	repeat

		if content of text object of paragraph paragraphCounter of myDoc is equal to missing value then
			set paraContent to """"
		else
			set paraContent to content of text object of paragraph paragraphCounter of myDoc as string
		end if

		--replace any line feeds at the end of the paragraph to compare
		set AppleScript's text item delimiters to {return & linefeed, return, linefeed, character id 8233, character id 8232}
		set newText to text items of paraContent
		set AppleScript's text item delimiters to {""""}
		set newText to newText as text
		set paraContent to newText

		if paraContent is equal to """" then
			set paraStartPoint to start of content of the text object of paragraph paragraphCounter of myDoc
			set paraEndPoint to end of content of the text object of paragraph paragraphCounter of myDoc
			set paraRange to create range myDoc start paraStartPoint end paraEndPoint


			try
				delete paraRange
			on error errMsg number errorNumber
				--if this bombs trying to delete, because Word is weird...let it be
			end try


			set paragraphCounter to paragraphCounter -1
		else
			exit repeat
		end if
	end repeat

	--move back to where we started
	select character charNum of active document
	collapse range text object of selection direction collapse end

	save active document
	
end tell";

        public static void Execute(Models.Paper myPaper)
        {

			// The same stream object and file name are passed to the first run and to the retry.
			var fileStream = GetDocumentStream(myPaper.FullFilePath);

            var source = RefreshReferences.source.ToString();


            // The token becomes the literal true or false. When it is true and the last section
            // has text, the script puts a next-page section break before a newly created header.
            if (myPaper.PaperTemplate.IncludePageBreakBeforeReferenceSection)
            {
                source = source.Replace("@PageBreakBeforeReferences", "true");
            }
            else
            {
                source = source.Replace("@PageBreakBeforeReferences", "false");
            }

            source = source.Replace("@WordAppPath", GetWordAppPath(PlatformExtensions.App.Context.WordVersions));
			// The path is adapted to the Word version, then escaped because it sits inside the
			// open command's quoted string.
			source = source.Replace("@PaperPath", EscapeScriptText(GetFilePathForWordVersion(PlatformExtensions.App.Context.WordVersions, myPaper.FullFilePath)));
            source = source.Replace("@ReferenceList", GetReferenceList(myPaper.VisibleReferences));
            source = source.Replace("@ReferenceSortList", GetReferenceSortList(myPaper.VisibleReferences));
            source = source.Replace("@ReferenceLengthList", GetReferenceLengthList(myPaper.VisibleReferences));
            source = source.Replace("@ReferenceIDList", GetReferenceIDList(myPaper.VisibleReferences));
            // The script loops this many times, reading item n of every list. All four lists
            // therefore come from the same VisibleReferences in the same order.
            source = source.Replace("@ReferenceCount", myPaper.VisibleReferences.Count.ToString());
            // The header text and style name are escaped because the script places them inside
            // quoted strings.
            source = source.Replace("@ReferenceSectionHeader", EscapeScriptText(myPaper.PaperTemplate.ReferenceSectionHeader));
            source = source.Replace("@ReferenceHeaderStyleName", EscapeScriptText(myPaper.PaperTemplate.ReferenceSectionHeaderStyleName));

			var result = RunScript(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType.Name, source, fileStream, myPaper.FileName);

            //if this failed, try it one more time
            if (result != null && result.Contains("PasteError: TryAgain")) {
                // Retries once, with the same script text and stream, only when the first result
                // contains the marker the script returns after two failed pastes. A null result
                // skips the retry.
                RunScript(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType.Name, source, fileStream, myPaper.FileName);
            }

        }

        /// <summary>
        /// Joins each reference's escaped Value as a quoted AppleScript string, separated by a
        /// comma and a space. For example, values A and B"c give "A", "B\"c". The script pipes each
        /// item through textutil from HTML to RTF and pastes it from the clipboard, so markup in
        /// Value sets the pasted formatting. An empty list gives an empty string, which the script
        /// sees as {} with count 0.
        /// </summary>
        private static string GetReferenceList(List<Models.Reference> visibleReferences)
        {
            var referenceList = "";

            foreach(var reference in visibleReferences)
            {
                if (referenceList.Length > 0)
                {
                    referenceList += ", ";
                }

                referenceList += $"\"{EscapeScriptText(reference.Value)}\"";
            }

            return referenceList;
        }

        /// <summary>
        /// Each entry is the length of the trimmed unformatted text, written as a quoted item; e.g.
        /// "  Smith, J. " gives "9". After pasting, the script moves its range forward by this many
        /// characters to reach the end of the pasted reference.
        /// </summary>
        private static string GetReferenceLengthList(List<Models.Reference> visibleReferences) {

            var referenceLengthList = "";

            foreach(var reference in visibleReferences) {

                if(referenceLengthList.Length > 0) {
                    referenceLengthList += ", ";
                }

                referenceLengthList += "\"" + reference.ValueWithoutFormatting.Trim().Length.ToString() + "\"";

            }

            return referenceLengthList;
        }

        /// <summary>
        /// The escaped sort keys, in the same order as the other lists, so item n lines up with
        /// reference n.
        /// </summary>
        private static string GetReferenceSortList(List<Models.Reference> visibleReferences)
        {
            var referenceSortList = "";

            foreach (var reference in visibleReferences)
            {
                if (referenceSortList.Length > 0)
                {
                    referenceSortList += ", ";
                }

                referenceSortList += $"\"{EscapeScriptText(reference.OrderByValue)}\"";
            }

            return referenceSortList;
        }

        /// <summary>
        /// Hyphens are removed exactly as in AnnotationAdd, so bookmark names built here as bmRef_
        /// plus this ID match the names AnnotationAdd looks up.
        /// </summary>
        private static string GetReferenceIDList(List<Models.Reference> visibleReferences)
        {
            var refIDList = "";

            foreach (var reference in visibleReferences)
            {
                if (refIDList.Length > 0)
                {
                    refIDList += ", ";
                }

                refIDList += "\"" + reference.ReferenceUniqueID.Replace("-", "") + "\"";
            }

            return refIDList;
        }

        /// <summary>
        /// Null becomes an empty string. Backslashes are doubled before quotes are escaped, so the
        /// input a"b\ becomes a\"b\\ and not a\\"b\\.
        /// </summary>
        private static string EscapeScriptText(string value)
        {
            if (value == null)
            {
                return "";
            }

            return value.Replace("\\", "\\\\").Replace("\"", "\\\"");
        }

    }
}
