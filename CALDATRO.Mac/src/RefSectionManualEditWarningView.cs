using System;
using System.Linq;

using Foundation;
using ObjCRuntime;
using AppKit;
using CALDATRO.Client;

namespace CALDATRO.Mac
{
	[Register ("RefSectionManualEditWarningView")]
	public partial class RefSectionManualEditWarningView : NSView
	{
		#region Constructors

		// Called when created from unmanaged code
		public RefSectionManualEditWarningView (IntPtr handle) : base (handle)
		{
			// Both constructors call Initialize, so setup added there runs however the view is
			// created, from a nib or a native handle.
			Initialize ();
		}
		
		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public RefSectionManualEditWarningView (NSCoder coder) : base (coder)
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
