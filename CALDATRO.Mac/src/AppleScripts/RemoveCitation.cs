/*
 * Removes one citation from the paper open in Word and recomputes which remaining citations of the
 * same reference show the first form and which show the subsequent form. Execute fills the script
 * with the removed citation's id and runs it once. It also fills the same parallel quoted lists
 * used when creating a citation: ids, first texts, subsequent texts and their visible lengths, all
 * in otherCitations order. The private helpers build these the same way as in CreateNewCitation,
 * so ids and lengths agree with the bookmarks made there.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Mindscape.Raygun4Net;
using CALDATRO.Client;
using CALDATRO.Model;

namespace CALDATRO.Mac.AppleScripts
{
	/// <summary>
	/// The script returns at once if no bookmark named bmCit_ plus the id exists. Otherwise it
	/// counts the characters before the selection, so the caret can be put back at the end. It then
	/// replaces the removed citation's bookmarked text with (CITATION DELETED), ignoring errors
	/// from single bookmarks, and reads the bookmark list again.
	/// </summary>
	public class RemoveCitation : BaseAppleScript
	{
		/// <summary>
		/// In the second pass, the matching bookmark with the earliest start keeps the first form.
		/// Each later one takes the subsequent form when that text is not empty. Visit order is not
		/// assumed to follow position. When a bookmark starts before the current earliest, the old
		/// earliest is rewritten with its subsequent text, if it has one, and the new bookmark
		/// takes its place. A firstCitationPosition of 0 means none has been seen yet. Each rewrite
		/// pastes converted RTF, deletes one space found just past the new end, re-creates the
		/// bookmark and applies APA style and Times New Roman.
		/// </summary>
		const string source = @"tell application ""@WordAppPath""
	
	activate 
	open ""@PaperPath""
	
	set citId to ""@CitationID""
	set bmName to ""bmCit_"" & citId
	
	set otherCitationIDS to {@OtherCitationIDs}
	set otherCitationFirsts to {@OtherCitationFirsts}
	set otherCitationSubsequents to {@OtherCitationSubsequents}

	set otherCitationFirstsLengths to {@OtherCitationFirstsLengths}
	set otherCitationSubsequentsLengths to {@OtherCitationSubsequentsLengths}
	
	--see if this bookmark even exists
	if not (exists (bookmark bmName of active document)) then
		return
	end if

	--get currently selected position
	set myDoc to active document
	set myRange to create range myDoc start 0 end (start of content of text object of selection)
	set charNum to (count characters in myRange)
	
	set currentPos to start of content of text object of selection
	set hasOtherCitationBeforeIt to false
	
	set docBookmarks to bookmarks of active document
	
	repeat with bmItem in docBookmarks
		try
			if name of bmItem is bmName then
				set oldBookmark to text object of bmItem
				set content of oldBookmark to ""(CITATION DELETED)""
			end if
		on error errMsg number errorNumber
			--for some reason this throws an active document error sometimes...ignore it
		end try
	end repeat
	
	--reload the bookmarks with the old one gone now
	set docBookmarks to bookmarks of active document
	
	--update any of the other bookmarks for this reference in the document for subsequent values
	set firstCitationPosition to 0
	set firstCitationID to """"
	set firstCitationCounter to 1
	
	repeat with bmItem in docBookmarks
		
		if (name of bmItem contains ""bmCit_"") then
			
			repeat with counter from 1 to count of otherCitationIDS
				
				set otherCitationID to item counter of otherCitationIDS
				set otherCitationBookmarkName to ""bmCit_"" & otherCitationID
				if name of bmItem is otherCitationBookmarkName then
				set otherCitationFirst to item counter of otherCitationFirsts
				set otherCitationFirstLength to item counter of otherCitationFirstsLengths
				set otherCitationSubsequent to item counter of otherCitationSubsequents
				set otherCitationSubsequentLength to item counter of otherCitationSubsequentsLengths
				
				set otherCitationToUse to otherCitationFirst
				set otherCitationToUseLength to otherCitationFirstLength
				
				set bookmarkPos to start of content of text object of bmItem
				
				if firstCitationPosition is equal to 0 then
					--this is the first citation we must assume its the value for now
					set firstCitationPosition to bookmarkPos
					set firstCitationID to otherCitationID
					set firstCitationCounter to counter
				else
					--check to see if this citation came before the other
					if bookmarkPos is less than firstCitationPosition then
						--use this as the first one...reset the one we have already set
						set firstCitationPosition to bookmarkPos
						
						set oldFirstCitationSubsequent to item firstCitationCounter of otherCitationSubsequents
						set oldFirstCitationSubsequentLength to item firstCitationCounter of otherCitationSubsequentsLengths
						--see if the old first citation has a subsequent, and if so, reset
						if oldFirstCitationSubsequentLength is greater than 0 then
							set myRange to text object of bookmark ""bmCit_"" & firstCitationID of active document
							set validBookmark to true
							
							try
								set bmStart to myRange's start of content
							on error errMsg number errorNumber
								if errorNumber = -1728 then
									--this is the error if we can't find the bookmark
									set validBookmark to false
								else
									error errMsg
								end if
							end try
							
							if validBookmark then
								
								do shell script ""echo "" & quoted form of oldFirstCitationSubsequent & "" | textutil -stdin -stdout -format html -convert rtf | pbcopy""
								paste special myRange data type paste rtf
								set bmEnd to bmStart + oldFirstCitationSubsequentLength
								make new bookmark at active document with properties {name:""bmCit_"" & firstCitationID, start of bookmark:bmStart, end of bookmark:bmEnd}
								
								set myRange to text object of bookmark ""bmCit_"" & firstCitationID of active document
								set style of myRange to ""APA""
								set name of font object of myRange to ""Times New Roman""
							end if
						end if
						
						set firstCitationID to otherCitationID
						set firstCitationCounter to counter
					else
						--if the subsequent text has a value, use it
						if (count otherCitationSubsequent) is greater than 0 then
							set otherCitationToUse to otherCitationSubsequent
							set otherCitationToUseLength to otherCitationSubsequentLength
						end if
					end if
				end if
				
				--update the bookmark
				set myRange to text object of bookmark otherCitationBookmarkName of active document
				set bmStart to myRange's start of content
				do shell script ""echo "" & quoted form of otherCitationToUse & "" | textutil -stdin -stdout -format html -convert rtf | pbcopy""
				paste special myRange data type paste rtf
				set bmEnd to bmStart + otherCitationToUseLength

				set lastChar to content of character (bmEnd + 1) of active document
				
				if lastChar is equal to "" "" then
					set content of character (bmEnd + 1) of active document to """"
				end if

				make new bookmark at active document with properties {name:otherCitationBookmarkName, start of bookmark:bmStart, end of bookmark:bmEnd}
				
				set myRange to text object of bookmark otherCitationBookmarkName of active document
				set style of myRange to ""APA""
				set name of font object of myRange to ""Times New Roman""
				end if
			end repeat
			
		end if
		
	end repeat
	
	--move back to where we started
	select character charNum of active document
	collapse range text object of selection direction collapse end
	
	save active document
end tell";
		
		/// <summary>
		/// The script's return value is not inspected, so nothing is retried here.
		/// </summary>
		public static void Execute (Paper myPaper, List<Citation> otherCitations, Citation citation)
		{
			var documentStream = GetDocumentStream (myPaper.FullFilePath);
			
			var applescriptSource = source;
			applescriptSource = applescriptSource.Replace ("@WordAppPath", GetWordAppPath (PlatformExtensions.App.Context.WordVersions));
			applescriptSource = applescriptSource.Replace ("@PaperPath", EscapeAppleScriptString (GetFilePathForWordVersion (PlatformExtensions.App.Context.WordVersions, myPaper.FullFilePath)));
			// Hyphens are removed to match the bmCit_ names made when the citation was created.
			applescriptSource = applescriptSource.Replace ("@CitationID", citation.CitationUniqueID.Replace ("-", ""));
			applescriptSource = applescriptSource.Replace ("@OtherCitationIDs", GetCitationIDList (otherCitations));
			// Each Lengths placeholder is replaced before its text counterpart because the shorter
			// placeholder is its prefix. The other order would consume the start of the longer
			// placeholder.
			applescriptSource = applescriptSource.Replace ("@OtherCitationFirstsLengths", GetCitationFirstLengthList (otherCitations));
			applescriptSource = applescriptSource.Replace ("@OtherCitationFirsts", GetCitationFirstList (otherCitations));
			applescriptSource = applescriptSource.Replace ("@OtherCitationSubsequentsLengths", GetCitationSubsequentLengthList (otherCitations));
			applescriptSource = applescriptSource.Replace ("@OtherCitationSubsequents", GetCitationSubsequentList(otherCitations));

			RunScript(MethodBase.GetCurrentMethod().DeclaringType.Name, applescriptSource, documentStream, myPaper.FileName);
		}
		
		/// <summary>
		/// Builds the comma-separated quoted id list. An empty list gives an empty string, so the
		/// script's lists are {} and the second pass changes nothing.
		/// </summary>
		private static string GetCitationIDList (List<Citation> otherCitations)
		{
			string citationIDs = "";
			foreach (Citation currentCitation in otherCitations) {
				if (citationIDs.Length > 0)
					citationIDs += ", ";
				citationIDs = citationIDs + "\"" + currentCitation.CitationUniqueID.Replace ("-", "") + "\"";
			}
			
			return citationIDs;
		}
		
		/// <summary>
		/// Each Value is escaped, backslashes before quotes, to sit inside an AppleScript string
		/// literal. Position n matches position n of every other list.
		/// </summary>
		private static string GetCitationFirstList (List<Citation> otherCitations)
		{
			string citationFirsts = "";
			foreach (Citation currentCitation in otherCitations) {
				if (citationFirsts.Length > 0)
					citationFirsts += ", ";
				citationFirsts = citationFirsts + "\"" + currentCitation.Value.Replace ("\\", "\\\\").Replace ("\"", "\\\"") + "\"";
			}
			
			return citationFirsts;
		}
		
		/// <summary>
		/// A blank SubsequentValue yields "", which the script treats as having no subsequent form.
		/// </summary>
		private static string GetCitationSubsequentList (List<Citation> otherCitations)
		{
			string citationSubsequents = "";
			foreach (Citation currentCitation in otherCitations) {
				if (citationSubsequents.Length > 0)
					citationSubsequents += ", ";
				citationSubsequents = citationSubsequents + "\"" + currentCitation.SubsequentValue.Replace ("\\", "\\\\").Replace ("\"", "\\\"") + "\"";
			}
			
			return citationSubsequents;
		}
		
		/// <summary>
		/// Counts the characters left after removing &lt;i&gt; and &lt;/i&gt;. For
		/// &lt;i&gt;Title&lt;/i&gt;, p. 4 that is 11, the span the re-created bookmark gets once
		/// the HTML becomes RTF.
		/// </summary>
		private static string GetCitationLength (string citation)
		{
			//strip off the html tags
			citation = citation.Replace ("<i>", "");
			citation = citation.Replace ("</i>", "");
			
			return citation.Length.ToString ();
		}
		
		/// <summary>
		/// Lengths are sent as quoted strings in the same order as the texts.
		/// </summary>
		private static string GetCitationFirstLengthList (List<Citation> otherCitations)
		{
			string citationLengths = "";
			foreach (Citation currentCitation in otherCitations) {
				if (citationLengths.Length > 0)
					citationLengths += ", ";
				citationLengths = citationLengths + "\"" + GetCitationLength (currentCitation.Value) + "\"";
			}
			
			return citationLengths;
		}
		
		private static string GetCitationSubsequentLengthList (List<Citation> otherCitations)
		{
			string citationLengths = "";
			foreach (Citation currentCitation in otherCitations) {
				if (citationLengths.Length > 0)
					citationLengths += ", ";
				citationLengths = citationLengths + "\"" + GetCitationLength (currentCitation.SubsequentValue) + "\"";
			}
			
			return citationLengths;
		}
		
	}
}
