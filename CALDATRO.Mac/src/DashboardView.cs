using System;

using Foundation;
using AppKit;

namespace CALDATRO.Mac
{
	[Register ("DashboardView")]
	public partial class DashboardView : NSView
	{
		#region Constructors

		// Called when created from unmanaged code
		public DashboardView (IntPtr handle) : base (handle)
		{
		}

		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public DashboardView (NSCoder coder) : base (coder)
		{
		}

		#endregion
	}
}
