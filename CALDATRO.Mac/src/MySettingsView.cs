/*
 * An AppKit view registered under its class name so the settings nib can instantiate it; both
 * constructors call an empty Initialize hook.
 */
using System;

using Foundation;
using AppKit;
using CoreGraphics;

namespace CALDATRO.Mac
{
    [Register ("MySettingsView")]
    public class MySettingsView : NSView
    {
        public MySettingsView (IntPtr handle) : base (handle)
        {
			Initialize();
        }

        [Export ("initWithCoder:")]
        public MySettingsView (NSCoder coder) : base (coder)
        {
			Initialize();
        }

		void Initialize()
		{

		}
    }
}
