using System;
using System.Reflection;
using MonoDevelop.MacInterop;
using CALDATRO.Client;
using static CALDATRO.Mac.PlatformExtensions;

namespace CALDATRO.Mac.AppleScripts
{
	/// <summary>
	/// Get the starting position of a given bookmark
	/// </summary>
	public class GetBookmarkPosition : BaseAppleScript
	{
		#region Apple Script

		/// <summary>
		/// Returns 0 when no bookmark has the name. If several bookmarks match, the start of the
		/// last one wins.
		/// </summary>
		private const string source = @"tell application ""@WordAppPath""
	
	open ""@FullFilePath""
	activate
	
	set bookmarkName to ""@BookmarkName""
	set bookmarkPos to 0
	
	set docBookmarks to bookmarks of active document
	repeat with bmItem in docBookmarks
		if (name of bmItem is equal to bookmarkName) then
			set bookmarkPos to start of content of text object of bmItem
		end if
	end repeat
	
	return bookmarkPos
end tell";

		#endregion

		/// <summary>
		/// Get the starting position of a given bookmark
		/// </summary>
		/// <returns>The bookmark position.</returns>
		/// <param name="myPaper">My paper.</param>
		/// <param name="bookmarkName">Bookmark name.</param>
		public static int Execute(Paper myPaper, string bookmarkName)
		{
			//make sure paper is open
			System.IO.Stream stream = BaseAppleScript.GetDocumentStream(myPaper.FullFilePath);

			//AppleScript to get bookmark position
			string myScript = GetBookmarkPosition.source;

			myScript = myScript.Replace("@WordAppPath", GetWordAppPath(App.Context.WordVersions));
			myScript = myScript.Replace("@FullFilePath", EscapeScriptText(myPaper.FullFilePath));
			myScript = myScript.Replace("@BookmarkName", EscapeScriptText(bookmarkName));

			// The stream from GetDocumentStream is handed to RunScript together with the paper's
			// file name.
			string txtResult = RunScript(MethodBase.GetCurrentMethod().DeclaringType.Name, myScript, stream, myPaper.FileName);

			try
			{
				// Output that is not an integer also yields 0, so 0 means not found, unparsable,
				// or a bookmark at the very start.
				return Convert.ToInt32(txtResult);
			}
			catch (Exception ex)
			{
				return 0;
			}


		}

		private static string EscapeScriptText(string text)
		{
			if (text == null)
			{
				return null;
			}

			return text.Replace("\\", "\\\\").Replace("\"", "\\\"");
		}


	}
}
