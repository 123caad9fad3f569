using System;
using CALDATRO.Client;
using static CALDATRO.Mac.PlatformExtensions;

namespace CALDATRO.Mac.AppleScripts
{
	/// <summary>
	/// Determines if the paper has a table of contents or not
	/// </summary>
	public class HasTableOfContents : BaseAppleScript
	{

		#region Apple Script

		/// <summary>
		/// Opening the file makes it the active document the count reads; the boolean comes back to
		/// the caller as text.
		/// </summary>
		private const string source = @"tell application ""@WordAppPath""
	
	open ""@FullFilePath""
	activate
	
	set tocCount to count of table of contents of active document
	if tocCount is equal to 0 then
		return false
	else
		return true
	end if

end tell";

		#endregion


		/// <summary>
		/// Determines if the paper has a table of contents or not
		/// </summary> 
		/// <returns><c>true</c>, if has table of contents was executed, <c>false</c> otherwise.</returns>
		/// <param name="myPaper">My paper.</param>
		public static bool Execute(Paper myPaper)
		{
			string myScript = HasTableOfContents.source;

			myScript = myScript.Replace("@WordAppPath", GetWordAppPath(App.Context.WordVersions));
			myScript = myScript.Replace("@FullFilePath", EscapeScriptText(GetFilePathForWordVersion(App.Context.WordVersions, myPaper.FullFilePath)));

			//AppleScript.Run will return a string value and not necessarily true or false
			return Convert.ToBoolean(MonoDevelop.MacInterop.AppleScript.Run(myScript).Replace("{", "").Replace("}", "").Replace("\"", ""));
		}

		private static string EscapeScriptText(string text)
		{
			if (text == null)
			{
				return null;
			}

			// Backslashes must be doubled before quotes are escaped, or the backslash added before
			// each quote would be doubled too.
			return text.Replace("\\", "\\\\").Replace("\"", "\\\"");
		}
	}
}
