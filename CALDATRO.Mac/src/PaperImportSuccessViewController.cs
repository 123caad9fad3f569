using System;
using AppKit;
using Foundation;
using CALDATRO.Mac.AppleScripts;

namespace CALDATRO.Mac
{
	[Register ("PaperImportSuccessViewController")]
	public partial class PaperImportSuccessViewController : NSViewController
	{
		/// <summary>
		/// Only the two-argument constructor sets these fields; instances created from the nib or a
		/// handle leave them null.
		/// </summary>
		NSView _editPaperCustomView;
		EditPaperViewController _editPaperVC;

		#region Constructors

		// Called when created from unmanaged code
		public PaperImportSuccessViewController (IntPtr handle) : base (handle)
		{
			Initialize ();
		}
		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public PaperImportSuccessViewController (NSCoder coder) : base (coder)
		{
			Initialize ();
		}

		/// <summary>
		/// The fields are assigned before Initialize reads View, because loading the view runs
		/// ViewDidLoad, which wires handlers that use them.
		/// </summary>
		public PaperImportSuccessViewController (
			EditPaperViewController editPaperVC,
			NSView editPaperCustomView)
			: base ("PaperImportSuccessView", NSBundle.MainBundle)
		{
			_editPaperVC = editPaperVC;
			_editPaperCustomView = editPaperCustomView;
			Initialize ();
		}
			
		// Shared initialization code
		void Initialize ()
		{
			View.SetNSViewBackgroundColor (NSColor.White);
		}

		#endregion

		#region Computed Properties

		// Strongly typed view accessor
		public new PaperImportSuccessView View {
			get {
				return (PaperImportSuccessView)base.View;
			}
		}

		#endregion

		#region Override Methods

		// This method is called after the view controller has loaded its view 
		//    hierarchy into memory. This method is conveniently called only 
		//    once for a view controller, even if the view is temporarily 
		//    unloaded due to low memory conditions.
		public override void ViewDidLoad ()
		{
			base.ViewDidLoad ();

			btnOK.StyleButton (
				NSColor.FromRgb(255, 255, 255), 
				"HelveticaNeue", 
				14);

			btnMoreInformation.Activated += (sender, e) =>
			{
				OpenHyperlink.Execute("http://help.paperformatter.example/KBArticle.aspx?ID=2201"); 
			};
				

			btnOK.Activated += (sender, e) =>
			{
				// This removes this view too and shows the editor, but does not restore the menus
				// the way ShowEditPaperView does.
				foreach (var subview in _editPaperCustomView.Subviews)
				{
					subview.RemoveFromSuperview ();
				}

				_editPaperCustomView.AddSubview (_editPaperVC.View);
			};
		}

		#endregion
	}
}
