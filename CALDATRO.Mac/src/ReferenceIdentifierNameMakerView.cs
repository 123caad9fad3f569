/*
 * Defines the AppKit view class that holds the name-maker layout, registered for Objective-C. Both
 * native constructors call Initialize, which is empty, so any behaviour comes from its controller.
 */
using Foundation;
using System;
using Serilog;
using AppKit;
using CoreGraphics;
using CALDATRO.Model;

namespace CALDATRO.Mac
{
    [Register("ReferenceIdentifierNameMakerView")]
    public class ReferenceIdentifierNameMakerView : NSView
    {
        public ReferenceIdentifierNameMakerView(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public ReferenceIdentifierNameMakerView(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        private void Initialize()
        {
        }
    }
}
