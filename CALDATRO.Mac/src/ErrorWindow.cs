using System;
using Foundation;
using AppKit;


namespace CALDATRO.Mac
{
	[Register ("ErrorWindow")]
	public partial class ErrorWindow : NSWindow
	{
		#region Constructors

		// Called when created from unmanaged code
		public ErrorWindow (IntPtr handle) : base (handle)
		{
			
		}
		
		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public ErrorWindow (NSCoder coder) : base (coder)
		{
		}

		#endregion

		/// <summary>
		/// Runs after the nib's outlets are connected; it only defers to the base implementation.
		/// </summary>
		public override void AwakeFromNib ()
		{
			base.AwakeFromNib ();
		}
	}
}
