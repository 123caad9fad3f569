using System;
using Foundation;
using AppKit;
using CALDATRO.Client;

namespace CALDATRO.Mac
{
	[Register("Citation_APA_NoPageView")]
	public partial class Citation_APA_NoPageView : NSView
	{
		#region Constructors

		// Called when created from unmanaged code
		public Citation_APA_NoPageView (IntPtr handle) : base (handle)
		{
			// Both constructors call Initialize, so setup added there runs however the view is
			// created.
			Initialize ();
		}
		
		// Called when created directly from a XIB file
		[Export("initWithCoder:")]
		public Citation_APA_NoPageView (NSCoder coder) : base (coder)
		{
			Initialize ();
		}
		
		// Shared initialization code
		void Initialize ()
		{
		}
		#endregion
	}
}
