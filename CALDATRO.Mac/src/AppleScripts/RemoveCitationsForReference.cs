/*
 * Deletes every in-text citation of one reference from the paper open in Word. Execute passes the
 * citation ids, without hyphens, as a quoted AppleScript list. The script visits each bookmark
 * whose name contains bmCit_ and replaces the text of any bookmark named bmCit_ plus a listed id
 * with (CITATION DELETED). It then saves the document. An error on one bookmark is ignored so the
 * rest are still processed, and no first or subsequent wording is recomputed.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using CALDATRO.Client;
using CALDATRO.Model;
using Mindscape.Raygun4Net;

namespace CALDATRO.Mac.AppleScripts
{
	public class RemoveCitationsForReference : BaseAppleScript
	{
		const string source = @"tell application ""@WordAppPath""
	
	activate 
	open ""@PaperPath""
	
	set citationIds to {@CitationIDs}
	
	set docBookmarks to bookmarks of active document
	
	--loop through all of the citation bookmarks
	repeat with bmItem in docBookmarks
		if (name of bmItem contains ""bmCit_"") then
			
			--find this bookmark
			repeat with counter from 1 to count of citationIds
				
				set citationID to item counter of citationIds
				set citationBookmarkName to ""bmCit_"" & citationID
				
				try
					if name of bmItem is equal to citationBookmarkName then
						
						set oldBookmark to text object of bmItem
						set content of oldBookmark to ""(CITATION DELETED)""
					end if
				on error errMsg number errorNumber
					--sometimes we'll reference a bookmark thats already been deleted
				end try
				
			end repeat
			
		end if
	end repeat
	
	save active document
	
end tell";
		
		public static void Execute (Paper myPaper, List<Citation> citations)
		{
			var documentStream = GetDocumentStream (myPaper.FullFilePath);

			var applescriptSource = source;
			applescriptSource = applescriptSource.Replace ("@WordAppPath", GetWordAppPath (PlatformExtensions.App.Context.WordVersions));
			applescriptSource = applescriptSource.Replace ("@PaperPath", EscapeAppleScriptString (GetFilePathForWordVersion (PlatformExtensions.App.Context.WordVersions, myPaper.FullFilePath)));
			applescriptSource = applescriptSource.Replace ("@CitationIDs", GetCitationIDList (citations));

			RunScript(MethodBase.GetCurrentMethod().DeclaringType.Name, applescriptSource, documentStream, myPaper.FileName);
		}

	    /// <summary>
	    /// An empty list yields an empty string, so the script's list is {} and nothing is
	    /// replaced. Ids are stripped the same way as when the bookmarks were created, so the names
	    /// match.
	    /// </summary>
	    private static string GetCitationIDList (List<Citation> otherCitations)
	    {
	        string citationIDs = "";
	        foreach (Citation currentCitation in otherCitations) {
	            if (citationIDs.Length > 0)
	                citationIDs += ", ";
	            citationIDs = citationIDs + "\"" + currentCitation.CitationUniqueID.Replace("-", "") + "\"";
	        }

	        return citationIDs;
	    }

	}
}
