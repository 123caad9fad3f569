/*
 * Registers an NSView subclass for the FolderPermissionsView nib; both native constructors call an
 * empty Initialize.
 */
using System;

using Foundation;
using AppKit;

namespace CALDATRO.Mac
{
	[Register("FolderPermissionsView")]
	public class FolderPermissionsView : NSView
	{
		public FolderPermissionsView (IntPtr handle) : base (handle)
		{
			Initialize ();
		}

		[Export("initWithCoder:")]
		public FolderPermissionsView (NSCoder coder) : base (coder)
		{
			Initialize ();
		}

		void Initialize ()
		{
		}
	}
}
