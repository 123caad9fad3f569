/*
 * Backs the Cocoa view registered as HomeReferenceConfirmView, which the confirm controller's View
 * property casts to; both native constructors call an initialization hook with no body.
 */
using System;

using Foundation;
using AppKit;

namespace CALDATRO.Mac
{
    [Register("HomeReferenceConfirmView")]
    public class HomeReferenceConfirmView : NSView
    {
        public HomeReferenceConfirmView(IntPtr handle) : base (handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public HomeReferenceConfirmView(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        void Initialize ()
        {
        }
    }
}
