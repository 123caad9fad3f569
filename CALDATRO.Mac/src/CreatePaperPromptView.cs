/*
 * Defines an AppKit view that Objective-C can create by its registered name. Both native
 * constructors call Initialize, which is empty, so the view has no behaviour of its own.
 */
using Foundation;
using System;
using Serilog;
using AppKit;
using CoreGraphics;
using CALDATRO.Model;

namespace CALDATRO.Mac
{
    [Register("CreatePaperPromptView")]
    public class CreatePaperPromptView : NSView
    {
        public CreatePaperPromptView(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public CreatePaperPromptView(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        private void Initialize()
        {
        }
    }
}
