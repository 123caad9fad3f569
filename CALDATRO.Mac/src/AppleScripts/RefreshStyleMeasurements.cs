/*
 * Runs a Finder AppleScript that reads the desktop window's bounds. If that fails with an error
 * naming the desktop window's bounds, it deletes Finder's CreateDesktop preference and restarts
 * Finder; any other error is raised again. No Word document is involved.
 */
namespace CALDATRO.Mac.AppleScripts
{
    public class EnableDesktop : BaseAppleScript {

        private const string source = @"tell application ""Finder""
			try
				set screenResolution to bounds of window of desktop
			on error errStr number errorNumber
				--catch this for people with their desktops disabled
				if errStr contains ""bounds"" and errStr contains ""window"" and errStr contains ""of desktop"" then
					do shell script ""defaults delete com.apple.finder CreateDesktop;killall Finder""
				else
					error errStr number errorNumber
				end if
			end try
		end tell";

        public static void Execute() {

            string cmd = EnableDesktop.source.ToString();

            RunScript(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType.Name, cmd);
        }
    }
}
