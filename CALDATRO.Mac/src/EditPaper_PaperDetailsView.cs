/*
 * Registers the native view class for the paper details layout; both native constructors call an
 * empty Initialize hook.
 */
using System;
using AppKit;
using Foundation;

namespace CALDATRO.Mac
{
	[Register ("EditPaper_PaperDetailsView")]
	public class EditPaper_PaperDetailsView : NSView
	{
		public EditPaper_PaperDetailsView (IntPtr handle) : base (handle)
		{
			Initialize ();
		}
		
		[Export("initWithCoder:")]
		public EditPaper_PaperDetailsView (NSCoder coder) : base (coder)
		{
			Initialize ();
		}
		
		void Initialize ()
		{
		}
	}
}
