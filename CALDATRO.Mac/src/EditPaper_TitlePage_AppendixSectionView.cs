using System;

using Foundation;
using AppKit;
using CALDATRO.Client;
using CALDATRO.Model;

namespace CALDATRO.Mac
{
	[Register ("EditPaper_TitlePage_AppendixSectionView")]
	public partial class EditPaper_TitlePage_AppendixSectionView : NSView
	{
		#region Constructors

		// Called when created from unmanaged code
		public EditPaper_TitlePage_AppendixSectionView (IntPtr handle) : base (handle)
		{
			// Both construction paths call Initialize, so setup placed there runs whether the view
			// comes from a handle or a XIB.
			Initialize ();
		}
		
		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public EditPaper_TitlePage_AppendixSectionView (NSCoder coder) : base (coder)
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
