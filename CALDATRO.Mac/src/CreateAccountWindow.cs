/*
 * An NSWindow registered under the Objective-C name CreateAccountWindow, with the handle and
 * nib-decoding constructors AppKit needs to create it; it adds no behavior.
 */
using System;

using Foundation;
using AppKit;
using CALDATRO.Client;

namespace CALDATRO.Mac
{
    [Register("CreateAccountWindow")]
    public class CreateAccountWindow : NSWindow
    {
        public CreateAccountWindow(IntPtr handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public CreateAccountWindow(NSCoder coder) : base(coder)
        {
        }

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
        }
    }
}
