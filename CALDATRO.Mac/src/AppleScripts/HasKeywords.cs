/*
 * Opens the paper's file in Word and reports whether the active document then has a bmKeywords
 * bookmark. Before the path is placed in the script's quoted open command, it is adapted to the
 * Word version and escaped.
 */
using System;
using Models = CALDATRO.Model;

namespace CALDATRO.Mac.AppleScripts
{
    public class HasKeywords : BaseAppleScript
    {

        private const string source = @"tell application ""@WordAppPath""
	activate
	open ""@FullFilePath""

	if exists(bookmark ""bmKeywords"" of active document) then
		return true
	else
		return false
	end if

end tell";

        public static bool Execute(Models.Paper myPaper)
        {
            var source = HasKeywords.source.ToString();

            source = source.Replace("@WordAppPath", GetWordAppPath(PlatformExtensions.App.Context.WordVersions));
            source = source.Replace("@FullFilePath", EscapeAppleScriptString(GetFilePathForWordVersion(PlatformExtensions.App.Context.WordVersions, myPaper.FullFilePath)));

            var result = RunScript(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType.Name, source);

            //convert result to bool
            var hasKeywords = Convert.ToBoolean(result.Replace("{", "").Replace("}", "").Replace("\"", ""));

            return hasKeywords;
        }
    }

}
