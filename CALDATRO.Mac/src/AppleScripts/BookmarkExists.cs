/*
 * Asks Word whether the active document has a bookmark with the given name and returns the answer
 * as a bool. A stream for the paper's file and the paper's file name go to RunScript with the
 * script. The returned text is stripped of braces and quotes, and the text Exception maps to
 * false.
 */
using System;
using Models = CALDATRO.Model;

namespace CALDATRO.Mac.AppleScripts
{
    public class BookmarkExists : BaseAppleScript
    {

        private const string source = @"
tell application ""@WordAppPath""

	if not (exists (bookmark ""@BookmarkName"" of active document)) then
		return false
	else
		return true
	end if
end tell
";

        public static bool Execute(Models.Paper myPaper, string bookmarkName)
        {

			var fileStream = GetDocumentStream(myPaper.FullFilePath);

            var src = BookmarkExists.source.ToString();

			src = src.Replace("@WordAppPath", GetWordAppPath(PlatformExtensions.App.Context.WordVersions));
            src = src.Replace("@BookmarkName", bookmarkName);

			var result = RunScript(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType.Name, src, fileStream, myPaper.FileName);

            result = result.Replace("{", "");
            result = result.Replace("}", "");
            result = result.Replace("\"", "");

            if (result == "Exception")
            {
                return false;
            }

            return Convert.ToBoolean(result);
        }
    }

}
