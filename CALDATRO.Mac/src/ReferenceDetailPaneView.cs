/*
 * An NSView subclass registered with the Objective-C runtime as ReferenceDetailPaneView so a nib
 * can create it; both the handle and the coder constructors call Initialize, which is empty.
 */
using System;
using Foundation;
using AppKit;
using CoreGraphics;
using Serilog;
using CALDATRO.Client;
using CALDATRO.Model;

namespace CALDATRO.Mac
{
    [Register("ReferenceDetailPaneView")]
    public class ReferenceDetailPaneView : NSView
    {
        public ReferenceDetailPaneView(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public ReferenceDetailPaneView(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        private void Initialize()
        {
        }
    }
}
