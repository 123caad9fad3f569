/*
 * Inserts a placeholder annotation paragraph directly after one reference in the active Word
 * document and selects it. The reference is found by its bmRef_ bookmark; if that bookmark is
 * missing, the script does nothing. The script styles the new text with the citation style's
 * Annotation style, re-creates bmReferences so the reference section ends after the added text,
 * and saves. After the script runs, Execute enables the add-annotations menu item.
 */
using System;
using Models = CALDATRO.Model;

namespace CALDATRO.Mac.AppleScripts
{
    public class AnnotationAdd : BaseAppleScript
    {

        /// <summary>
        /// newRefSecEnd moves the old section end forward by the placeholder's length plus one for
        /// the inserted paragraph mark. Making a bookmark again under the name bmReferences gives
        /// that name the widened span.
        /// </summary>
        private const string source = @"tell application ""@WordAppPath""
	
	if exists(bookmark ""bmRef_@ReferenceUniqueID"" of active document) then
	   	
		activate
		set refRange to text object of bookmark ""bmReferences"" of active document

		set refSecStart to refRange's start of content
		set refSecEnd to refRange's end of content

		set myRange to text object of bookmark ""bmRef_@ReferenceUniqueID"" of active document
		set myRange to collapse range myRange direction collapse end

		insert paragraph at myRange

		set myRange to move end of range myRange by a character item count 1
		set myRange to collapse range myRange direction collapse end
		set bmStart to myRange's start of content
		set content of myRange to ""Type your Annotation here. Your Annotation may include a summary, an assessment, and/or an evaluation for the Reference. Above all, be sure to follow your instructor's directions for the assignment.""
		set bmEnd to bmStart + (count ""Type your Annotation here. Your Annotation may include a summary, an assessment, and/or an evaluation for the Reference. Above all, be sure to follow your instructor's directions for the assignment."")
		set newRefSecEnd to refSecEnd + (bmEnd - bmStart) + 1

		set style of myRange to ""@FormatVersion Annotation""

		set myRange to create range active document start (bmStart) end(bmEnd)

		--extend the reference section bookmark to include the new annotation
		make new bookmark at active document with properties { name:""bmReferences"", start of bookmark:refSecStart, end of bookmark:newRefSecEnd }

		select myRange

		save active document
	end if
end tell
";

        public static void Execute(Models.Reference myRef)
        {

            string cmd = source.ToString();

			cmd = cmd.Replace("@WordAppPath", GetWordAppPath(PlatformExtensions.App.Context.WordVersions));
            // Hyphens are removed the same way RefreshReferences does when it names bmRef_
            // bookmarks, so both refer to the same bookmark; e.g. an ID a1-b2 gives bmRef_a1b2.
            cmd = cmd.Replace("@ReferenceUniqueID", ConvertUniqueID(myRef.ReferenceUniqueID));
            // The result is the prefix of the style name, e.g. an ID of 3 selects the style "MLA
            // Annotation".
            cmd = cmd.Replace("@FormatVersion", ConvertFormatVersionID(myRef.FormatVersionID));

            RunScript(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType.Name, cmd);

            PlatformExtensions.App.AddAnnotationsMenu.Enabled = true;

        }

        static string ConvertUniqueID(string uniqueID)
        {
            return uniqueID.Replace("-", "");
        }

        /// <summary>
        /// IDs 3 and 6 map to MLA; every other value, including 0, falls back to APA.
        /// </summary>
        static string ConvertFormatVersionID(int formatVersionID)
        {
            var style = "";

            switch (formatVersionID)
            {
                case 3:
                    style = "MLA";
                    break;
                case 6: //MLA-Old
                    style = "MLA";
                    break;
                default:
                    style = "APA";
                    break;
            }

            return style;
        }
    }

}
