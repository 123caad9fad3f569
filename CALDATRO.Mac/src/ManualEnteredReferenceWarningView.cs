/*
 * Backs the view that ManualEnteredReferenceWarningView's nib names. Both the native-handle and
 * archive constructors end in an empty Initialize hook, so all of the view's setup is in its nib
 * and controller.
 */
using System;

using Foundation;
using AppKit;
using CALDATRO.Mac.AppleScripts;

namespace CALDATRO.Mac
{
    [Register("ManualEnteredReferenceWarningView")]
    public partial class ManualEnteredReferenceWarningView : NSView
    {
        #region Constructors

        public ManualEnteredReferenceWarningView(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public ManualEnteredReferenceWarningView(NSCoder coder) : base(coder)
        {
            Initialize();
        }
        void Initialize()
        {

        }

        #endregion
    }
}
