using System;
using AppKit;
using Foundation;

namespace CALDATRO.Mac
{
	[Register ("PaperImportSuccessView")]
	public partial class PaperImportSuccessView : NSView
	{
		#region Constructors

		// Called when created from unmanaged code
		public PaperImportSuccessView (IntPtr handle) : base (handle)
		{
			// Both constructors call Initialize, which does nothing; setup for this view goes
			// there.
			Initialize ();
		}
		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public PaperImportSuccessView (NSCoder coder) : base (coder)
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
