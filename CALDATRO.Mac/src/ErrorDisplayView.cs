/*
 * Registers the native view class behind the error overlay; both native constructors call an empty
 * Initialize hook.
 */
using System;
using AppKit;
using Foundation;

namespace CALDATRO.Mac
{
	[Register ("ErrorDisplayView")]
	public class ErrorDisplayView : NSView
	{
		public ErrorDisplayView(IntPtr handle) : base (handle)
		{
			Initialize ();
		}
		
		[Export("initWithCoder:")]
		public ErrorDisplayView (NSCoder coder) : base (coder)
		{
			Initialize ();
		}
		
		void Initialize ()
		{
		}
	}
}
