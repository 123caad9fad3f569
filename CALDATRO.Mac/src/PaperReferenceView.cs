using System;
using Foundation;
using AppKit;
using CoreGraphics;

namespace CALDATRO.Mac
{
    [Register("PaperReferenceView")]
	public class PaperReferenceView : NSView
	{
		// Called when created from unmanaged code
		public PaperReferenceView (IntPtr handle) : base (handle)
		{
            Initialize();
		}
		
		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public PaperReferenceView (NSCoder coder) : base (coder)
		{
            Initialize();
		}

        /// <summary>
        /// Both constructors call this, so setup placed here applies to views created natively and
        /// to views loaded from a XIB.
        /// </summary>
        void Initialize()
        {

        }
	}
}
