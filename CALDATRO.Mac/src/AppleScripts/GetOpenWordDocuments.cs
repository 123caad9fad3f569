/*
 * Lists the POSIX paths of documents open in Word without launching Word. The script first asks
 * System Events for a process named Microsoft Word and returns an empty string if there is none.
 * Otherwise it builds a colon-separated path for each open document, removes the startup disk name
 * and its colon, and joins the paths with return characters. Execute turns these into slash paths.
 */
using System.Collections.Generic;
using MonoDevelop.MacInterop;
using CALDATRO.Model;
using System;
using CALDATRO.Engine;

namespace CALDATRO.Mac.AppleScripts
{
	public class GetOpenWordDocuments: BaseAppleScript
	{
		//language=applescript
		private const string source = "set processIsRunning to true\n\n--make sure Word is even running before we check the documents..we don't won't to open Word unless we have to\ntell application \"System Events\"\n\tset runningProcesses to processes whose name is \"Microsoft Word\"\nend tell\nif runningProcesses is {} then set processIsRunning to false\n\nif processIsRunning is false then\n\treturn \"\"\nend if\n\n--get the startup disk name\ntell application \"Finder\" to set volname to name of startup disk\nset openDocuments to \"\"\n\ntell application \"Microsoft Word\"\n\t\n\tset openDocs to documents\n\t\n\trepeat with thisDoc in openDocs\n\t\tset filePath to path of thisDoc & \":\" & name of thisDoc as string\n\t\t\n\t\t--replace the HD Name\n\t\tset AppleScript's text item delimiters to {volname & \":\"}\n\t\tset newText to text items of filePath\n\t\tset AppleScript's text item delimiters to {\"\"}\n\t\tset filePath to newText as text\n\t\t\n\t\tif length of openDocuments is not 0 then\n\t\t\tset openDocuments to openDocuments & return\n\t\tend if\n\t\t\n\t\tset openDocuments to openDocuments & filePath\n\t\t\n\tend repeat\n\t\nend tell\n\nreturn openDocuments";

		public static List<string> Execute()
		{
			var result = RunScript(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType.Name, source, null, "");
			// An empty result means Word is not running or has no documents open, and gives an
			// empty list.
			if (result == "")
				return new List<string> ();

			result = result.Replace ("\"", "");
			// Colons become slashes: Users:x:Paper.docx becomes Users/x/Paper.docx, and the loop
			// below prefixes a slash to give /Users/x/Paper.docx.
			result = result.Replace (":", "/");

			// The script separates paths with return, which is \r, and empty entries are dropped.
			List<string> paths = new List<string> ((result.Split (new [] { "\r" }, StringSplitOptions.RemoveEmptyEntries)));
			for (int i = 0; i < paths.Count; i++) {
				paths [i] = "/" + paths [i];
			}

			return paths;
		}
	}
}
