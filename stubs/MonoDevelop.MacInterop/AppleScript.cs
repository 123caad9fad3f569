// A plain stand-in for macOS's AppleScript (MonoDevelop.MacInterop) and the Microsoft Word that runs the
// scripts, written for building and running the program on Linux: each script is appended to a transcript
// file, so what the program sent to Word can be read, and the answer is the empty string, as for a script
// that returns nothing (unless a test sets Answer).
using System;
using System.IO;

namespace MonoDevelop.MacInterop
{
    public static class AppleScript
    {
        private const string TranscriptVariable = "CALDATRO_APPLESCRIPT_TRANSCRIPT";

        private static readonly object _lock = new object();

        // When set, gives the answer to each script, as Word would for a test's document.
        public static Func<string, string> Answer { get; set; }

        private static string TranscriptPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable(TranscriptVariable);
                if (string.IsNullOrEmpty(path))
                {
                    string home = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
                    path = Path.Combine(home, "Library", "Application Support", "CALDATRO", "AppleScript.log");
                }
                return path;
            }
        }

        public static string Run(string source)
        {
            string path = TranscriptPath;
            lock (_lock)
            {
                string folder = Path.GetDirectoryName(Path.GetFullPath(path));
                if (!string.IsNullOrEmpty(folder))
                {
                    Directory.CreateDirectory(folder);
                }
                File.AppendAllText(path, "-- script --" + Environment.NewLine + source + Environment.NewLine);
            }

            Func<string, string> answer = Answer;
            return answer == null ? "" : (answer(source) ?? "");
        }
    }
}
