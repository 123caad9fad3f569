using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using AppKit;
using CALDATRO.Mac;
using Foundation;

namespace CALDATRO.Tests
{
    // What a user does that a click on an outlet can't do, and what the program does in the background.
    internal static class JobSteps
    {
        // The Return key ending the editing of a text field.
        public static void PressReturn(NSTextField field)
        {
            // 16 is the text-movement code AppKit uses for Return.
            field.DidEndEditing(NSNotification.FromName("NSControlTextDidEndEditingNotification", field,
                NSDictionary.FromObjectAndKey(NSNumber.FromInt32(16), new NSString("NSTextMovement"))));
        }

        // How many lines of the program's log hold the text.
        public static int LogCount(string text)
        {
            // The log path belongs to the running program's own debug log.
            string path = ((DebugLog)PlatformExtensions.App.Context.DebugLog).LogPath;
            if (!File.Exists(path))
            {
                // A log that doesn't exist yet counts as no lines.
                return 0;
            }
            // Opened with FileShare.ReadWrite, so it can be read while the program still has the
            // log open for writing.
            using (StreamReader reader = new StreamReader(new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
            {
                return reader.ReadToEnd().Split('\n').Count(line => line.Contains(text));
            }
        }

        // Waits for a sync started in the background (after a sign-in) to log its summary.
        public static void WaitForSync(int syncsBefore)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (LogCount("Sync-Summary") <= syncsBefore)
            {
                if (watch.Elapsed > TimeSpan.FromSeconds(20))
                {
                    throw new TimeoutException("The sync did not finish.");
                }
                Thread.Sleep(20);
            }
        }
    }
}
