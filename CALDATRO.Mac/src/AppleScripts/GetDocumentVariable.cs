/*
 * Opens the paper in Word and reads a named document variable. When the variable's value is
 * missing value, the script returns the marker Error:VariableNotFound. Otherwise it splits the
 * value on each "ù" and rejoins the pieces with "-PERRLASEP-", so every such character is replaced
 * before the text comes back. Execute turns both a null result and the marker into an empty
 * string.
 */
using MonoDevelop.MacInterop;
using CALDATRO.Model;

namespace CALDATRO.Mac.AppleScripts
{
	public class GetDocumentVariable: BaseAppleScript
	{
		//language=applescript
		private const string source = "tell application \"@WordAppPath\"\n\t\n\topen \"@FullFilePath\"\n\tactivate\n\t\n\tset varValue to variable value of variable \"@VariableName\" of active document\n\t\n\tif varValue is equal to missing value then\n\t\treturn \"Error:VariableNotFound\"\n\telse\n\t\tset AppleScript's text item delimiters to {\"ù\"}\n\t\tset newText to text items of varValue\n\t\tset AppleScript's text item delimiters to {\"-PERRLASEP-\"}\n\t\tset newText to newText as text\n\t\tset varValue to newText\n\t\t\n\t\treturn varValue as Unicode text\n\tend if\nend tell";

		public static string Execute(Paper myPaper, string variableName)
		{
			var docStream = GetDocumentStream(myPaper.FullFilePath);

			string source = GetDocumentVariable.source;
			source = source.Replace ("@WordAppPath", GetWordAppPath (PlatformExtensions.App.Context.WordVersions));
			source = source.Replace ("@FullFilePath", EscapeAppleScriptString (GetFilePathForWordVersion (PlatformExtensions.App.Context.WordVersions, myPaper.FullFilePath)));
			source = source.Replace ("@VariableName", EscapeAppleScriptString (variableName));

			var result = RunScript(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType.Name, source, docStream, myPaper.FileName);
			if (result == null)
				result = "";

			// Quotes are stripped first, so the marker comparison below sees the bare text.
			result = result.Replace ("\"", "");

			// A missing variable and an empty one both come back as an empty string, so callers
			// cannot tell them apart.
			if (result == "Error:VariableNotFound")
				return "";

			return result;
		}

		private static string EscapeAppleScriptString(string value)
		{
			if (value == null)
				return null;

			return value.Replace ("\\", "\\\\").Replace ("\"", "\\\"");
		}
	}
}
