/*
 * Removes a reference's annotation from the open document. The script selects the bmRef_<id>
 * bookmark, finds the next run of text styled '<format> Annotation' and deletes that run. Execute
 * fills the placeholders, runs the script under the class name and then re-enables
 * AddAnnotationsMenu. Nothing is deleted when the bookmark is missing or no styled run is found.
 */
using System;
using CALDATRO.Mac;
using CALDATRO.Model;
using CALDATRO.Engine;
using System.Reflection;

namespace CALDATRO.Mac.AppleScripts
{
	public class AnnotationDelete: BaseAppleScript
	{
		/// <summary>
		/// Wrap continue lets the find run past the document end and resume from the start, so the
		/// deleted run can lie before the reference if none follows it.
		/// </summary>
		private const string source = @"tell application ""@WordAppPath""
	
	if exists (bookmark ""bmRef_@ReferenceUniqueID"" of active document) then
		set refHold to content of text object of bookmark ""bmRef_@ReferenceUniqueID"" of active document
		select bookmark ""bmRef_@ReferenceUniqueID"" of active document
		set annHold to """"
		
		set selFind to find object of selection
		clear formatting selFind
		set style of selFind to ""@PaperFormat Annotation""
		execute find selFind find text """" wrap find find continue with find format and match forward
		
		if found of selFind is true then
			set annRange to create range active document start(start of content of text object of selection) end(end of content of text object of selection)
			set myRange to create range active document start(start of content of text object of selection) end(end of content of text object of selection)
			set myRange to collapse range myRange direction collapse start
			set myRange to move end of range myRange by a character item count -1
			
			select myRange

			set annStart to annRange's start of content
			set annEnd to annRange's end of content
			
			set annRange to create range active document start(annStart) end(annEnd)

			delete annRange
			
		end if
	end if
	
end tell";

		public static void Execute(Reference myRef)
		{
			var myScript =source;

			myScript = myScript.Replace("@WordAppPath", GetWordAppPath(PlatformExtensions.App.Context.WordVersions));
			myScript = myScript.Replace("@ReferenceUniqueID", ConvertUniqueID(myRef.ReferenceUniqueID));
			myScript = myScript.Replace("@PaperFormat", ((CALDATRO.Model.Enums.PaperFormatType)myRef.FormatID).ToString());

			RunScript(MethodInfo.GetCurrentMethod().DeclaringType.Name, myScript);

			PlatformExtensions.App.AddAnnotationsMenu.Enabled = true;
		}

		private static string ConvertUniqueID(string uniqueID)
		{
			// Only hyphens are removed, so 'ab-12' becomes 'ab12', the form the script splices
			// into bmRef_ names. A null ID throws.
			return uniqueID.Replace("-", "");
		}
	}
}
