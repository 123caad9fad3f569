/*
 * Adds a Keywords line at the end of the Abstract block in the active Word document. The script
 * inserts a paragraph one character before the end of the bmAbstractContainer range and writes a
 * "Keywords: " label there, marked by the bmKeywords bookmark, indented with spaces and set in
 * italics. After it comes a non-italic placeholder marked bmKeywordsDetail, which is left
 * selected. The bmAbstractContainer bookmark must already exist, which KeywordsCheck tests; the
 * script does not save.
 */
using System;

namespace CALDATRO.Mac.AppleScripts
{
    public class KeywordsAdd : BaseAppleScript
    {

		private const string source = @"
tell application ""@WordAppPath""
	set myRange to text object of bookmark ""bmAbstractContainer"" of active document
	set myRange to collapse range myRange direction collapse end
	set myRange to move end of range myRange by a character item count -1
	insert paragraph at myRange
	set bmStart to myRange's start of content
	set content of myRange to ""Keywords: ""
	set bmEnd to bmStart + (count ""Keywords: "")
	make new bookmark at active document with properties {name:""bmKeywords"", start of bookmark:bmStart, end of bookmark:bmEnd}
	set style of myRange to ""APA""
	insert text ""            "" at the beginning of myRange
	
	set myText to text object of bookmark ""bmKeywords"" of active document
	set myRange to set range myRange start (start of content of myText) end (end of content of myText)
	select myRange
	set italic of font object of myRange to true
	
	set myRange to text object of bookmark ""bmKeywords"" of active document
	insert text "" "" at the end of myRange
	set myRange to collapse range myRange direction collapse end
	set myRange to move end of range myRange by a character item count 1
	set myRange to set range myRange start (start of content of myRange) end ((end of content of myText) + 1)
	set italic of font object of myRange to false
	
	set bmStart to myRange's start of content
	set content of myRange to ""Type your Keywords here""
	set bmEnd to bmStart + (count ""Type your Keywords here"")
	make new bookmark at active document with properties { name:""bmKeywordsDetail"", start of bookmark:bmStart, end of bookmark:bmEnd}
	select text object of bookmark ""bmKeywordsDetail"" of active document

end tell
";

        public static void Execute()
        {
           
            string cmd = KeywordsAdd.source.ToString();
            cmd = cmd.Replace("@WordAppPath", GetWordAppPath(PlatformExtensions.App.Context.WordVersions));

            RunScript(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType.Name, cmd);

        }
    }
}
