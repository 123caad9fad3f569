/*
 * Lists the references cited in the paper open in Word. The script returns the names of all
 * bookmarks containing bmRef_, and Execute turns that AppleScript list text into hyphenated
 * reference ids.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using CALDATRO.Client;
using CALDATRO.Model;

namespace CALDATRO.Mac.AppleScripts
{
	public class GetReferencesInPaper : BaseAppleScript
	{
		const string source = @"tell application ""@WordAppPath""
	
	--get the bookmarks in the document
	activate 
	open ""@PaperPath""	
	set myList to bookmarks of active document
	
	set refList to {}
	repeat with bmItem in myList
		
		if (name of bmItem contains ""bmRef_"") then
			copy name of bmItem to end of refList
		end if
	end repeat
	
	return refList
end tell";
		
		public static List<string> Execute (Paper myPaper)
		{
			//get the stream for the current document
			var documentStream = GetDocumentStream (myPaper.FullFilePath);
			
			//build the script for any word version
			var applescriptSource = source;
			applescriptSource = applescriptSource.Replace ("@WordAppPath", GetWordAppPath (PlatformExtensions.App.Context.WordVersions));
			applescriptSource = applescriptSource.Replace ("@PaperPath", EscapeAppleScriptString (GetFilePathForWordVersion (PlatformExtensions.App.Context.WordVersions, myPaper.FullFilePath)));

			var result = BaseAppleScript.RunScript (MethodBase.GetCurrentMethod ().DeclaringType.Name, applescriptSource, documentStream, myPaper.FileName);

			// A result such as {"bmRef_x", "bmRef_y"} loses its braces and quotes and is split on
			// commas. An empty list leaves one empty entry, which the parse below drops.
			var resultList = result.Replace ("{", "").Replace ("}", "").Replace ("\"", "").Split (',').Select (p => p.Trim ()).ToList ();
			
			List<string> newResultList = new List<string> ();
			foreach (var v in resultList) {
				//we return a string guid and strip off the bmRef_ bookmark prefix
				Guid result1;
				// Guid.TryParse accepts the 32-digit form without hyphens and ToString returns the
				// hyphenated form. Names that do not parse are skipped.
				if (Guid.TryParse (v.Replace ("bmRef_", ""), out result1))
					newResultList.Add (result1.ToString ());
			}
			
			return newResultList;
		}

	}
}
