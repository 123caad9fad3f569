/*
 * Removes one reference's bookmarked text from the bmReferences section in the active Word
 * document. If the reference bookmark spans the whole section (same start, and an end equal or one
 * short), the section content becomes a single space instead of being deleted. Otherwise the
 * reference and the one character after it are deleted. If bmReferences no longer exists
 * afterwards, it is recreated empty at its old start.
 */
using System;
using CALDATRO.Model;
using static CALDATRO.Mac.PlatformExtensions;

namespace CALDATRO.Mac.AppleScripts
{
    public class ReferenceDelete : BaseAppleScript
    {

        private const string source = @"tell application ""@WordAppPath""
	
	activate
	
	set testString to ""bmRef_@ReferenceID""
	if exists(bookmark ""bmReferences"" of active document) then
	   set myRange to text object of bookmark ""bmReferences"" of active document
	   set refAreaStart to myRange's start of content
		set refAreaEnd to myRange's end of content
		
		if exists(bookmark testString of active document) then
		   	set bmRange to text object of bookmark testString of active document
		   	set refStart to bmRange's start of content
			set refEnd to bmRange's end of content
			
			if refAreaStart is equal to refStart then
				if refAreaEnd is equal to refEnd or refAreaEnd is equal to(refEnd + 1) then
				   set content of text object of bookmark ""bmReferences"" of active document to "" ""
				else
					set deleteRange to create range active document start(bmRange's start of content) end (bmRange's end of content) + 1
					delete deleteRange
				end if
			else
				set deleteRange to create range active document start(bmRange's start of content) end (bmRange's end of content) + 1
				delete deleteRange
			end if

			if not(exists (bookmark ""bmReferences"" of active document)) then
				make new bookmark at active document with properties { name:""bmReferences"", start of bookmark:refAreaStart, end of bookmark:(refAreaStart)}
			end if
		end if
	end if
	
	save active document
	
end tell";

        /// <summary>
        /// The script acts on whichever document is active and opens no file, so no stream or file
        /// name is passed.
        /// </summary>
        public static void Execute(Reference myReference)
        {
            var appleScriptSource = source;

            appleScriptSource = appleScriptSource.Replace("@WordAppPath", EscapeAppleScriptString(GetWordAppPath(PlatformExtensions.App.Context.WordVersions)));
            appleScriptSource = appleScriptSource.Replace("@ReferenceID", EscapeAppleScriptString(GetReferenceID(myReference)));

            RunScript(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name, appleScriptSource, null, "");
        }

        private static string EscapeAppleScriptString(string value)
        {
            return (value ?? "").Replace("\\", "\\\\").Replace("\"", "\\\"");
        }

        /// <summary>
        /// Hyphens are removed so the ID matches the bmRef_ bookmark names that ReferenceAdd
        /// creates.
        /// </summary>
        private static string GetReferenceID(Reference myReference)
        {
            return myReference.ReferenceUniqueID.Replace("-","");
        }
    }
}
