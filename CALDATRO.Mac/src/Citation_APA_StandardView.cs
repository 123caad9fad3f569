using System;
using AppKit;
using Foundation;
using CoreGraphics;

namespace CALDATRO.Mac
{
	// There are two kinds of controls in cocoa. NSView is the standard and baseclass for
	// the other is NSCell that is optimized for lightweightness.  Its method to handle
	// drawing and so is surface is slightly different  and has some extra methods.
	// If you need to write code that works for either kind of surface (performance or
	// lightweight) then you should inherit from this class.

	[Register ("Citation_APA_StandardView")]
	public class Citation_APA_StandardView : NSView
	{
		// Called when created from unmanaged code
		public Citation_APA_StandardView (IntPtr handle) : base (handle)
		{
			// Both constructors call Initialize, so instances created from unmanaged code or
			// unarchived from a nib get the same setup.
			Initialize ();
		}
		
		/// <summary>
		/// Exported so the runtime uses this constructor when the view is decoded from an archive.
		/// </summary>
		[Export ("initWithCoder:")]
		public Citation_APA_StandardView (NSCoder coder) : base (coder)
		{
			Initialize ();
		}

		// Shared initialization code
		void Initialize ()
		{

		}
	}
}
