/*
 * Starts AppKit, installs an AppDelegate as the application delegate, then runs the event loop.
 */
using AppKit;

namespace CALDATRO.Mac
{
	static class MainClass
	{
		static void Main(string[] args)
		{
			NSApplication.Init();
			NSApplication.SharedApplication.Delegate = new AppDelegate();
			NSApplication.Main(args);
		}
	}
}
