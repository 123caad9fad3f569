/*
 * Backs the Cocoa view registered as HomeReferenceTypeView, which the type controller's View
 * property casts to; both native constructors call an initialization hook with no body.
 */
using System;

using Foundation;
using AppKit;

namespace CALDATRO.Mac
{
    [Register("HomeReferenceTypeView")]
    public class HomeReferenceTypeView : NSView
    {
        public HomeReferenceTypeView(IntPtr handle) : base (handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public HomeReferenceTypeView(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        void Initialize ()
        {
        }
	}
}
