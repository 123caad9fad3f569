using System;
using MonoDevelop.MacInterop;
using Foundation;
using AppKit;
using System.Xml.Serialization;
using CALDATRO.Client;
using static CALDATRO.Mac.PlatformExtensions;

namespace CALDATRO.Mac.AppleScripts
{
	/// <summary>
	/// Get the value within a bookmark
	/// </summary>
	public class GetBookmarkValue : BaseAppleScript
	{
		#region Apple Script

		/// <summary>
		/// Returns an empty string for a bookmark with no content, and "Error:BookmarkNotFound"
		/// when no bookmark has the name.
		/// </summary>
		private const string source = @"tell application ""@WordAppPath""
	
	open ""@FullFilePath""
	activate
	
	set thisBookmark to missing value
	set foundBookmark to false
	set allBookmarks to bookmarks of active document
	
	repeat with bmItem in allBookmarks
		if (name of bmItem is equal to ""@BookmarkName"") then
			set thisBookmark to bookmark ""@BookmarkName"" of active document
			set foundBookmark to true
		end if
	end repeat
	
	if foundBookmark = true then
		if content of text object of thisBookmark is equal to missing value then
			return """"
		else
			return content of text object of thisBookmark
		end if
	else
		return ""Error:BookmarkNotFound""
	end if

end tell";

		#endregion

		/// <summary>
		/// Get the value within a bookmark
		/// </summary>
		/// <returns>The bookmark value.</returns>
		/// <param name="myPaper">My paper.</param>
		/// <param name="name">Name.</param>
		public static string Execute(Paper myPaper, string name)
		{
			//AppleScript to get bookmark value
			string successResult;
			string myScript = GetBookmarkValue.source;

			//open the document if needed
			GetDocumentStream(myPaper.FullFilePath);

			myScript = myScript.Replace("@WordAppPath", GetWordAppPath(App.Context.WordVersions));
			myScript = myScript.Replace("@FullFilePath", EscapeScriptText(GetFilePathForWordVersion(App.Context.WordVersions, myPaper.FullFilePath)));
			myScript = myScript.Replace("@BookmarkName", EscapeScriptText(name));

			// Runs through AppleScript.Run directly, not RunScript, so no document stream is
			// involved.
			successResult = MonoDevelop.MacInterop.AppleScript.Run(myScript);

			// Removes every double quote, including any inside the bookmark text, not only the
			// ones around the result.
			successResult = successResult.Replace("\"", "");

			// A missing bookmark and an empty one both come back as an empty string.
			if (successResult == "Error:BookmarkNotFound")
			{
				//this might be okay if this is a new APA 7 paper
				return "";
			}

			return successResult;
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
