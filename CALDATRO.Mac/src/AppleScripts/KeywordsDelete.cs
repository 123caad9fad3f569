/*
 * Removes the keywords line from the Abstract in the active Word document. The range deleted runs
 * from the start of bmKeywords to one character before the end of bmAbstractContainer, so the
 * container's last character stays. Both bookmarks must exist, and the document is not saved.
 */
using System;

namespace CALDATRO.Mac.AppleScripts
{
    public class KeywordsDelete : BaseAppleScript
    {

        private const string source = @"
tell application ""@WordAppPath""
	
	set abRange to text object of bookmark ""bmAbstractContainer"" of active document
	set keyRange to text object of bookmark ""bmKeywords"" of active document
	set myRange to collapse range keyRange direction collapse end
	set myRange to set range myRange start (start of content of keyRange) end ((end of content of abRange) - 1)
	
	delete myRange

end tell
";

        public static void Execute()
        {
            string cmd = KeywordsDelete.source.ToString();
            cmd = cmd.Replace("@WordAppPath", GetWordAppPath(PlatformExtensions.App.Context.WordVersions));

            RunScript(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType.Name, cmd);
        }
    }

}
