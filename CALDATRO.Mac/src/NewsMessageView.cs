/*
 * Backs the view that NewsMessageView's nib names. Both the handle and coder constructors end in
 * an empty Initialize, so all styling is done by its controller.
 */
using System;

using Foundation;
using AppKit;
using CALDATRO.Mac.AppleScripts;

namespace CALDATRO.Mac
{
    [Register("NewsMessageView")]
    public partial class NewsMessageView : NSView
    {
        #region Constructors

        public NewsMessageView(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public NewsMessageView(NSCoder coder) : base(coder)
        {
            Initialize();
        }
        void Initialize()
        {

        }

        #endregion
    }
}
