/*
 * Custom view class for the references list, registered so its nib can instantiate it; both
 * constructors just call an empty Initialize hook.
 */
using System;
using Foundation;
using AppKit;

namespace CALDATRO.Mac
{
    [Register("MyReferencesView")]
    public class MyReferencesView : NSView
    {
        #region Constructors

        public MyReferencesView(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public MyReferencesView(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        void Initialize()
        {
        }
        #endregion
    }
}
