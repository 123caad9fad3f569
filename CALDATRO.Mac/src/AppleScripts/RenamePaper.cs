/*
 * Saves a paper under a new path through Word. Both paths are converted for the installed Word
 * version and escaped into quoted AppleScript strings. The script opens the old file and saves the
 * active document under the new file name. RunScript receives the old file's stream and the old
 * path.
 */
using System;
using System.IO;
using System.Reflection;
using Serilog;

namespace CALDATRO.Mac.AppleScripts {
	public class RenamePaper : BaseAppleScript {

		private const string source = "tell application \"@WordAppPath\"\n\tactivate \n\topen \"@OldPaper\"\n\tsave as active document file name (\"@NewPaper\")\nend tell";

		public static void Execute(string oldPaper, string newPaper) {
			Stream docStream = GetDocumentStream(oldPaper);
			string myScript = source;

			myScript = myScript.Replace("@WordAppPath", GetWordAppPath(PlatformExtensions.App.Context.WordVersions));
			myScript = myScript.Replace("@OldPaper", EscapeAppleScriptString(GetFilePathForWordVersion(PlatformExtensions.App.Context.WordVersions, oldPaper)));
			myScript = myScript.Replace("@NewPaper", EscapeAppleScriptString(GetFilePathForWordVersion(PlatformExtensions.App.Context.WordVersions, newPaper)));

			RunScript(MethodInfo.GetCurrentMethod().DeclaringType.Name, myScript, docStream, oldPaper);
		}

		private static string EscapeAppleScriptString(string value) {
			if(value == null){
				return null;
			}

			return value.Replace("\\", "\\\\").Replace("\"", "\\\"");
		}

	}
}
