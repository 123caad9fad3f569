using System;

using Foundation;
using AppKit;
using CALDATRO.Client;
using CALDATRO.Model;

namespace CALDATRO.Mac
{
	public partial class EditPaper_TitlePage_AppendixSectionViewController : NSViewController
	{
		/// <summary>
		/// Only the Paper constructor sets this field. The handle and coder constructors leave it
		/// null.
		/// </summary>
		private Paper _paper;

		#region Constructors

		// Called when created from unmanaged code
		public EditPaper_TitlePage_AppendixSectionViewController (IntPtr handle) : base (handle)
		{
			Initialize ();
		}
		
		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public EditPaper_TitlePage_AppendixSectionViewController (NSCoder coder) : base (coder)
		{
			Initialize ();
		}
		
		// Call to load from the XIB/NIB file
		public EditPaper_TitlePage_AppendixSectionViewController (Paper paper) : base ("EditPaper_TitlePage_AppendixSectionView", NSBundle.MainBundle)
		{
			_paper = paper;
			Initialize ();
		}
		
		// Shared initialization code
		void Initialize ()
		{
		}
		
		#endregion

		//strongly typed view accessor
		public new EditPaper_TitlePage_AppendixSectionView View
		{
			get
			{
				return (EditPaper_TitlePage_AppendixSectionView)base.View;
			}
		}

		public override void ViewDidLoad ()
		{
			// Styling is done here because the outlets are connected only once the nib has loaded.
			this.btnAddAppendix.StyleButton (NSColor.FromRgb (255, 255, 255), "HelveticaNeue", 14);
			this.btnDeleteAppendix.StyleButton (NSColor.FromRgb (255, 255, 255), "HelveticaNeue", 14);
		}
	}
}
