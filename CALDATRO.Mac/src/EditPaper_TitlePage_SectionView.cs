using System;
using AppKit;
using Foundation;

namespace CALDATRO.Mac
{
	[Register ("EditPaper_TitlePage_MLATitleSectionView")]
	public partial class EditPaper_TitlePage_MLATitleSectionView : NSView
	{
		#region Constructors

		// Called when created from unmanaged code
		public EditPaper_TitlePage_MLATitleSectionView (IntPtr handle) : base (handle)
		{
			// Both constructors go through Initialize, which is empty; setup for this view belongs
			// there.
			Initialize ();
		}
		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public EditPaper_TitlePage_MLATitleSectionView (NSCoder coder) : base (coder)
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
