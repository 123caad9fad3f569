/*
 * Inserts a new citation at the cursor of the paper open in Word and keeps the same reference's
 * other citations worded as first or subsequent citations. Execute fills the placeholders of one
 * AppleScript template and runs it through RunScript. The filled values are the Word path, the
 * escaped paper path, the new citation's id, texts and visible lengths, and parallel lists built
 * by the private helpers. Every list is a comma-separated run of quoted strings in otherCitations
 * order, so item n of each list describes the same citation.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using CALDATRO.Client;
using Mindscape.Raygun4Net;
using CALDATRO.Model;

namespace CALDATRO.Mac.AppleScripts
{
	/// <summary>
	/// The script collapses any selection to its end, so selected text is kept, and records the
	/// insertion point. It then checks every bookmark against every other citation's bmCit_ name. A
	/// citation starting before the insertion point keeps its first form and marks that an earlier
	/// citation exists. One after it switches to its subsequent form, because the new citation now
	/// comes before it. This pass runs only when some other citation has a non-blank subsequent
	/// value.
	/// </summary>
	public class CreateNewCitation : BaseAppleScript
	{
		/// <summary>
		/// Each rewrite converts the HTML text to RTF with textutil, places it on the clipboard and
		/// pastes it over the range. It then re-creates the bookmark from its start plus the
		/// precomputed length and applies APA style and Times New Roman. The new citation is
		/// inserted the same way, using its subsequent text if an earlier citation was found. If
		/// the character at its computed end is not a closing parenthesis, the bookmark and caret
		/// shift one place right. A failed paste returns PasteError:TryAgain.
		/// </summary>
		const string source = @"tell application ""@WordAppPath""
	
	activate 
	open ""@PaperPath""

	set citId to ""@CitationID""
	set firstValue to ""@FirstValue""
	set firstValueLength to @FirstValueLength
	set subsequentValue to ""@SubsequentValue""
	set subsequentValueLength to @SubsequentValueLength
	set bmName to ""bmCit_"" & citId
	set hasSubsequents to {@HasSubsequents}
	
	set otherCitationIDS to {@OtherCitationIDs}
	set otherCitationFirsts to {@OtherCitationFirsts}
	set otherCitationSubsequents to {@OtherCitationSubsequents}

	set otherCitationFirstsLengths to {@OtherCitationFirstsLengths}
	set otherCitationSubsequentsLengths to {@OtherCitationSubsequentsLengths}

	--if they have text selected, lets don't remove it...just move to the end
	set selectedtext to content of text object of selection
	
	if selectedtext is not equal to missing value then
		collapse range text object of selection direction collapse end
	end if

	set currentPos to start of content of text object of selection
	set hasOtherCitationBeforeIt to false
	
	set docBookmarks to bookmarks of active document
	
	--update any of the other bookmarks for this reference in the document for subsequent values
	repeat with bmItem in docBookmarks
		
		repeat with counter from 1 to count of otherCitationIDS
			
			set otherCitationID to item counter of otherCitationIDS
			set otherCitationBookmarkName to ""bmCit_"" & otherCitationID
			set otherCitationFirst to item counter of otherCitationFirsts
			set otherCitationSubsequent to item counter of otherCitationSubsequents

			set otherCitationFirstLength to item counter of otherCitationFirstsLengths
			set otherCitationSubsequentLength to item counter of otherCitationSubsequentsLengths
			
			set otherCitationToUse to otherCitationFirst
			set otherCitationToUseLength to otherCitationFirstLength
			
			--only update if we have a value in subsequent
			if hasSubsequents then
				
				if name of bmItem contains otherCitationBookmarkName then
					
					set bookmarkPos to start of content of text object of bmItem
					
					if currentPos is greater than bookmarkPos then
						set otherCitationToUse to otherCitationFirst
						set otherCitationToUseLength to otherCitationFirstLength
						set hasOtherCitationBeforeIt to true
					else
						set otherCitationToUse to otherCitationSubsequent
						set otherCitationToUseLength to otherCitationSubsequentLength
					end if
					
					--update the other bookmark
					set myRange to text object of bookmark otherCitationBookmarkName of active document
					set bmStart to myRange's start of content

					do shell script ""echo "" & quoted form of otherCitationToUse & "" | textutil -stdin -stdout -format html -convert rtf | pbcopy""

	try
		paste special myRange data type paste rtf
	on error errMsg
		return ""PasteError:TryAgain""
	end try
					
					
					set bmEnd to bmStart + otherCitationToUseLength
					make new bookmark at active document with properties {name:otherCitationBookmarkName, start of bookmark:bmStart, end of bookmark:bmEnd}
					
					set myRange to text object of bookmark otherCitationBookmarkName of active document
					set style of myRange to ""APA""
					set name of font object of myRange to ""Times New Roman""

				end if
				
			end if
			
		end repeat
		
	end repeat
	
	set citationText to firstValue
	set citationLength to firstValueLength
	
	if hasSubsequents then
		if hasOtherCitationBeforeIt then
			set citationText to subsequentValue
			set citationLength to subsequentValueLength
		end if
	end if
	
	set bmRange to text object of selection
	set bmStart to bmRange's start of content

	do shell script ""echo "" & quoted form of citationText & "" | textutil -stdin -stdout -format html -convert rtf | pbcopy""

try
		paste special bmRange data type paste rtf
	on error errMsg
		return ""PasteError:TryAgain""
	end try

collapse range bmRange direction collapse end
	set bmEnd to bmStart + citationLength
	
	make new bookmark at active document with properties {name:bmName, start of bookmark:bmStart, end of bookmark:bmEnd}
	
	set myRange to text object of bookmark bmName of active document
	set style of myRange to ""APA""
	set name of font object of myRange to ""Times New Roman""

	--move back to where we started
	select character (currentPos + citationLength) of active document
	collapse range text object of selection direction collapse end

	--pasting from HTML causing weird spaces to show up and bookmarks to be off..this oddness fixes it
	set lastChar to content of character bmEnd of active document
	
	if lastChar is not equal to "")"" then
		make new bookmark at active document with properties {name:bmName, start of bookmark:bmStart + 1, end of bookmark:bmEnd + 1}
		select character (currentPos + citationLength + 1) of active document
		collapse range text object of selection direction collapse end
	end if

	save active document

end tell";
		
		public static void Execute (Paper myPaper, List<Citation> otherCitations, Citation citation)
		{
			var documentStream = GetDocumentStream (myPaper.FullFilePath);

			var applescriptSource = source;
			applescriptSource = applescriptSource.Replace ("@WordAppPath", GetWordAppPath (PlatformExtensions.App.Context.WordVersions));
			applescriptSource = applescriptSource.Replace ("@PaperPath", EscapeAppleScriptString (GetFilePathForWordVersion (PlatformExtensions.App.Context.WordVersions, myPaper.FullFilePath)));
			// Hyphens are stripped here and in GetCitationIDList, so the bmCit_ names the script
			// builds agree for this citation and the others.
			applescriptSource = applescriptSource.Replace ("@CitationID", citation.CitationUniqueID.Replace ("-", ""));
			// @FirstValueLength must be replaced before @FirstValue because @FirstValue is its
			// prefix. In the other order, the length placeholder would become the citation text
			// followed by Length. The same order is kept for every Lengths placeholder below.
			applescriptSource = applescriptSource.Replace ("@FirstValueLength", GetCitationLength (citation.Value));
			// Backslashes are doubled before quotes are escaped, so the backslash added for a
			// quote is not doubled again. For example, a"b becomes a\"b inside the script literal.
			applescriptSource = applescriptSource.Replace ("@FirstValue", citation.Value.Replace ("\\", "\\\\").Replace ("\"", "\\\""));
			applescriptSource = applescriptSource.Replace ("@SubsequentValueLength", GetCitationLength (citation.SubsequentValue));
			applescriptSource = applescriptSource.Replace ("@SubsequentValue", citation.SubsequentValue.Replace ("\\", "\\\\").Replace ("\"", "\\\""));
			applescriptSource = applescriptSource.Replace ("@OtherCitationIDs", GetCitationIDList (otherCitations));
			applescriptSource = applescriptSource.Replace ("@OtherCitationFirstsLengths", GetCitationFirstLengthList (otherCitations));
			applescriptSource = applescriptSource.Replace ("@OtherCitationFirsts", GetCitationFirstList (otherCitations));
			applescriptSource = applescriptSource.Replace ("@OtherCitationSubsequentsLengths", GetCitationSubsequentLengthList(otherCitations));
			applescriptSource = applescriptSource.Replace ("@OtherCitationSubsequents", GetCitationSubsequentList(otherCitations));

			// This is the literal AppleScript word true or false. It says whether any other
			// citation has a subsequent form, not the new one.
			var hasSubsequents = "false";

			if (HasSubsequents (otherCitations))
				hasSubsequents = "true";

			applescriptSource = applescriptSource.Replace ("@HasSubsequents", hasSubsequents);

			var result = RunScript (MethodBase.GetCurrentMethod ().DeclaringType.Name, applescriptSource, documentStream, myPaper.FileName);

			// On a failed paste, the whole script runs once more. The second result is not
			// checked, and bookmarks rewritten before the failure are rewritten again.
			if (result != null && result.Contains ("PasteError:TryAgain")) {
				RunScript (MethodBase.GetCurrentMethod ().DeclaringType.Name, applescriptSource, documentStream, myPaper.FileName);		
			}
		}

	    /// <summary>
	    /// Returns true when at least one citation's SubsequentValue has non-whitespace text. An
	    /// empty list gives false.
	    /// </summary>
	    private static bool HasSubsequents (List<Citation> citations)
	    {
            var hasSubsequents = false;
			
	        foreach (var c in citations)
	            if (c.SubsequentValue.Trim().Length > 0)
	                hasSubsequents = true;

	        return hasSubsequents;
	    }

		/// <summary>
		/// Builds a list body such as "ab12", "cd34", adding the separator only after the first
		/// entry. An empty list yields an empty string, so the script receives {} and its loops do
		/// nothing.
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
		/// Returns, as text, the character count left after removing &lt;i&gt; and &lt;/i&gt;. The
		/// script adds this number to a bookmark's start once the HTML has become RTF. For
		/// &lt;i&gt;Title&lt;/i&gt;, p. 4 it returns 11. Only these two tags are removed, so any
		/// other markup is counted.
		/// </summary>
		private static string GetCitationLength (string citation)
		{
			//strip off the html tags
			citation = citation.Replace ("<i>", "");
			citation = citation.Replace ("</i>", "");
			
			return citation.Length.ToString ();
		}
		
		/// <summary>
		/// Lengths are quoted, so the script gets them as strings, in the same order as the text
		/// lists.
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
