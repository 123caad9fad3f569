/*
 * Defines an AppKit view registered for Objective-C under its own name. Both native constructors
 * call Initialize, which is empty, so the view adds no behaviour.
 */
using Foundation;
using System;
using Serilog;
using AppKit;
using CoreGraphics;
using CALDATRO.Model;

namespace CALDATRO.Mac
{
    [Register("ReferenceTipView")]
    public class ReferenceTipView : NSView
    {
        public ReferenceTipView(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public ReferenceTipView(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        private void Initialize()
        {
        }
    }
}
