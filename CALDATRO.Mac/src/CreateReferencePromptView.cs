/*
 * Custom view class for the create-reference prompt, registered with the Objective-C runtime so
 * its nib can instantiate it; both constructors only call an empty Initialize hook.
 */
using System;
using Foundation;
using AppKit;

namespace CALDATRO.Mac
{
    [Register("CreateReferencePromptView")]
    public class CreateReferencePromptView : NSView
    {
        #region Constructors

        public CreateReferencePromptView(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public CreateReferencePromptView(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        void Initialize()
        {
        }
        #endregion
    }
}
