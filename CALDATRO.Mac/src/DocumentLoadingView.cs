/*
 * Backs the view that DocumentLoadingView's nib names. Whether it is built from a native handle or
 * decoded from an archive, both constructors end in the same empty Initialize hook.
 */
using System;

using Foundation;
using AppKit;
using CALDATRO.Mac.AppleScripts;

namespace CALDATRO.Mac
{
    [Register("DocumentLoadingView")]
    public partial class DocumentLoadingView : NSView
    {
        #region Constructors

        public DocumentLoadingView(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public DocumentLoadingView(NSCoder coder) : base(coder)
        {
            Initialize();
        }
        void Initialize()
        {

        }

        #endregion
    }
}
