using System;

using Foundation;
using AppKit;

namespace CALDATRO.Mac
{
	[Register("Citation_APA_NoPageViewController")]
	public partial class Citation_APA_NoPageViewController : NSViewController
	{
		#region Constructors

		// Called when created from unmanaged code
		public Citation_APA_NoPageViewController (IntPtr handle) : base (handle)
		{
			Initialize ();
		}

		// Called when created directly from a XIB file
		[Export("initWithCoder:")]
		public Citation_APA_NoPageViewController (NSCoder coder) : base (coder)
		{
			Initialize ();
		}

		// Call to load from the XIB/NIB file
		public Citation_APA_NoPageViewController () : base ("Citation_APA_NoPageView", NSBundle.MainBundle)
		{
			// Loads Citation_APA_NoPageView from the main bundle. It takes no paper or reference.
			Initialize ();
		}
	
		// Shared initialization code
		void Initialize ()
		{
		}
		
		#endregion

		//strongly typed view accessor
		public new Citation_APA_NoPageView View {
			get {
				// The nib's root view must be a Citation_APA_NoPageView, or this cast throws.
				return (Citation_APA_NoPageView)base.View;
			}
		}
	}
}
