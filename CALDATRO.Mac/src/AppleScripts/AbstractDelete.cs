/*
 * Runs an AppleScript that, when the active Word document has a bmAbstractContainer bookmark,
 * deletes the text it spans. Without that bookmark the script does nothing, and in neither case
 * does it save the document.
 */
using System;

namespace CALDATRO.Mac.AppleScripts
{
    public class AbstractDelete : BaseAppleScript
    {

        private const string source = @"
tell application ""@WordAppPath""
	
	if exists (bookmark ""bmAbstractContainer"" of active document) then
		set myAbstract to text object of bookmark ""bmAbstractContainer"" of active document
		delete myAbstract
	end if
end tell
";

        public static void Execute()
        {
    
            string cmd = AbstractDelete.source.ToString();

			cmd = cmd.Replace("@WordAppPath", GetWordAppPath(PlatformExtensions.App.Context.WordVersions));

			RunScript(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType.Name, cmd);
        }
    }

}
