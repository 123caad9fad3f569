/*
 * A plain AppKit view registered under its class name so a nib can instantiate it; both
 * constructors run an empty Initialize hook.
 */
using System;

using Foundation;
using AppKit;
using CoreGraphics;

namespace CALDATRO.Mac
{
    [Register ("HomeReferenceProcessView")]
    public class HomeReferenceProcessView : NSView
    {
        public HomeReferenceProcessView (IntPtr handle) : base (handle)
        {
			Initialize();
        }

        [Export ("initWithCoder:")]
        public HomeReferenceProcessView (NSCoder coder) : base (coder)
        {
			Initialize();
        }

		void Initialize()
		{

		}
    }
}
