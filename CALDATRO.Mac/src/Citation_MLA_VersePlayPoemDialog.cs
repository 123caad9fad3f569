using System;
using System.Linq;

using Foundation;
using ObjCRuntime;
using AppKit;
using CoreGraphics;

namespace CALDATRO.Mac
{
	// The strongly typed NSView
	public partial class Citation_MLA_VersePlayPoemView : NSView
	{
		#region Constructors

		// Called when created from unmanaged code
		public Citation_MLA_VersePlayPoemView (IntPtr handle) : base (handle)
		{
			// Both constructors call Initialize, so setup added there runs whether the view is
			// built from a nib or a native handle.
			Initialize ();
		}
		
		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public Citation_MLA_VersePlayPoemView (NSCoder coder) : base (coder)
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
