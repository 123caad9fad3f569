/*
 * Builds an AppleScript that inserts an Abstract page into the active Word document, then runs it.
 * The script first deletes any text still under a bmAbstractContainer bookmark. It then adds a
 * next-page section break, writes an "Abstract" heading and a placeholder paragraph, and marks
 * them with the bmAbstract, bmAbstractContainer and bmAbstractDetails bookmarks. For academic
 * papers, when there is more than one section, it then unlinks each section's primary header and
 * writes the running head and a right-aligned page number into every header after the first. It
 * saves the document at the end.
 */
using System;
using Models = CALDATRO.Model;

namespace CALDATRO.Mac.AppleScripts
{
    public class AbstractAdd : BaseAppleScript
    {

        /// <summary>
        /// Script template whose @ tokens Execute fills in by plain text replacement. Its section
        /// numbers are fixed. Without a table of contents, the break goes at the end of section 1
        /// and the heading and body land in the new section 2; with one, the break follows section
        /// 2 and the new content fills section 3. bmAbstractContainer spans that whole new section,
        /// and this is the range AbstractDelete, KeywordsAdd and KeywordsDelete later act on.
        /// </summary>
        private const string source = @"
tell application ""@WordAppPath""
	
--remove existing Abstract in case it was left behind somehow
	if exists (bookmark ""bmAbstractContainer"" of active document) then
		set myAbstract to text object of bookmark ""bmAbstractContainer"" of active document
		delete myAbstract
	end if

	set tocCount to count of table of contents of active document
	
	if tocCount is equal to 0 then
		set myRange to text object of section 1 of active document
		set myRange to collapse range myRange direction collapse end
		set myRange to move end of range myRange by a character item count -1
		insert break at myRange break type section break next page
		set myRange to move end of range myRange by a character item count 1
		set myRange to collapse range myRange direction collapse end

		select myRange

		set bmStart to myRange's start of content
		set content of myRange to ""Abstract""
		set bmEnd to bmStart + (count ""Abstract"")
		make new bookmark at active document with properties { name:""bmAbstract"", start of bookmark:bmStart, end of bookmark:bmEnd }
set style of myRange to ""APA Heading Center Included In TOC""
		
		set myRange to text object of section 2 of active document
		set myRange to collapse range myRange direction collapse end
		set myRange to move end of range myRange by a character item count -1
		insert paragraph at myRange
		insert paragraph at myRange


		set myRange to text object of section 2 of active document
		set bmStart to myRange's start of content
		set bmEnd to myRange's end of content
		make new bookmark at active document with properties { name:""bmAbstractContainer"", start of bookmark:bmStart, end of bookmark:bmEnd }
		select myRange
		select text object of bookmark ""bmAbstractContainer"" of active document

		set myRange to text object of section 2 of active document
		set myRange to collapse range myRange direction collapse end
		set myRange to move end of range myRange by a character item count -2
		set bmStart to myRange's start of content
		set content of myRange to ""Type your Abstract here""
		set bmEnd to bmStart + (count ""Type your Abstract here"")
		make new bookmark at active document with properties { name:""bmAbstractDetails"", start of bookmark:bmStart, end of bookmark:bmEnd }
		set style of myRange to ""APA Abstract""
		select text object of bookmark ""bmAbstractDetails"" of active document
	else
		set myRange to text object of section 2 of active document
		set myRange to collapse range myRange direction collapse end
		set myRange to move end of range myRange by a character item count -1
		insert break at myRange break type section break next page
		set myRange to move end of range myRange by a character item count 1
		set myRange to collapse range myRange direction collapse end

		select myRange

		set bmStart to myRange's start of content
		set content of myRange to ""Abstract""
		set bmEnd to bmStart + (count ""Abstract"")
		make new bookmark at active document with properties { name:""bmAbstract"", start of bookmark:bmStart, end of bookmark:bmEnd }
		set style of myRange to ""APA Heading Center Included In TOC""
		
		set myRange to text object of section 3 of active document
		set myRange to collapse range myRange direction collapse end
		set myRange to move end of range myRange by a character item count -1
		insert paragraph at myRange
		insert paragraph at myRange


		set myRange to text object of section 3 of active document
		set bmStart to myRange's start of content
		set bmEnd to myRange's end of content
		make new bookmark at active document with properties { name:""bmAbstractContainer"", start of bookmark:bmStart, end of bookmark:bmEnd }
		select myRange
		select text object of bookmark ""bmAbstractContainer"" of active document

		set myRange to text object of section 3 of active document
		set myRange to collapse range myRange direction collapse end
		set myRange to move end of range myRange by a character item count -2
		set bmStart to myRange's start of content
		set content of myRange to ""Type your Abstract here""
		set bmEnd to bmStart + (count ""Type your Abstract here"")
		make new bookmark at active document with properties { name:""bmAbstractDetails"", start of bookmark:bmStart, end of bookmark:bmEnd }
		set style of myRange to ""APA Abstract""
		select text object of bookmark ""bmAbstractDetails"" of active document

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

        public static void Execute(Models.Paper myPaper)
        {

        	// Strings are immutable, so each Replace below returns a new string and the constant
        	// template is never altered.
        	var source = AbstractAdd.source.ToString();

			// The Word application path for the configured versions goes inside a quoted tell
			// statement.
			source = source.Replace("@WordAppPath", GetWordAppPath(PlatformExtensions.App.Context.WordVersions));
			// RunningHead must not be null, since it is upper-cased first. Backslashes are doubled
			// before quotes are escaped, so the backslashes added for quotes are not doubled
			// again; e.g. My "Head" becomes MY \"HEAD\" inside the AppleScript string.
			source = source.Replace("@RunningHead", myPaper.RunningHead.ToUpper().Replace("\\", "\\\\").Replace("\"", "\\\""));

            // Only academic papers get their headers rewritten; other paper types leave headers as
            // they are.
            bool includeRunningHead = false;

            if (myPaper.PaperType == Enums.PaperType.AcademicPaper)
            {
                includeRunningHead = true;
            }

            // bool.ToString gives True or False, which the script reads as its boolean literal.
            // The token @RunningHead does not occur inside @RefreshRunningHead, so the earlier
            // replacement leaves this token intact.
            source = source.Replace("@RefreshRunningHead", includeRunningHead.ToString());

            // GetCurrentMethod reflects on Execute at run time, so the name passed with the script
            // is AbstractAdd.
            RunScript(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType.Name, source);
        }


    }
}
