using System;
using Foundation;
using AppKit;
using CALDATRO.Client;

namespace CALDATRO.Mac
{
	[Register ("ForgottenPasswordWindow")]
	public partial class ForgottenPasswordWindow : NSWindow
	{
		#region Constructors

		// Called when created from unmanaged code
		public ForgottenPasswordWindow (IntPtr handle) : base (handle)
		{
		}
		
		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public ForgottenPasswordWindow (NSCoder coder) : base (coder)
		{
		}
		
		/// <summary>
		/// Adds nothing beyond NSWindow; the controller does all of the setup.
		/// </summary>
		public override void AwakeFromNib ()
		{
			base.AwakeFromNib ();
		}

        #endregion
	}
}
