/*
 * Opens the paper in Word and returns the value of the named document property as text, with every
 * double quote removed.
 */
using MonoDevelop.MacInterop;
using CALDATRO.Model;

namespace CALDATRO.Mac.AppleScripts
{
	public class GetDocumentProperty: BaseAppleScript
	{
		//language=applescript
		private const string source =
		@"tell application ""@WordAppPath""
	
	open ""@FullFilePath""
	activate
	
	return value of document property ""@PropertyName"" of active document

end tell";
		public static string Execute(Paper myPaper, string name)
		{
			var docStream = GetDocumentStream(myPaper.FullFilePath);

			string source = GetDocumentProperty.source;
			source = source.Replace ("@WordAppPath", GetWordAppPath (PlatformExtensions.App.Context.WordVersions));
			source = source.Replace ("@FullFilePath", EscapeAppleScriptString (GetFilePathForWordVersion (PlatformExtensions.App.Context.WordVersions, myPaper.FullFilePath)));
			// The property name is escaped because it sits inside a quoted AppleScript literal.
			source = source.Replace ("@PropertyName", EscapeAppleScriptString (name));

			var result = RunScript(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType.Name, source, docStream, myPaper.FileName);
			// A null result becomes an empty string, so the Replace below cannot throw.
			if (result == null)
				result = "";

			// This removes all double quotes, including any that are part of the property value
			// itself.
			result = result.Replace ("\"", "");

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
