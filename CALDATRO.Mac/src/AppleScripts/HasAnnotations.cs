/*
 * Reports whether the paper's bmReferences section holds any text in the '<default style>
 * Annotation' style. The script opens the paper, checks its bookmark names, searches only within
 * that section and saves the document only when it finds such text. Execute turns the script's
 * answer into a bool.
 */
using System;
using CALDATRO.Mac;
using CALDATRO.Model;
using CALDATRO.Engine;
using System.Reflection;

namespace CALDATRO.Mac.AppleScripts
{
	public class HasAnnotations: BaseAppleScript
	{
		/// <summary>
		/// Without a bmReferences bookmark the search is skipped and false comes back. Wrap stop
		/// keeps the find from wrapping past the section.
		/// </summary>
		private const string source = @"tell application ""@WordAppPath""
	
	activate 
	open ""@FullFilePath""	
	
	--see if our reference section already exists
	set myList to bookmarks of active document
	set doRefsExist to false

	repeat with bmItem in myList
		if name of bmItem contains ""bmReferences"" then set doRefsExist to true
	end repeat
	
	--if we have a reference section, make sure that we don't have any manual data entered
	set hasManualData to false
	
	if doRefsExist then
		
		set refBookmark to bookmark ""bmReferences"" of active document
		set refText to text object of refBookmark
		set refStart to refText's start of content
		set refEnd to refText's end of content
		set searchStart to refText's start of content
		set searchEnd to refText's end of content
		set searchRange to create range active document start(searchStart) end(searchEnd)

		select searchRange

		set selFind to find object of selection
		clear formatting selFind
		set style of selFind to ""@PaperFormat Annotation""
		execute find selFind find text """" wrap find find stop with find format and match forward
		if found of selFind is true then
			set hasManualData to true
		end if
	end if


	if hasManualData then
		save active document
	end if

	return hasManualData
	
end tell";

		public static Boolean Execute(Paper myPaper)
		{
			var myPaperFile = GetDocumentStream(myPaper.FullFilePath);
			var myScript = source;

			myScript = myScript.Replace("@WordAppPath", GetWordAppPath(PlatformExtensions.App.Context.WordVersions));
			myScript = myScript.Replace("@FullFilePath", EscapeAppleScriptString(GetFilePathForWordVersion(PlatformExtensions.App.Context.WordVersions, myPaper.FullFilePath)));
			myScript = myScript.Replace("@PaperFormat", EscapeAppleScriptString(myPaper.PaperTemplate.DefaultStyleName));

			var resultsString = RunScript(MethodInfo.GetCurrentMethod().DeclaringType.Name, myScript, myPaperFile, myPaper.FileName);
			// Braces and double quotes are stripped before parsing, so '{true}' becomes 'true'.
			// Convert.ToBoolean ignores case but throws FormatException on any other text.
			resultsString = resultsString.Replace("{", "").Replace("}", "").Replace("\"", "");
			var results = Convert.ToBoolean(resultsString);

			return results;
		}
	}
}
