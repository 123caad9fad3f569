/*
 * Window class registered with the Objective-C runtime as SplashWindow. It provides the
 * constructors AppKit uses to create it from a native handle or a nib, and it adds no behavior of
 * its own.
 */
using System;

using Foundation;
using AppKit;

namespace CALDATRO.Mac
{
	[Register("SplashWindow")]
    public partial class SplashWindow : NSWindow
    {
        #region Constructors

        // Called when created from unmanaged code
        public SplashWindow(IntPtr handle) : base(handle)
        {
        }

		[Export ("initWithCoder:")]
        public SplashWindow(NSCoder coder) : base(coder)
        {
        }

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
            
        }
        #endregion
    }
}
