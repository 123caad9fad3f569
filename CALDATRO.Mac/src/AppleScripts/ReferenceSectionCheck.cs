using System;
using System.Linq;
using CALDATRO.Mac;
using CALDATRO.Model;
using CALDATRO.Engine;
using System.Reflection;

namespace CALDATRO.Mac.AppleScripts
{
	public class ReferenceSectionCheck: BaseAppleScript
	{
		/// <summary>
		/// Finds the first section whose text starts with the 10 characters "References". If
		/// bmReferences ends somewhere else, the script re-creates it under the same name, from its
		/// current start to that section's end. When no section matches, secEnd stays 0 and is
		/// treated as nothing to do.
		/// </summary>
		private const string source = @"tell application ""@WordAppPath""
		activate
		open ""@PaperPath""

		--if there's no ref section, abort and the other scripts will take care of it
		if exists(bookmark ""bmReferences"" of active document) then
			set refBookmark to bookmark ""bmReferences"" of active document
		else
			return
		end if


		set myDoc to active document
		set refRange to text object of refBookmark
		set refStart to refRange's start of content
		set refEnd to refRange's end of content


		set sectionCount to the count of sections of active document

		repeat with counter from 1 to sectionCount
			set thisSection to section counter of active document
			set sectionText to text object of section counter of active document
			set sectionContent to content of text object of thisSection
			set secStart to 0
			set secEnd to 0
			if (text 1 thru 10 of sectionContent) is equal to ""References"" then
				set secStart to sectionText's start of content
				set secEnd to sectionText's end of content
				exit repeat
			 end if

		end repeat

		--if the reference section and bookmark end at the same point, do nothing
		if secEnd is equal to refEnd or secEnd is equal to 0 then
			return
		end if

		make new bookmark at active document with properties { name: ""bmReferences"", start of bookmark: refStart, end of bookmark: secEnd}

		save active document

end tell";

		/// <summary>
		/// The script text is filled in before the paper type is checked, but citation-only papers
		/// return without running it.
		/// </summary>
		public static void Execute(Paper myPaper)
		{
			var myScript = source;

			myScript = myScript.Replace("@WordAppPath", GetWordAppPath(PlatformExtensions.App.Context.WordVersions));
			myScript = myScript.Replace("@PaperPath", EscapeAppleScriptString(GetFilePathForWordVersion(PlatformExtensions.App.Context.WordVersions, myPaper.FullFilePath)));

			if (myPaper.PaperTemplate.PaperType == CALDATRO.Model.Enums.PaperType.Citation ||
				myPaper.PaperTemplate.PaperType == CALDATRO.Model.Enums.PaperType.OffTemplateCitation)
			{
				//there's no ref section in citation only papers, so don't bother
				return;
			}

			// Only the class name and script are passed here; no document stream or file name.
			RunScript(MethodInfo.GetCurrentMethod().DeclaringType.Name, myScript);
		}
	}
}
