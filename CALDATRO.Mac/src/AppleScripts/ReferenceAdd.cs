/*
 * Inserts newly added references into a Word document's reference section by filling in an
 * AppleScript template and running it in Word. Execute turns the paper's settings and its
 * reference collections into AppleScript literals: booleans and counts are inserted bare, and each
 * list becomes comma-separated quoted items that the template wraps in braces. Text, ID, length
 * and sort lists built from the same set of references keep the same order, so the script can read
 * item n of each together. The "existing" lists are built by one shared filter that drops any
 * visible reference also being added. The script reports a double paste failure through its return
 * value, and Execute then runs it one more time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CALDATRO.Model;
using static CALDATRO.Mac.PlatformExtensions;

namespace CALDATRO.Mac.AppleScripts
{
    /// <summary>
    /// Holds the AppleScript template and the static helpers that produce its placeholder values;
    /// no state is kept between calls.
    /// </summary>
    public class ReferenceAdd : BaseAppleScript
    {
        /// <summary>
        /// Execute replaces every @ placeholder before the script runs. For each added reference,
        /// the script walks the existing sort keys. If one sorts after the new key, it opens a
        /// paragraph just before that reference's bmRef_ bookmark; if the new key sorts after all
        /// of them, it uses the section end; otherwise it uses the current point. The HTML text
        /// goes through textutil to RTF on the clipboard and is pasted so its formatting survives.
        /// Afterwards the bmReferences bookmark is widened but never shrunk, trailing empty
        /// paragraphs are deleted, and the caret is returned to its starting character offset.
        /// </summary>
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
	set referenceAddIDList to {@ReferenceAddIDList}
	set addedReferenceList to {@ReferenceAddList}
	set referenceList to {@ReferenceList}
	set existingReferenceList to {@ExistingReferenceList}
	set referenceSortList to {@ReferenceSortList}
	set referenceIDs to {@ReferenceIDList}
	set existingReferenceIDs to {@ExistingReferenceIDList}
	set addedReferenceIDs to {@AddedReferenceIDList}
	set referenceLengths to {@ReferenceLengthList}
	set addedReferenceLengths to {@AddReferenceLengthList}
	set addedReferenceSortList to {@AddReferenceSortList}
	set existingReferenceLengths to {@ExistingReferenceLengthList}
	set realReferenceCount to @ReferenceCount
	set addedReferenceCount to @ReferenceAddCount
	set existingReferenceCount to @ExistingReferenceCount
	set emptySectionOnly to @EmptySectionOnly
	
	set refHeaderParagraphNum to 0
	set hasAnnBM to false
	set annBMStart to 0
	set annBMEnd to 0
	
	--see if our reference section already exists
	repeat with bmItem in myList
		if name of bmItem contains ""bmReferences"" then
			set doRefsExist to true
			
			--set header paragraph counter
			set myRange to create range myDoc start 0 end (start of content of text object of bmItem)
			set refHeaderParagraphNum to (count paragraphs in myRange)
		end if
		
		--hold on to original size of any annotation bookmark
		if name of bmItem contains ""bmAnn_@AnnotationReferenceID"" then
			set annBookmark to bookmark ""bmAnn_@AnnotationReferenceID"" of active document
			set annRange to text object of annBookmark
			set hasAnnBM to true
			
			set annBMStart to annRange's start of content
			set annBMEnd to annRange's end of content
			
	   end if
	end repeat
	
	--see if the last section is empty, so we don't add any news ones
	set sectionCounter to (count sections in myDoc)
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
	
	--place empty reference section if that is all that is needed
	if emptySectionOnly is true then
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
		set endOfRefBookmark to myRange's end of content 
		
		make new bookmark at active document with properties { name:""bmReferences"", start of bookmark:startOfRefBookmark, end of bookmark:endOfRefBookmark}
	
		select text object of paragraph 1 of active document
		save active document
		return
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
		set endOfRefBookmark to myRange's end of content
	end if
	
	--create a dummy fake reference section
	if doRefsExist then
		set refBookmark to bookmark ""bmReferences"" of active document
		set refBookmarks to bookmarks of active document


		set myRange to text object of refBookmark
		set startOfRefBookmark to myRange's start of content
		set endOfRefBookmark to myRange's end of content
	end if
	
	set existingReferenceCounter to 1
	set addedReferenceCounter to 1
	
	set refBookmarks to bookmarks of active document

	set myRange to create range active document start startOfRefBookmark end startOfRefBookmark + 1
	set myRange to collapse range myRange direction collapse start

	set isNotLast to true
	set isAdd to false
	
	repeat with counter from 1 to(addedReferenceCount)
		set sortReferenceID to 0
		set isLastExisting to false
		if addedReferenceCounter is less than or equal to addedReferenceCount then
			set nextAddReference to item addedReferenceCounter of addedReferenceList
			set nextAddReferenceID to item addedReferenceCounter of addedReferenceIDs
			set nextAddReferenceLength to item addedReferenceCounter of addedReferenceLengths
			set nextAddReferenceSort to item addedReferenceCounter of addedReferenceSortList
		end if
		
		if existingReferenceCount is greater than 0 then
			repeat with counter from 1 to(existingReferenceCount)
				if existingReferenceCounter is less than or equal to existingReferenceCount then
					set nextExistingReference to item existingReferenceCounter of existingReferenceList
					set nextExistingReferenceID to item existingReferenceCounter of existingReferenceIDs
					set nextExistingReferenceLength to item existingReferenceCounter of existingReferenceLengths
					
					if nextAddReferenceSort comes before nextExistingReference then

						set sortReferenceID to nextExistingReferenceID

						exit repeat
					end if
				end if
				
				if existingReferenceCounter is equal to existingReferenceCount then
					set isLastExisting to true
				end if
				set existingReferenceCounter to existingReferenceCounter + 1
			end repeat
		end if

		set existingReferenceCounter to 1
		
		if sortReferenceID is not equal to 0 then
			set testString to ""bmRef_"" & nextExistingReferenceID as string
			
			if exists(bookmark testString of active document) then
			   set newRange to text object of bookmark testString of active document

			   set newStart to newRange's start of content
				set newEnd to newRange's end of content
				
				set myRange to create range active document start newStart end newEnd

				set myRange to collapse range myRange direction collapse start
				set myRange to move range myRange by a character item count -1
				insert paragraph at myRange
				set myRange to move range myRange by a character item count 1
			end if
		else
			if isLastExisting then
				set newRange to text object of bookmark ""bmReferences"" of active document
				
				set newStart to newRange's start of content
				set newEnd to newRange's end of content
				
				set myRange to create range active document start newStart end newEnd

				set myRange to collapse range myRange direction collapse end
				insert paragraph at myRange
				set myRange to move range myRange by a character item count 1
			else
				insert paragraph at myRange
			end if
		end if
		
		--yeah, this is weird...to preserve formatting, we have to put the reference in the clipboard thenpaste it
		set bmStart to myRange's start of content

		do shell script ""echo "" & quoted form of nextAddReference & "" | textutil -stdin -stdout -format html -convert rtf | pbcopy""


		set style of myRange to ""@PaperFormat Reference""
		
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


		set myRange to move range myRange by a character item count nextAddReferenceLength
		set myRange to collapse range myRange direction collapse end
		--insert paragraph at myRange
		
		--create our bookmark for this reference
		set bmRange to text object of myRange
		set bmEnd to end of content of the text object of myRange
		set bm to make new bookmark at active document with properties { name:""bmRef_"" & nextAddReferenceID, start of bookmark:bmStart, end of bookmark:bmEnd }
set myRange to text object of bm

set myRange to move range myRange by a paragraph item count 1
		
		set addedReferenceCounter to addedReferenceCounter + 1

	end repeat
	
	--if there's only the added bookmarks then make sure any annotations aren't cut off
	if doRefsExist then
		if existingReferenceCount is less than 1 then
			set refBookmark to bookmark ""bmReferences"" of active document
			set refRange to text object of refBookmark
			set startOfRefBookmark to refRange's start of content
			set endOfRefBookmark to refRange's end of content
   		end if
	end if

	--make sure the reference section bookmark covers all the added refs
	set myRange to collapse range myRange direction collapse end
	set bmStart to startOfRefBookmark
	set bmEnd to endOfRefBookmark
	if realReferenceCount is greater than 0 then
		set lastReferenceID to item realReferenceCount of referenceIDs
	else
		set lastReferenceID to """"
	end if
	set testString to ""bmRef_"" & lastReferenceID as string

	--if there is an annotation for the ref, make sure it stays the same size and doesn't include the pasted in ref
	if hasAnnBM then
		set annBookmark to bookmark ""bmAnn_@AnnotationReferenceID"" of active document
		set annRange to text object of annBookmark
		set newAnnBMStart to annRange's start of content
		set newAnnBMEnd to annRange's end of content
		
		if annBMEnd is less than newAnnBMEnd then
			if (annBMEnd - annBMStart) is less than (newAnnBMEnd - newAnnBMStart) then
				make new bookmark at active document with properties { name:""bmAnn_@AnnotationReferenceID"", start of bookmark:annBMStart, end of bookmark:annBMEnd }
			end if
		end if
	end if
	
	if exists(bookmark testString of active document) then
	   set newRange to text object of bookmark testString of active document
		if newRange's end of content is greater than bmEnd then
	   		set bmEnd to newRange's end of content
		end if
	else
		set bmEnd to(myRange's end of content) - 1
	end if

	--verify the reference section didn't shrink
	if exists(bookmark ""bmReferences"" of active document) then
		set refCompBookmark to bookmark ""bmReferences"" of active document
		set compBMRange to text object of refCompBookmark
		set compStart to compBMRange's start of content
		set compEnd to compBMRange's end of content
	
		if bmEnd is less than compEnd
			set bmEnd to compEnd
		end if
	end if
	
	make new bookmark at active document with properties { name:""bmReferences"", start of bookmark:bmStart, end of bookmark:bmEnd}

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
					
					
					--select refSectionBreakRange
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



			set paragraphCounter to paragraphCounter - 1
		else
			exit repeat
		end if
	end repeat
	
	--move back to where we started
	select character charNum of active document
	collapse range text object of selection direction collapse end

	save active document
	
end tell";

        /// <summary>
        /// A null addReferences is treated as empty. In that case the script's insertion loop runs
        /// zero times, and only the header, bookmark and trailing-paragraph cleanup steps apply.
        /// </summary>
        public static void Execute(Paper myPaper, List<Reference> addReferences)
        {
            if (addReferences == null)
                addReferences = new List<Reference>();

            // The stream is fetched once and passed to both the first run and the retry.
            Stream appleScriptStream = GetDocumentStream(myPaper.FullFilePath);
            string appleScriptSource = source;

            // The flag goes in as a bare AppleScript boolean, not a quoted string, because the
            // script tests it directly with "if pageBreakBeforeReferences".
            if (myPaper.PaperTemplate.IncludePageBreakBeforeReferenceSection)
            {
                appleScriptSource = appleScriptSource.Replace("@PageBreakBeforeReferences", "true");
            }
            else
            {
                appleScriptSource = appleScriptSource.Replace("@PageBreakBeforeReferences", "false");
            }

            // Both path values sit inside double quotes in the script, so they are escaped. The
            // paper path is resolved for the detected Word versions rather than used as stored.
            appleScriptSource = appleScriptSource.Replace("@WordAppPath", EscapeAppleScriptString(GetWordAppPath(PlatformExtensions.App.Context.WordVersions)));
            appleScriptSource = appleScriptSource.Replace("@PaperPath", EscapeAppleScriptString(GetFilePathForWordVersion(PlatformExtensions.App.Context.WordVersions, myPaper.FullFilePath)));

            // Only for articles and patents with no visible references does the script place an
            // empty header and a bookmarked blank paragraph, and then return early. For any other
            // type with no references and no existing section, the script returns without changing
            // the document.
            if(myPaper.PaperTemplate.PaperType == Enums.PaperType.Article || myPaper.PaperTemplate.PaperType == Enums.PaperType.Patent)
            {
                if (myPaper.VisibleReferences.Count == 0)
                    appleScriptSource = appleScriptSource.Replace("@EmptySectionOnly", "true");
                else
                    appleScriptSource = appleScriptSource.Replace("@EmptySectionOnly", "false");
            }
            else {
                appleScriptSource = appleScriptSource.Replace("@EmptySectionOnly", "false");
            }

            // Each list placeholder sits inside {…} in the script, so the helpers return items
            // without braces. An empty string therefore becomes an empty AppleScript list.
            appleScriptSource = appleScriptSource.Replace("@ReferenceAddIDList", GetReferenceIDList(addReferences));
            appleScriptSource = appleScriptSource.Replace("@ReferenceAddList", GetReferenceAddList(addReferences));
            appleScriptSource = appleScriptSource.Replace("@ReferenceAddCount", addReferences.Count.ToString());
            // The script uses the full text list only to test whether it is empty. With zero
            // entries it skips building a header, and near the end it removes an empty
            // bmReferences section together with its header paragraph.
            appleScriptSource = appleScriptSource.Replace("@ReferenceList", GetReferenceList(myPaper.VisibleReferences));
            // The existing lists exclude added references, so each new sort key is compared only
            // with references that already have bmRef_ bookmarks in the document.
            appleScriptSource = appleScriptSource.Replace("@ExistingReferenceList", GetExistingReferenceList(myPaper.VisibleReferences, addReferences));
            appleScriptSource = appleScriptSource.Replace("@ReferenceSortList", GetReferenceSortList(myPaper.VisibleReferences));
            appleScriptSource = appleScriptSource.Replace("@ReferenceLengthList", GetReferenceLengthList(myPaper.VisibleReferences));
            // The script moves the range forward by each added reference's length after pasting,
            // so that the new bmRef_ bookmark ends past the pasted text. For example, a
            // 42-character plain value moves it 42 characters.
            appleScriptSource = appleScriptSource.Replace("@AddReferenceLengthList", GetReferenceLengthList(addReferences));
            appleScriptSource = appleScriptSource.Replace("@AddReferenceSortList", GetReferenceSortList(addReferences));
            appleScriptSource = appleScriptSource.Replace("@ExistingReferenceLengthList", GetExistingReferenceLengthList(myPaper.VisibleReferences, addReferences));
            // The last ID in this list, at index @ReferenceCount, names the bookmark whose end can
            // extend the bmReferences bookmark after insertion.
            appleScriptSource = appleScriptSource.Replace("@ReferenceIDList", GetReferenceIDList(myPaper.VisibleReferences));
            appleScriptSource = appleScriptSource.Replace("@AddedReferenceIDList", GetReferenceIDList(addReferences));
            appleScriptSource = appleScriptSource.Replace("@ExistingReferenceIDList", GetExistingReferenceIDList(myPaper.VisibleReferences, addReferences));
            appleScriptSource = appleScriptSource.Replace("@ReferenceCount", myPaper.VisibleReferences.Count.ToString());
            // This count is derived by subtraction rather than by the LocalReferenceID filter used
            // for the existing lists. With 5 visible and 2 added it gives 3, which matches the
            // filtered lists when both added references are among the visible ones. A value of 0
            // or less makes the script skip the existing-reference scan.
            appleScriptSource = appleScriptSource.Replace("@ExistingReferenceCount", (myPaper.VisibleReferences.Count - addReferences.Count).ToString());
            // Only the first added reference's annotation bookmark is measured before the paste
            // and reset afterwards.
            appleScriptSource = appleScriptSource.Replace("@AnnotationReferenceID", EscapeAppleScriptString(GetAnnotationReferenceID(addReferences)));
            // In the script, @PaperFormat is followed by " Reference", so a default style named
            // "Journal" gives the pasted paragraph the style "Journal Reference".
            appleScriptSource = appleScriptSource.Replace("@PaperFormat", EscapeAppleScriptString(myPaper.PaperTemplate.DefaultStyleName));
            appleScriptSource = appleScriptSource.Replace("@ReferenceSectionHeader", EscapeAppleScriptString(myPaper.PaperTemplate.ReferenceSectionHeader));
            appleScriptSource = appleScriptSource.Replace("@ReferenceHeaderStyleName", EscapeAppleScriptString(myPaper.PaperTemplate.ReferenceSectionHeaderStyleName));

            // The first argument is this class's name, read by reflection, so it resolves to
            // "ReferenceAdd".
            var result = RunScript(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name, appleScriptSource, appleScriptStream, myPaper.FileName);

            // The script returns this marker only after its paste and an immediate second paste
            // both fail. The whole script then runs once more with the same rendered source, and
            // the result of that second run is not inspected.
            if (result != null && result.Contains("PasteError: TryAgain"))
            {
                RunScript(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name, appleScriptSource, appleScriptStream, myPaper.FileName);
            }
        }

        /// <summary>
        /// Escapes backslashes before quotes, so the backslashes added for quotes are not doubled
        /// again. For example, C:\a"b becomes C:\\a\"b. Null becomes an empty string.
        /// </summary>
        private static string EscapeAppleScriptString(string value)
        {
            return (value ?? "").Replace("\\", "\\\\").Replace("\"", "\\\"");
        }

        /// <summary>
        /// Produces "v1", "v2", … from each reference's Value, with the same escaping as
        /// EscapeAppleScriptString applied inline. A null list yields an empty string.
        /// </summary>
        private static string GetReferenceList(List<Reference> visibleReferences)
        {
            var referenceList = "";

            if (visibleReferences != null)
            {
                foreach (var reference in visibleReferences)
                {
                    if (referenceList.Length > 0)
                    {
                        referenceList = referenceList + ", ";
                    }
                    referenceList = referenceList + "\"" + reference.Value.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";
                }
            }

            return referenceList;
        }

        /// <summary>
        /// The lengths come from the unformatted text after Trim, so leading and trailing
        /// whitespace is not counted. Each length is emitted as a quoted item, such as "42".
        /// </summary>
        private static string GetReferenceLengthList(List<Reference> visibleReferences)
        {
            var referenceLengthList = "";

            if (visibleReferences != null)
            {
                foreach (var reference in visibleReferences)
                {
                    if (referenceLengthList.Length > 0)
                    {
                        referenceLengthList = referenceLengthList + ", ";
                    }
                    referenceLengthList = referenceLengthList + "\"" + reference.ValueWithoutFormatting.Trim().Length.ToString() + "\"";
                }
            }

            return referenceLengthList;
        }

        /// <summary>
        /// Works like GetReferenceLengthList, but skips any visible reference whose
        /// LocalReferenceID matches an added one. It scans addReferences once for each visible
        /// reference, and null inputs are treated as empty lists.
        /// </summary>
        private static string GetExistingReferenceLengthList(List<Reference> visibleReferences, List<Reference> addReferences)
        {
            var referenceLengthList = "";

            if (visibleReferences == null)
                visibleReferences = new List<Reference>();

            if (addReferences == null)
                addReferences = new List<Reference>();

            foreach (var reference in visibleReferences)
            {
                var hasReference = addReferences.Any(x => x.LocalReferenceID == reference.LocalReferenceID);

                if (!hasReference)
                {
                    if (referenceLengthList.Length > 0)
                    {
                        referenceLengthList = referenceLengthList + ", ";
                    }
                    referenceLengthList = referenceLengthList + "\"" + reference.ValueWithoutFormatting.Trim().Length.ToString() + "\"";
                }
            }

            return referenceLengthList;
        }

        /// <summary>
        /// The script compares these keys with AppleScript's "comes before" text ordering, so
        /// OrderByValue alone decides where a new reference is placed.
        /// </summary>
        private static string GetReferenceSortList(List<Reference> visibleReferences)
        {
            var referenceSortList = "";

            if (visibleReferences != null)
            {
                foreach (var reference in visibleReferences)
                {
                    if (referenceSortList.Length > 0)
                    {
                        referenceSortList = referenceSortList + ", ";
                    }
                    referenceSortList = referenceSortList + "\"" + reference.OrderByValue.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";
                }
            }

            return referenceSortList;
        }

        /// <summary>
        /// Hyphens are removed from each unique ID so that it matches the bookmark names the script
        /// builds as "bmRef_" &amp; ID. For example, "1a-2b" is looked up as bmRef_1a2b.
        /// </summary>
        private static string GetReferenceIDList(List<Reference> visibleReferences)
        {
            var referenceIDList = "";

            if (visibleReferences != null)
            {
                foreach (var reference in visibleReferences)
                {
                    if (referenceIDList.Length > 0)
                    {
                        referenceIDList = referenceIDList + ", ";
                    }
                    referenceIDList = referenceIDList + "\"" + EscapeAppleScriptString(reference.ReferenceUniqueID.Replace("-","")) + "\"";
                }
            }

            return referenceIDList;
        }

        /// <summary>
        /// Returns an empty string when the list is null or empty, which leaves the script's
        /// insertion loop with nothing to read.
        /// </summary>
        private static string GetReferenceAddList(List<Reference> addReferences)
        {
            var referenceAddList = "";

            if (addReferences != null && addReferences.Count > 0)
            {
                foreach (var reference in addReferences)
                {
                    if (referenceAddList.Length > 0)
                    {
                        referenceAddList = referenceAddList + ", ";
                    }
                    // Value is echoed into textutil with the html format in the script, so it is
                    // expected to carry HTML formatting rather than plain text.
                    referenceAddList = referenceAddList + "\"" + reference.Value.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";
                }
            }

            return referenceAddList;
        }

        /// <summary>
        /// Returns the hyphen-free ID of the first added reference, or an empty string when nothing
        /// is added.
        /// </summary>
        private static string GetAnnotationReferenceID(List<Reference> addReferences)
        {
            var annotationIDText = "";

            if (addReferences != null && addReferences.Count > 0)
            {
                // FirstOrDefault cannot return null here, because the count was checked above.
                annotationIDText = addReferences.FirstOrDefault().ReferenceUniqueID.Replace("-", "");
            }

            return annotationIDText;
        }

        /// <summary>
        /// Uses the same filter and iteration order as GetExistingReferenceList and
        /// GetExistingReferenceLengthList. Item n of each of these lists therefore describes the
        /// same reference, and the script relies on this when it pairs a sort key with its bmRef_
        /// ID.
        /// </summary>
        private static string GetExistingReferenceIDList(List<Reference> visibleReferences, List<Reference> addReferences)
        {
            var referenceIDList = "";

            if (visibleReferences == null)
                visibleReferences = new List<Reference>();

            if (addReferences == null)
                addReferences = new List<Reference>();

            foreach (var reference in visibleReferences)
            {
                var hasReference = addReferences.Any(x => x.LocalReferenceID == reference.LocalReferenceID);

                if (!hasReference)
                {
                    if (referenceIDList.Length > 0)
                    {
                        referenceIDList = referenceIDList + ", ";
                    }
                    referenceIDList = referenceIDList + "\"" + EscapeAppleScriptString(reference.ReferenceUniqueID.Replace("-", "")) + "\"";
                }
            }

            return referenceIDList;
        }

        private static string GetExistingReferenceList(List<Reference> visibleReferences, List<Reference> addReferences)
        {
            var referenceSortList = "";

            if(visibleReferences == null)
                visibleReferences = new List<Reference>();

            if (addReferences == null)
                addReferences = new List<Reference>();

            foreach (var visibleReference in visibleReferences)
            {
                var hasReference = addReferences.Any(x => x.LocalReferenceID == visibleReference.LocalReferenceID);

                if(!hasReference)
                {
                    if (referenceSortList.Length > 0)
                    {
                        referenceSortList = referenceSortList + ", ";
                    }
                    referenceSortList = referenceSortList + "\"" + visibleReference.OrderByValue.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";
                }
            }

            return referenceSortList;
        }
    }
}
