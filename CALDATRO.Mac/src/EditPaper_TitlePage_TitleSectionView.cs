/*
 * Registers an NSView subclass for Interface Builder under this name; both native constructors
 * call Initialize, which is empty.
 */
using System;

using Foundation;
using AppKit;

namespace CALDATRO.Mac
{
	[Register("EditPaper_TitlePage_TitleSectionView")]
	public class EditPaper_TitlePage_TitleSectionView : NSView
	{
		public EditPaper_TitlePage_TitleSectionView (IntPtr handle) : base (handle)
		{
			Initialize ();
		}

		[Export("initWithCoder:")]
		public EditPaper_TitlePage_TitleSectionView (NSCoder coder) : base (coder)
		{
			Initialize ();
		}

		void Initialize ()
		{
		}
	}
}
