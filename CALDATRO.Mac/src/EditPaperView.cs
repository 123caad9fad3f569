using System;
using Foundation;
using AppKit;
using CoreGraphics;

namespace CALDATRO.Mac
{
    [Register("EditPaperView")]
	public class EditPaperView : NSView
	{
		// Called when created from unmanaged code
		public EditPaperView (IntPtr handle) : base (handle)
		{
            Initialize();
		}
		
		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public EditPaperView (NSCoder coder) : base (coder)
		{
            Initialize();
		}

        /// <summary>
        /// Both constructors call this, so setup placed here runs whether the view is created
        /// natively or loaded from a XIB.
        /// </summary>
        void Initialize()
        {

        }
	}
}
