/*
 * An AppKit view registered for the reference wizard nib. Both constructors call an empty
 * Initialize hook.
 */
using System;

using Foundation;
using AppKit;
using CoreGraphics;

namespace CALDATRO.Mac
{
    [Register ("ReferenceProcessView")]
    public class ReferenceProcessView : NSView
    {
        public ReferenceProcessView (IntPtr handle) : base (handle)
        {
			Initialize();
        }

        [Export ("initWithCoder:")]
        public ReferenceProcessView (NSCoder coder) : base (coder)
        {
			Initialize();
        }

		void Initialize()
		{

		}
    }
}
