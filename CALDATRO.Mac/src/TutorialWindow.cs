using System;
using AppKit;
using Foundation;
using WebKit;
using CALDATRO.Client;
using CoreGraphics;
using CoreImage;

namespace CALDATRO.Mac
{
	/// <summary>
	/// Registered for the TutorialWindow nib. TutorialWindowController casts its window to this
	/// type, so the nib must use it.
	/// </summary>
	[Register ("TutorialWindow")]
	public class TutorialWindow : NSWindow
	{
		#region Constructors

		// Called when created from unmanaged code
		public TutorialWindow (IntPtr handle) : base (handle)
		{
		}
		
		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public TutorialWindow (NSCoder coder) : base (coder)
		{
		}

		#endregion

		public override void AwakeFromNib ()
		{
			base.AwakeFromNib ();
		}
	}
}
