/*
 * Shows a panel inside the edit-paper screen's host view and, when OK is clicked, swaps it back
 * out for the edit-paper controller's view. Only the third constructor supplies that controller
 * and host view, which the OK handler reads at click time.
 */
using System;

using Foundation;
using AppKit;

namespace CALDATRO.Mac
{
	[Register("FolderPermissionsViewController")]
	public class FolderPermissionsViewController : NSViewController
	{
		Paper _paper;
		EditPaperViewController _editPaperVC;
		NSView _editPaperCustomView;

		public FolderPermissionsViewController (IntPtr handle) : base (handle)
		{
			Initialize ();
		}

		[Export("initWithCoder:")]
		public FolderPermissionsViewController (NSCoder coder) : base (coder)
		{
			Initialize ();
		}

		public FolderPermissionsViewController (EditPaperViewController editPaperVC, NSView editPaperCustomView) : base("FolderPermissionsView", NSBundle.MainBundle)
		{
			_editPaperVC = editPaperVC;
			_editPaperCustomView = editPaperCustomView;

			Initialize ();
		}

		/// <summary>
		/// Reading View loads the nib if it is not loaded yet, so ViewDidLoad can run from inside
		/// the constructor.
		/// </summary>
		void Initialize ()
		{
			View.SetNSViewBackgroundColor(NSColor.White);
		}
		
		public new FolderPermissionsView View {
			get {
				return (FolderPermissionsView)base.View;
			}
		}

		public override void ViewDidLoad ()
		{
			base.ViewDidLoad ();

			btnOK.StyleButton(NSColor.FromRgb(255, 255, 255), "HelveticaNeue", 14);

			btnOK.Activated += (sender, e) => {
				// Clears every subview from the host view before re-adding the edit-paper view, so
				// that view is the only one left showing.
				foreach (NSView subview in _editPaperCustomView.Subviews)
				{
				    subview.RemoveFromSuperview();
				}

				_editPaperCustomView.AddSubview(_editPaperVC.View);
			};
		}

		[Outlet]
		NSButton btnOK { get; set; }

		[Outlet]
		NSTextField lblGrant { get; set; }

		[Outlet]
		NSTextField lblSelect { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (btnOK != null) {
				btnOK.Dispose ();
				btnOK = null;
			}

			if (lblGrant != null) {
				lblGrant.Dispose ();
				lblGrant = null;
			}

			if (lblSelect != null) {
				lblSelect.Dispose ();
				lblSelect = null;
			}
		}
	}
}
