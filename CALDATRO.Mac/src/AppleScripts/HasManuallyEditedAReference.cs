/*
 * Reports whether any reference bookmark in the Word document holds text different from the
 * paper's stored reference. Execute passes two parallel lists built from VisibleReferences: IDs
 * without hyphens, and plain texts. The script compares each bookmark whose name contains bmRef_
 * with the text at the same index as its ID. A bookmark counts as unedited when its text equals
 * the stored text, or when its text followed by one space equals it. The script's boolean reply is
 * parsed back into a bool.
 */
using System.Collections.Generic;
using CALDATRO.Engine;
using CALDATRO.Model;
using MonoDevelop.MacInterop;

namespace CALDATRO.Mac.AppleScripts
{
	public class HasManuallyEditedAReference : BaseAppleScript
	{
		//language=applescript
		private const string source =
		@"tell application ""@WordAppPath""
	
	activate 
	open ""@FullFilePath""
	set refIDs to {@ReferenceIDList}
	set refValues to {@ReferenceList}
	
	set hasEdited to false
	set allBookmarks to bookmarks of active document
	
	repeat with bmItem in allBookmarks
		
		--filter out the bookmarks for only the refs
		if (name of bmItem contains ""bmRef_"") then
			repeat with counter from 1 to count of refIDs
				
				set refID to item counter of refIDs
				set refValue to item counter of refValues
				
				--find the ref passed in for this bookmark
				if ""bmRef_"" & refID is equal to name of bmItem then
					set bmValue to content of text object of bmItem as string
					
					--compare bookmark value to db value
					if bmValue is not equal to refValue then
						if bmValue & "" "" is not equal to refValue then
							set hasEdited to true
						end if
					end if
					
				end if
				
			end repeat
			
		end if
	end repeat
	
	return hasEdited
end tell";

		public static bool Execute(Paper myPaper)
		{
			var docStream = GetDocumentStream(myPaper.FullFilePath);

			string source = HasManuallyEditedAReference.source;
			source = source.Replace ("@WordAppPath", GetWordAppPath (PlatformExtensions.App.Context.WordVersions));
			source = source.Replace ("@FullFilePath", EscapeAppleScriptString (GetFilePathForWordVersion (PlatformExtensions.App.Context.WordVersions, myPaper.FullFilePath)));
			source = source.Replace ("@ReferenceIDList", GetReferenceIDList(myPaper.VisibleReferences));
			source = source.Replace ("@ReferenceList", GetReferenceList(myPaper.VisibleReferences));

			var result = RunScript(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType.Name, source, docStream, myPaper.FileName);

			// Braces and double quotes are removed, leaving the bare true or false for
			// Convert.ToBoolean, which throws FormatException on anything else.
			var formattedResult = result.Replace ("{", "").Replace("}", "").Replace("\"","");

			return System.Convert.ToBoolean(formattedResult);
		}

		private static string EscapeAppleScriptString(string value)
		{
			if (value == null)
				return null;

			return value.Replace ("\\", "\\\\").Replace ("\"", "\\\"");
		}

		/// <summary>
		/// Hyphens are removed so that bmRef_ plus the ID matches the bookmark names in the
		/// document.
		/// </summary>
		private static string GetReferenceIDList(List<Reference> visibleReferences)
		{
			string list = "";
			foreach (Reference r in visibleReferences) {
				if (list.Length > 0)
					list += ", ";

				list += "\"" + r.ReferenceUniqueID.Replace ("-", "") + "\"";
			}

			return list;
		}

		private static string GetReferenceList(List<Reference> visibleReferences)
		{
			string list = "";
			foreach (Reference r in visibleReferences) {
				if (list.Length > 0)
					list += ", ";

				// The stored HTML value is turned into an attributed string and only its plain
				// text is used, so markup such as italic tags is not compared against the
				// bookmark's plain content.
				var nsString = PlatformExtensions.GetAttributedStringFromHtml (r.Value);
				var formattedReference = nsString.Value;

				list += "\"" + formattedReference.Replace ("\\", "\\\\").Replace ("\"", "\\\"").Trim() + "\"";
			}

			return list;
		}
	}
}
