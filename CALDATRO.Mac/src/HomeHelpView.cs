/*
 * Backs a Cocoa view registered with the Objective-C runtime as HomeHelpView; both native
 * constructors call an initialization hook that has no body.
 */
using System;

using Foundation;
using AppKit;

namespace CALDATRO.Mac
{
    [Register("HomeHelpView")]
    public class HomeHelpView : NSView
    {
        public HomeHelpView(IntPtr handle) : base (handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public HomeHelpView(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        void Initialize ()
        {
        }
    }
}
