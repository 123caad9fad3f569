/*
 * Custom view class for the papers list, registered so its nib can instantiate it; both
 * constructors only run an empty Initialize hook.
 */
using System;
using Foundation;
using AppKit;

namespace CALDATRO.Mac
{
    [Register("MyPapersView")]
    public class MyPapersView : NSView
    {
        #region Constructors

        public MyPapersView(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public MyPapersView(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        void Initialize()
        {
        }
        #endregion
    }
}
