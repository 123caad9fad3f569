/*
 * Window class registered for the MissingPaperPathWindow nib; it adds no behavior beyond calling
 * the base AwakeFromNib.
 */
using System;

using Foundation;
using AppKit;

namespace CALDATRO.Mac
{
	[Register("MissingPaperPathWindow")]
	public class MissingPaperPathWindow : NSWindow
	{
		public MissingPaperPathWindow (IntPtr handle) : base (handle)
		{
		}

		[Export("initWithCoder:")]
		public MissingPaperPathWindow (NSCoder coder) : base (coder)
		{
		}

		public override void AwakeFromNib ()
		{
			base.AwakeFromNib ();
		}
	}
}
