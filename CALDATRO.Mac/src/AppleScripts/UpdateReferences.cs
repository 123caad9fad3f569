/*
 * Rebuilds the reference section of a Word document from the paper's visible references by filling
 * an AppleScript template and running it. Execute substitutes a page-break flag, the paper path,
 * header text and four parallel AppleScript lists. These lists must keep the same length and
 * order, because the script indexes all of them with one counter. The script keeps entries from
 * the old section that match no bmRef_ bookmark, merges them with the new references by sort key,
 * recreates the bmReferences bookmark and saves. When the script reports a paste failure, Execute
 * runs it once more.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Reflection;
using CALDATRO.Model;

namespace CALDATRO.Mac.AppleScripts {
	public class UpdateReferences : BaseAppleScript {

		/// <summary>
		/// The script records the caret as a character count. If no bmReferences bookmark exists
		/// and the list is empty, it stops; otherwise it appends a header paragraph. If the
		/// bookmark exists, it copies paragraphs matching no bmRef_ text into a bmTempReferences
		/// area and copies bmRA_ annotations into bmTempAnnotations, then deletes the old section.
		/// It interleaves real and kept entries and recreates bmReferences. It deletes the
		/// temporary areas, removes an emptied section and its header when the list is empty, trims
		/// trailing empty paragraphs, restores the caret and saves.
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
	set referenceList to {@ReferenceList}
	set referenceSortList to {@ReferenceSortList}
	set referenceIDs to {@ReferenceIDList}
	set referenceLengths to {@ReferenceLengthList}
	set realReferenceCount to @ReferenceCount
	
	set refHeaderParagraphNum to 0
	set doesTempBookmarkExist to false
set doesTempAnnotationExist to false
	
	--see if our reference section already exists
	repeat with bmItem in myList
		if name of bmItem contains ""bmReferences"" then
			set doRefsExist to true
			
			--set header paragraph counter
			set myRange to create range myDoc start 0 end(start of content of text object of bmItem)
			set refHeaderParagraphNum to(count paragraphs in myRange)
		end if
		
		if name of bmItem contains ""bmTempReferences"" then
			set doesTempBookmarkExist to true
		end if
		
		if name of bmItem contains ""bmTempAnnotations"" then
			set doesTempAnnotationExist to true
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
	
	set fakeReferenceCount to 0
	set annotationCount to 0
	
	--create a dummy fake reference section
	if doRefsExist then
		
		--clean our existing reference bookmarks
		set allBookmarks to bookmarks of active document


		set refBookmark to bookmark ""bmReferences"" of active document
		set refBookmarks to bookmarks of active document
		
		if doesTempBookmarkExist is equal to false then
			set myRange to text object of last paragraph of active document
			set myRange to collapse range myRange direction collapse end
			insert paragraph at myRange
			set myRange to text object of last paragraph of active document

			make new bookmark at active document with properties { name:""bmTempReferences"", start of bookmark:myRange's start of content, end of bookmark:myRange's end of content }
		end if
		
		set fakeRefBookmark to bookmark ""bmTempReferences"" of active document
		
		if doesTempAnnotationExist is equal to false then
			
			--need a placeholder for the annotations so we can keep the individual annotation bookmarks separate
			set placeholderText to """"
			repeat with thisBookmark in refBookmarks
				if (name of thisBookmark contains ""bmRA_"") then
					set placeholderText to placeholderText & "" ""
				end if
			end repeat


			set myRange to text object of last paragraph of active document

			set myRange to collapse range myRange direction collapse end
			--if we've got a manual ref bookmark, keep it separate from annotations
			if exists(bookmark ""bmTempReferences"" of active document) then
			   set myRange to text object of bookmark ""bmTempReferences"" of active document
			   set myRange to collapse range myRange direction collapse start
				set myRange to move range myRange by a character item count -1
				insert paragraph at myRange
				set myRange to move range myRange by a character item count 1
				set content of myRange to placeholderText
				set tempStart to myRange's start of content
				set tempEnd to tempStart + (count placeholderText)
			end if
			
			make new bookmark at active document with properties { name:""bmTempAnnotations"", start of bookmark:tempStart, end of bookmark:tempEnd }
	end if
		
		set annotationBookmark to bookmark ""bmTempAnnotations"" of active document
		
		--loop through existing references and throw fake ones into fake reference section
		set refSectionText to content of text object of refBookmark
		set paragraphCount to count of paragraphs in text object of refBookmark
		
		--look at every paragraph in the reference bookmark
		repeat with counter from 1 to paragraphCount
			set thisParagraph to paragraph counter in text object of refBookmark
			set thisParagraphText to content of text object of thisParagraph
			set currentAnnotationBookmark to annotationBookmark
			
			--replace any line feeds at the end of the paragraph to compare
			set AppleScript's text item delimiters to {return & linefeed, return, linefeed, character id 8233, character id 8232}
			set newText to text items of thisParagraphText
			set AppleScript's text item delimiters to {""""}
			set newText to newText as text
			set thisParagraphText to newText

			set isRealRef to false
			set isAnnotation to false
			set annotationBookmarkName to """"
			
			--now look to see if this reference is in a reference bookmark
			repeat with thisBookmark in refBookmarks
				if (name of thisBookmark contains ""bmRef_"") then
					set refText to content of text object of thisBookmark

					if (thisParagraphText is equal to refText) then
						set isRealRef to true
					end if
				end if

				if (name of thisBookmark contains ""bmRA_"") then
					set annText to content of text object of thisBookmark

					if (thisParagraphText is equal to annText) then
						set isAnnotation to true
						select text object of thisBookmark
						set currentAnnotationBookmark to thisBookmark
					end if
				end if
			end repeat

			--if it is not a real ref, add it to our fake bookmark
			if isRealRef is false then
				if isAnnotation is false then
					set myRange to text object of last paragraph of text object of fakeRefBookmark
					set myRange to collapse range myRange direction collapse end
					set formatted text of myRange to formatted text of text object of thisParagraph
					set fakeReferenceCount to fakeReferenceCount + 1
				else
					set myRange to text object of annotationBookmark
					set myRange to collapse range myRange direction collapse end
					set myRange to move range myRange by a character item count - 1

					set content of myRange to content of text object of currentAnnotationBookmark
					set bmStart to myRange's start of content
					set bmEnd to bmStart +(count(content of text object of currentAnnotationBookmark) as string)

					set bmName to(name of currentAnnotationBookmark) as string
					set bm to make new bookmark at active document with properties { name: bmName & ""_Te"", start of bookmark: bmStart, end of bookmark: bmEnd}
					set style of myRange to ""APA Annotation""
					insert text "" "" at the end of annotationBookmark
					set annotationCount to annotationCount + 1
				end if
			end if


		end repeat

		--now that we have our fakes saved off, blow away the old reference section
		set myRange to text object of refBookmark
		set startOfRefBookmark to myRange's start of content

		--delete the range
		delete myRange

	end if

	if fakeReferenceCount is 0 then
		set myBookmarks to bookmarks of active document
		repeat with bmItem in myBookmarks
			try
				if name of bmItem is ""bmTempReferences"" then delete text object of bmItem
			on error errMsg number errorNumber
				--for some reason this throws an active document error sometimes...ignore it
			end try
		end repeat
	end if

	if annotationCount is 0 then
		set myBookmarks to bookmarks of active document
		repeat with bmItem in myBookmarks
			try
				if name of bmItem is ""bmTempAnnotations"" then delete text object of bmItem
			on error errMsg number errorNumber
				--for some reason this throws an active document error sometimes...ignore it
			end try
		end repeat
	end if

	set realReferenceCounter to 1
	set fakeReferenceCounter to 1
	set annotationCounter to 1

	set refBookmarks to bookmarks of active document

	set myRange to create range active document start startOfRefBookmark end startOfRefBookmark +1
	set myRange to collapse range myRange direction collapse start

	repeat with counter from 1 to(realReferenceCount + fakeReferenceCount)

		if realReferenceCounter is less than or equal to realReferenceCount then
			set nextRealReference to item realReferenceCounter of referenceList
			set nextRealReferenceSort to item realReferenceCounter of referenceSortList
			set nextRealReferenceID to item realReferenceCounter of referenceIDs
			set nextRealReferenceLength to item realReferenceCounter of referenceLengths
		else
			set nextRealReferenceSort to ""ZZZZZ""
		end if

		if fakeReferenceCounter is less than or equal to fakeReferenceCount then
			set nextFakeReference to(content of text object of paragraph fakeReferenceCounter of text object of fakeRefBookmark) as string
		else
			set nextFakeReference to ""ZZZZZ""
		end if

		if nextRealReferenceSort comes before nextFakeReference then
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


			repeat with thisBookmark in refBookmarks
				if (name of thisBookmark contains ""_Te"") then
					if (name of thisBookmark contains nextRealReferenceID) then

						insert paragraph at myRange

						set myRange to collapse range myRange direction collapse end
						set content of myRange to content of text object of thisBookmark
						set bmStart to myRange's start of content
						set bmEnd to bmStart +(count(content of text object of thisBookmark) as string)
						set bm to make new bookmark at active document with properties { name: ""bmRA_"" & nextRealReferenceID, start of bookmark: bmStart, end of bookmark: bmEnd}
						set style of myRange to ""APA Annotation""
						set myRange to text object of bm

						set myRange to move range myRange by a paragraph item count 1
					end if
				end if
			end repeat
		else
		--add the next fake reference
			insert paragraph at myRange
			set formatted text of myRange to formatted text of text object of paragraph fakeReferenceCounter of text object of fakeRefBookmark

			set myRange to move range myRange by a character item count (count nextFakeReference)
			
			set fakeReferenceCounter to fakeReferenceCounter +1
		end if

	end repeat

	--readd the reference section bookmark
	set myRange to collapse range myRange direction collapse end
	set bmStart to startOfRefBookmark
	set bmEnd to (myRange's end of content) - 1
	make new bookmark at active document with properties { name: ""bmReferences"", start of bookmark: bmStart, end of bookmark: bmEnd}

	--if our fake reference bookmark is still there, remove it
	set myBookmarks to bookmarks of active document

	repeat with bmItem in myBookmarks
		try
			if name of bmItem is ""bmTempReferences"" then delete text object of bmItem
		on error errMsg number errorNumber
			--for some reason this throws an active document error sometimes...ignore it
		end try
	end repeat


	repeat with bmItem in myBookmarks
		try
			if name of bmItem is ""bmTempAnnotations"" then
				delete text object of bmItem
			end if
			if name of bmItem contains ""_Te"" then
				set myRange to text object of bmItem
				delete text object of bmItem
			end if
		on error errMsg number errorNumber
			--for some reason this throws an active document error sometimes...ignore it
		end try
	end repeat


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

		public static void Execute(Paper myPaper) {
			// The stream is opened once and handed to RunScript unchanged, including on the retry.
			Stream docStream = GetDocumentStream(myPaper.FullFilePath);
			// Each placeholder is replaced in turn in this local copy, so the constant template
			// stays intact for the next call.
			string myScript = source;

			// The flag becomes a bare AppleScript literal, true or false, so the script can test
			// it directly. A next-page section break is inserted only when a new header is created
			// and the document's last section is not empty. The same flag later decides whether
			// the paragraph before the header is deleted when an emptied section is removed.
			if(myPaper.PaperTemplate.IncludePageBreakBeforeReferenceSection){
				myScript = myScript.Replace("@PageBreakBeforeReferences", "true");
			}
			else {
				myScript = myScript.Replace("@PageBreakBeforeReferences", "false");
			}

			myScript = myScript.Replace("@WordAppPath", GetWordAppPath(PlatformExtensions.App.Context.WordVersions));
			// The path is escaped so that a quote or backslash in it cannot end the AppleScript
			// string literal early.
			myScript = myScript.Replace("@PaperPath", EscapeAppleScriptString(GetFilePathForWordVersion(PlatformExtensions.App.Context.WordVersions, myPaper.FullFilePath)));
			// Each reference's formatted value becomes a quoted item of referenceList. The script
			// pipes the value through echo, textutil (reading HTML, writing RTF) and pbcopy, then
			// pastes it as RTF so the formatting survives. An empty list leaves {}. The script
			// then returns early when no section exists, and otherwise removes a section left
			// empty.
			myScript = myScript.Replace("@ReferenceList", GetReferenceList(myPaper.VisibleReferences));
			// Sort keys drive the merge. At each step, the script uses AppleScript's comes before
			// to compare the next real key with the text of the next kept paragraph, and takes the
			// real reference when it sorts first. "ZZZZZ" stands in once either side runs out. For
			// example, keys adams and young with one kept entry Miller give adams, Miller, young,
			// provided the keys arrive in order.
			myScript = myScript.Replace("@ReferenceSortList", GetReferenceSortList(myPaper.VisibleReferences));
			// Lengths are the trimmed plain-text lengths. After pasting, the script moves its
			// range forward by that many characters to reach the end of the pasted reference
			// before inserting the next paragraph. For example, "Smith, J. Title." gives 16.
			myScript = myScript.Replace("@ReferenceLengthList", GetReferenceLengthList(myPaper.VisibleReferences));
			// Hyphens are removed from the IDs. The script names each reference bookmark bmRef_
			// plus the ID. Any saved annotation whose temporary bookmark name contains _Te and
			// this ID is re-inserted after the reference as bmRA_ plus the ID. For example, ID
			// 1a-2b gives bookmark bmRef_1a2b.
			myScript = myScript.Replace("@ReferenceIDList", GetReferenceIDList(myPaper.VisibleReferences));
			// This count caps how many items the script reads from each list. The merge loop runs
			// this count plus the number of kept entries times.
			myScript = myScript.Replace("@ReferenceCount", myPaper.VisibleReferences.Count.ToString());
			// The header text is written into a new last paragraph only when no bmReferences
			// bookmark exists yet.
			myScript = myScript.Replace("@ReferenceSectionHeader", EscapeAppleScriptString(myPaper.PaperTemplate.ReferenceSectionHeader));
			// The style is applied to that same header paragraph.
			myScript = myScript.Replace("@ReferenceHeaderStyleName", EscapeAppleScriptString(myPaper.PaperTemplate.ReferenceSectionHeaderStyleName));

			// The result carries the script's return value. The script returns "PasteError:
			// TryAgain" after a reference fails to paste twice, before it reaches its save step.
			string myResult = RunScript(MethodInfo.GetCurrentMethod().DeclaringType.Name, myScript, docStream, myPaper.FileName);

			// A null result skips the check. The retry runs the identical script once, and its
			// result is discarded.
			if(myResult != null){
				if(myResult.Contains("PasteError: TryAgain")){
					RunScript(MethodInfo.GetCurrentMethod().DeclaringType.Name, myScript, docStream, myPaper.FileName);
				}
			}
		}

		/// <summary>
		/// Builds the body of an AppleScript list: each value is quoted, with backslashes doubled
		/// before quotes are escaped, and items are joined by a comma and a space. An empty input
		/// gives an empty string, so the template reads {}. For example, the values A and B"C give
		/// "A", "B\"C".
		/// </summary>
		private static string GetReferenceList(List<Reference> visibleReferences){
			string myReferenceList = "";

			foreach(Reference l_r in visibleReferences){
				// Every item adds at least its two quotes, so a non-empty string reliably means an
				// earlier item exists and a separator is needed.
				if(myReferenceList.Length > 0){
					myReferenceList += ", ";
				}

				myReferenceList += "\"" + l_r.Value.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";
			}

			return myReferenceList;
		}

		/// <summary>
		/// Emits one quoted decimal length per reference, in the same order as the other lists. No
		/// escaping is needed because the text holds only digits.
		/// </summary>
		private static string GetReferenceLengthList(List<Reference> visibleReferences){
			string myReferenceList = "";

			foreach(Reference l_r in visibleReferences){
				if(myReferenceList.Length > 0){
					myReferenceList += ", ";
				}

				// The length is measured on the unformatted text after trimming, which must match
				// the character count the pasted RTF adds to the document.
				myReferenceList += "\"" + l_r.ValueWithoutFormatting.Trim().Length.ToString() + "\"";
			}

			return myReferenceList;
		}

		/// <summary>
		/// Uses the same format as the value list, so item n of every list describes the same
		/// reference.
		/// </summary>
		private static string GetReferenceSortList(List<Reference> visibleReferences){
			string myReferenceList = "";

			foreach(Reference l_r in visibleReferences){
				if(myReferenceList.Length > 0){
					myReferenceList += ", ";
				}

				myReferenceList += "\"" + l_r.OrderByValue.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";
			}

			return myReferenceList;
		}

		/// <summary>
		/// Emits the IDs that become part of bookmark names, quoted and escaped, in list order.
		/// </summary>
		private static string GetReferenceIDList(List<Reference> visibleReferences){
			string myReferenceList = "";

			foreach(Reference l_r in visibleReferences){
				if(myReferenceList.Length > 0){
					myReferenceList += ", ";
				}

				// Hyphens are removed before escaping, and the script matches annotation bookmarks
				// by this hyphen-free form.
				myReferenceList += "\"" + EscapeAppleScriptString(l_r.ReferenceUniqueID.Replace("-", "")) + "\"";
			}

			return myReferenceList;
		}

		/// <summary>
		/// Doubles backslashes first, then escapes quotes, so text can sit inside an AppleScript
		/// string literal. Null returns null, which string.Replace treats as empty.
		/// </summary>
		private static string EscapeAppleScriptString(string value){
			if(value == null){
				return null;
			}

			return value.Replace("\\", "\\\\").Replace("\"", "\\\"");
		}

	}
}
