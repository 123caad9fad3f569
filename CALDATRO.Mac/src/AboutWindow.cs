/*
 * A plain NSWindow subclass, registered with the Objective-C runtime as AboutWindow, that adds
 * nothing to the base window's unarchiving and nib-load handling.
 */
using AppKit;
using Foundation;
using Serilog;
using System;

namespace CALDATRO.Mac
{
    [Register("AboutWindow")]
    public class AboutWindow : NSWindow
    {
        public AboutWindow(IntPtr handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public AboutWindow(NSCoder coder) : base(coder)
        {

        }

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
        }
    }
}
