/*
 * Reports whether the active Word document has a bmAbstractContainer bookmark, the range that
 * KeywordsAdd and KeywordsDelete work inside. Execute strips braces and quotes from the script's
 * returned text and parses it with Convert.ToBoolean.
 */
using System;

namespace CALDATRO.Mac.AppleScripts
{
    public class KeywordsCheck : BaseAppleScript
    {

        private const string source = @"
tell application ""@WordAppPath""
	if not (exists (bookmark ""bmAbstractContainer"" of active document)) then
		return false
	else
		return true
	end if
end tell
";

        public static bool Execute()
        {
            string cmd = KeywordsCheck.source.ToString();
            cmd = cmd.Replace("@WordAppPath", GetWordAppPath(PlatformExtensions.App.Context.WordVersions));

            var result = RunScript(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType.Name, cmd);

            //convert result to bool
            var hasKeywords = Convert.ToBoolean(result.Replace("{", "").Replace("}", "").Replace("\"", ""));

            return hasKeywords;

        }
    }

}
