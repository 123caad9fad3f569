/*
 * Inserts or refreshes a Word table of contents in the active document, with placement chosen by
 * the paper's format version ID. Execute fills the template with the heading-level range, the
 * indent option and an uppercased running head, plus a flag set only for APA6Paper. It runs the
 * script once with no stream and ignores the result. The script works on whatever document is
 * active and does not open the paper's file itself.
 */
using System;
using MonoDevelop.MacInterop;
using CALDATRO.Client;
using static CALDATRO.Mac.PlatformExtensions;
using static CALDATRO.Model.Enums;

namespace CALDATRO.Mac.AppleScripts
{
	/// <summary>
	/// Add Table Of Contents
	/// </summary>
	public class TableOfContentsAdd : BaseAppleScript
	{

		#region Apple Script

		/// <summary>
		/// For format version 2, the script adds a section break after paragraph 13, writes a
		/// bookmarked "Table of Contents" heading and targets paragraph 16. For version 6, it
		/// rebuilds bmFirstPageTitle one paragraph lower, inserts the bookmarked heading just
		/// before it and targets the paragraph between them. Any other version returns before
		/// anything changes. If the document has no table of contents, TOC 1 to 5 get 24-point
		/// spacing and indents, and a new table is made at the target. Otherwise only page numbers
		/// are updated. When flagged and there is more than one section, every header is unlinked
		/// and sections after the first get the running head again.
		/// </summary>
		private const string source = @"
tell application ""@WordAppPath""

	set formatVersionID to @FormatVersionID

	if (formatVersionID = 2) then
	   --APA 6
		insert paragraph at the end of the text object of paragraph 13 of active document
		set myRange to text object of paragraph 14 of active document
		set myRange to collapse range myRange direction collapse start
		insert break at myRange break type section break next page


		set myRange to text object of paragraph 15 of active document
		set myRange to collapse range myRange direction collapse start
		select myRange


		set bmStart to myRange's start of content
		set content of myRange to ""Table of Contents""
		set bmEnd to bmStart + (count ""Table of Contents"")
		make new bookmark at active document with properties { name:""bmTOC"", start of bookmark:bmStart, end of bookmark:bmEnd }
		set style of myRange to ""APA Heading Center""
		set myRange to collapse range myRange direction collapse start
		insert paragraph at the end of the text object of paragraph 15 of active document
		set myRange to text object of paragraph 16 of active document
	else if (formatVersionID = 6) then
	   	--MLA 8
		--for MLA insert this right before the bmFirstPageTitle bookmark
		if exists (bookmark ""bmFirstPageTitle"" of active document) then

			set myDoc to active document
			set myRange to create range myDoc start 0 end(start of content of text object of bookmark ""bmFirstPageTitle"" of active document)
			set paragraphNum to(count paragraphs in myRange)

			insert paragraph at after text object of paragraph(paragraphNum) of active document

		   	set myRange to text object of paragraph(paragraphNum + 2) of active document
			set bmStart to myRange's start of content
			set bmEnd to(end of content of myRange) - 1

			make new bookmark at active document with properties { name:""bmFirstPageTitle"", start of bookmark:bmStart, end of bookmark:bmEnd }

			insert paragraph at the end of the text object of paragraph(paragraphNum) of active document
			insert paragraph at the end of the text object of paragraph(paragraphNum) of active document

		  	set myRange to text object of paragraph(paragraphNum + 1) of active document
		 	set myRange to collapse range myRange direction collapse start
			select myRange


			set bmStart to myRange's start of content
			set content of myRange to ""Table of Contents""


			set bmEnd to bmStart +(count ""Table of Contents"")
			make new bookmark at active document with properties { name: ""bmTOC"", start of bookmark: bmStart, end of bookmark: bmEnd}

			set style of myRange to ""MLA Heading Center""


			set myRange to collapse range myRange direction collapse start

			set myRange to text object of paragraph(paragraphNum + 2) of active document

	   end if
	else
		--we don't know how to handle this
	  return
	end if

	
	set tocCount to count of table of contents of active document
	
	if tocCount is equal to 0 then
		
		set line spacing of paragraph format of Word style ""TOC 1"" of active document to 24
		set line spacing of paragraph format of Word style ""TOC 2"" of active document to 24
		set line spacing of paragraph format of Word style ""TOC 3"" of active document to 24
		set line spacing of paragraph format of Word style ""TOC 4"" of active document to 24
		set line spacing of paragraph format of Word style ""TOC 5"" of active document to 24
		
		set indentOption to ""@IndentOption""

		--0 means indented, 1 means left align, have to set the style regardless
		if indentOption is equal to ""0"" then
			set paragraph format left indent of paragraph format of Word style ""TOC 1"" of active document to 0
			set paragraph format left indent of paragraph format of Word style ""TOC 2"" of active document to 12
			set paragraph format left indent of paragraph format of Word style ""TOC 3"" of active document to 24
			set paragraph format left indent of paragraph format of Word style ""TOC 4"" of active document to 36
			set paragraph format left indent of paragraph format of Word style ""TOC 5"" of active document to 48
		else
			set paragraph format left indent of paragraph format of Word style ""TOC 1"" of active document to 0
			set paragraph format left indent of paragraph format of Word style ""TOC 2"" of active document to 0
			set paragraph format left indent of paragraph format of Word style ""TOC 3"" of active document to 0
			set paragraph format left indent of paragraph format of Word style ""TOC 4"" of active document to 0
			set paragraph format left indent of paragraph format of Word style ""TOC 5"" of active document to 0
		end if

		make new table of contents at active document with properties {text object:myRange, use fields:false, use heading styles:true, lower heading level:@LowerHeadingLevel, upper heading level:@UpperHeadingLevel}		
	else
		update page numbers table of contents 1 of active document
	end if

	--if we have running head, we need to turn off link to previous and reset its content
	if @RefreshRunningHead then
		set secCount to count of sections of active document
			
			if secCount > 1 then

				repeat with n from 1 to count of sections of active document

					set thisHeader to get header section n of active document index header footer primary
					set link to previous of thisHeader to false
					
					if n > 1 then
						set content of text object of thisHeader to ""@RunningHead""
						set style of text object of thisHeader to ""APA Page Heading""
						
						make new page number at thisHeader with properties { alignment:align page number right }
						set show first page number of page number options of thisHeader to true
						
					end if
					
				end repeat
			end if
	end if

	save active document

end tell
";  
		#endregion

		/// <summary>
		/// Add Table Of Contents
		/// </summary>
		public static void Execute(Paper myPaper)
		{
			string myScriptCreate = TableOfContentsAdd.source;

			myScriptCreate = myScriptCreate.Replace("@WordAppPath", GetWordAppPath(App.Context.WordVersions));
			// The script compares this number with 2 and 6; any other ID ends the script without
			// changes.
			myScriptCreate = myScriptCreate.Replace("@FormatVersionID", myPaper.PaperFormatVersionID.ToString());

			// Both levels are inserted as bare integers into the new table's properties, so they
			// reach Word only when no table of contents exists yet.
			myScriptCreate = myScriptCreate.Replace("@LowerHeadingLevel", myPaper.TableOfContents.LowerHeadingLevel.ToString());
			myScriptCreate = myScriptCreate.Replace("@UpperHeadingLevel", myPaper.TableOfContents.UpperHeadingLevel.ToString());
			// The enum is cast to its integer before formatting, because the script compares the
			// text with "0". Zero gives stepped indents of 0, 12, 24, 36 and 48 points, and any
			// other value gives no indents.
			myScriptCreate = myScriptCreate.Replace("@IndentOption", ((int)myPaper.TableOfContents.IndentOption).ToString());

			// The running head is uppercased before escaping; backslashes are doubled before
			// quotes so the added escapes are not doubled again.
			myScriptCreate = myScriptCreate.Replace("@RunningHead", myPaper.RunningHead.ToUpper().Replace("\\", "\\\\").Replace("\"", "\\\""));//APA 6 dictates all caps in the running head of the TOC

			bool refreshRunningHead = false;

			// The flag depends on PaperType, not on the format version ID the script branches on.
			// Headers are rewritten only for APA6Paper, even when the document has more than one
			// section.
			if (myPaper.PaperType == PaperType.APA6Paper)
			{
				refreshRunningHead = true;
			}

			myScriptCreate = myScriptCreate.Replace("@RefreshRunningHead", refreshRunningHead.ToString());

			string successResult = RunScript(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name, myScriptCreate, null, "");
		}
	}
}
