/*
 * Moves a reference's annotation, the text under its bmAnn_<id> bookmark, so it sits right after
 * the reference's own bmRef_<id> text, then tidies the bmReferences section and saves. Execute
 * fills the placeholders from the reference and the visible-reference count, runs the script under
 * the class name and re-enables AddAnnotationsMenu. When only one reference is visible, the script
 * just deletes the annotation bookmark and moves nothing. When bmAnn_<id> is absent, it does
 * nothing.
 */
using System;
using CALDATRO.Mac;
using CALDATRO.Model;
using CALDATRO.Engine;
using System.Reflection;

namespace CALDATRO.Mac.AppleScripts
{
	public class AnnotationMove: BaseAppleScript
	{
		/// <summary>
		/// Moving needs both bmAnn_&lt;id&gt; and bmRef_&lt;id&gt;. The annotation is cut with a
		/// simulated Cmd+X so the clipboard holds formatted text. It is then pasted as RTF just
		/// past a new paragraph inserted after the reference, with one retry before the script
		/// returns 'PasteError: TryAgain'. If the paste ends beyond the old section end,
		/// bmReferences is rebuilt out to curEnd plus the annotation length: end 500, curEnd 520
		/// and length 40 give 560. The cleanup walks paragraphs last to first, so a deletion never
		/// shifts one still to be visited. It deletes any paragraph under two characters or left
		/// empty once line and paragraph breaks are stripped, and ignores delete errors.
		/// </summary>
		private const string source = @"tell application ""@WordAppPath""

    set hasMultipleRefs to @HasMultipleRefs
    if exists (bookmark ""bmAnn_@ReferenceUniqueID"" of active document) then
        --if there are multiple refs, move everything around as needed
        if hasMultipleRefs then
            if exists(bookmark ""bmRef_@ReferenceUniqueID"" of active document) then
                set refRange to text object of bookmark ""bmReferences"" of active document

                set refSecStart to refRange's start of content
                set refSecEnd to refRange's end of content

                   set refHold to content of text object of bookmark ""bmRef_@ReferenceUniqueID"" of active document
                   set annHold to content of text object of bookmark ""bmAnn_@ReferenceUniqueID"" of active document
                set annRange to text object of bookmark ""bmAnn_@ReferenceUniqueID"" of active document                 
                
                set bmStart to annRange's start of content
                set bmEnd to bmStart + (count content of text object of bookmark ""bmAnn_@ReferenceUniqueID"" of active document)

                select text object of bookmark ""bmAnn_@ReferenceUniqueID"" of active document

                tell application ""/Applications/Microsoft Word.app"" to activate



                tell application ""System Events""


                tell process ""Microsoft Word.app""


                keystroke ""x"" using {command down}
                                    end tell
                                end tell

                set myRange to text object of bookmark ""bmRef_@ReferenceUniqueID"" of active document
                set myRange to collapse range myRange direction collapse end
                insert paragraph at myRange


                set myRange to move end of range myRange by a character item count 1
                set myRange to collapse range myRange direction collapse end                            
                
                try
                    paste special myRange data type paste rtf
                on error errMsg
                    try
                        paste special myRange data type paste rtf
                    on error anotherErrMsg
                        return ""PasteError: TryAgain""
                    end try
                end try
                
                set curEnd to myRange's end of content
            end if
            
            delete bookmark ""bmAnn_@ReferenceUniqueID"" of active document
            
            --reset the reference section bookmark if the new annotation is outside of it
            if curEnd is greater than refSecEnd then
                make new bookmark at active document with properties { name:""bmReferences"", start of bookmark:refSecStart, end of bookmark:(curEnd + (bmEnd - bmStart))}
            else
                make new bookmark at active document with properties { name:""bmReferences"", start of bookmark:refSecStart, end of bookmark:(refSecEnd)}
            end if
            
            set myRange to text object of bookmark ""bmReferences"" of active document
            set paragraphCounter to(count paragraphs in myRange)

            repeat
                if content of text object of paragraph paragraphCounter of myRange is equal to missing value then
                    set paraContent to ""0""
                else
                    set paraContent to content of text object of paragraph paragraphCounter of myRange as string
                end if
                
                if (count of paraContent) is less than 2 then
                    set paraContent to ""0""
                end if
                
                set AppleScript's text item delimiters to {return & linefeed, return, linefeed, character id 8233, character id 8232}
                set newText to text items of paraContent
                set AppleScript's text item delimiters to {""""}
                set newText to newText as text
                set paraContent to newText

                if paraContent is equal to ""0"" then
                    set paraStartPoint to start of content of the text object of paragraph paragraphCounter of myRange
                    set paraEndPoint to end of content of the text object of paragraph paragraphCounter of myRange
                    set paraRange to create range active document start paraStartPoint end paraEndPoint
                    
                    try
                        delete paraRange


                    on error errMsg number errorNumber
                        --if this bombs trying to delete, because Word is weird...let it be
                    end try
                end if


                set paragraphCounter to paragraphCounter - 1
                if paragraphCounter is equal to 0 then
                    exit repeat
                end if
            end repeat


            save active document
        else
            --if there's only one ref then no need to move anything, just remove the annotation bookmark
            delete bookmark ""bmAnn_@ReferenceUniqueID"" of active document
        end if
    end if


end tell
";

		/// <summary>
		/// visibleReferences defaults to 0, which HasMultipleRefs treats as several, so a caller
		/// that omits it always gets the move branch.
		/// </summary>
		public static void Execute(Reference myRef, Int32 visibleReferences = 0)
		{
			var myScript = source;

			myScript = myScript.Replace("@WordAppPath", GetWordAppPath(PlatformExtensions.App.Context.WordVersions));
			myScript = myScript.Replace("@ReferenceUniqueID", ConvertUniqueID(myRef.ReferenceUniqueID));
			// bool.ToString gives 'True' or 'False', which AppleScript reads as its boolean
			// literals because its keywords ignore case.
			myScript = myScript.Replace("@HasMultipleRefs", HasMultipleRefs(visibleReferences).ToString());

			// The script's return value, including the paste-error text, is not read here.
			RunScript(MethodInfo.GetCurrentMethod().DeclaringType.Name, myScript);

			PlatformExtensions.App.AddAnnotationsMenu.Enabled = true;
		}

		/// <summary>
		/// Strips hyphens only, to match the bookmark-name form the script looks up. A null ID
		/// throws.
		/// </summary>
		private static string ConvertUniqueID(string uniqueID)
		{
			return uniqueID.Replace("-", "");
		}

		/// <summary>
		/// Only a count of exactly 1 means a single reference. A count of 1 gives false, while 0, 2
		/// or a negative count give true.
		/// </summary>
		private static bool HasMultipleRefs(Int32 visibleRefs)
		{
			if (visibleRefs == 1)
			{
				return false;
			}

			return true;
		}
	}
}
