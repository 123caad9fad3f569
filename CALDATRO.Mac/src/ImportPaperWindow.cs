using System;
using AppKit;
using Foundation;

namespace CALDATRO.Mac
{
	[Register ("ImportPaperWindow")]
	public partial class ImportPaperWindow : NSWindow
	{
		#region Constructors

		// Called when created from unmanaged code
		public ImportPaperWindow (IntPtr handle) : base (handle)
		{
		}
		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public ImportPaperWindow (NSCoder coder) : base (coder)
		{
		}

		#endregion

		/// <summary>
		/// Only defers to the base class; the window is styled by the controller's AwakeFromNib
		/// instead.
		/// </summary>
		public override void AwakeFromNib()
		{
			base.AwakeFromNib();
		}
	}
}
