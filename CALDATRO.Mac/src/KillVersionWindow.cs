using System;
using Foundation;
using AppKit;
using CALDATRO.Client;
using System.Windows;
using Serilog;

namespace CALDATRO.Mac
{
	[Register ("KillVersionWindow")]
	public partial class KillVersionWindow : NSWindow
	{
		#region Constructors

		// Called when created from unmanaged code
		public KillVersionWindow (IntPtr handle) : base (handle)
		{
		}
		
		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public KillVersionWindow (NSCoder coder) : base (coder)
		{
		}
		
		/// <summary>
		/// Adds nothing beyond NSWindow; the registered name lets the nib create this class.
		/// </summary>
		public override void AwakeFromNib ()
		{
			base.AwakeFromNib ();
		}
		#endregion
	}
}
