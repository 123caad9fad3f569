/*
 * Removes the table of contents from the active Word document, choosing the range to delete by
 * format version ID. Execute fills only the Word path and version ID and runs the script once,
 * ignoring its result. The script does nothing when the document has no table of contents.
 */
using System;
using MonoDevelop.MacInterop;
using CALDATRO.Client;
using static CALDATRO.Mac.PlatformExtensions;

namespace CALDATRO.Mac.AppleScripts
{
	/// <summary>
	/// Delete Table of Contents
	/// </summary>
	public class TableOfContentsDelete : BaseAppleScript
	{
		#region Apple Script

		/// <summary>
		/// For version 2, the script deletes all of section 2 and saves. For version 6, it deletes
		/// from the start of bmTOC to the start of bmFirstPageTitle, only when both bookmarks
		/// exist, and does not save in that branch.
		/// </summary>
		private const string source = @"tell application ""@WordAppPath""
	set tocCount to count of table of contents of active document
	
	if tocCount is not equal to 0 then

		set formatVersionID to @FormatVersionID

		if (formatVersionID = 2) then
		   --APA 6
			set startRange to start of content of the text object of section 2 of active document
			set endRange to end of content of text object of section 2 of active document
			set myRange to create range active document start startRange end endRange
			select myRange

			delete myRange

			save active document
		else if (formatVersionID = 6) then
		   	--MLA 8
			if (exists(bookmark ""bmTOC"" of active document)) and(exists (bookmark ""bmFirstPageTitle"" of active document)) then
	  			set myDoc to active document
				set myRange to create range myDoc start(start of content of text object of bookmark ""bmTOC"" of active document) end(start of content of text object of bookmark ""bmFirstPageTitle"" of active document)
				delete myRange
			end if
		else
		--we don't know how to handle this
		  return
		end if

	end if
		
end tell";
		#endregion

		/// <summary>
		/// Delete TOC
		/// </summary>
		public static void Execute(Paper myPaper)
		{
			string myScriptCreate = TableOfContentsDelete.source;
			myScriptCreate = myScriptCreate.Replace("@WordAppPath", GetWordAppPath(App.Context.WordVersions));
			// The ID must match the one used when the table was added, since each version stores
			// its table in a different place.
			myScriptCreate = myScriptCreate.Replace("@FormatVersionID", myPaper.PaperFormatVersionID.ToString());

			string successResult = RunScript(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name, myScriptCreate, null, "");
		}
	}
}
