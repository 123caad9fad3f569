/*
 * An NSWindow subclass registered as MainWindow for use from a nib. Its two constructors serve
 * creation from a native handle and from an archive, and it adds no behaviour of its own.
 */
using System;

using Foundation;
using AppKit;

namespace CALDATRO.Mac
{
	[Register("MainWindow")]
    public partial class MainWindow : NSWindow
    {
        #region Constructors

        // Called when created from unmanaged code
        public MainWindow(IntPtr handle) : base(handle)
        {
        }

		[Export ("initWithCoder:")]
        public MainWindow(NSCoder coder) : base(coder)
        {
        }

        #endregion
    }
}
