/*
 * Manages the document screen's toolbar and the content area cvEditPaper, whose child views are
 * swapped between the paper editor, help, folder permissions, import success and loading views.
 * Initialization styles this view and the shared main window, then wires the back-home and help
 * buttons. The editor controller must be passed in through SetEditPaperViewController before the
 * help button, CloseHelp or any Show method that uses it runs. Each Show method clears the area
 * and then adds one view. ShowEditPaperView reveals the app's reference and annotation menus, and
 * back-home hides them again.
 */
using System;

using Foundation;
using AppKit;
using CoreGraphics;

namespace CALDATRO.Mac
{
	public partial class DocumentToolbarViewController : NSViewController
	{
		#region Computed Properties

		/// <summary>
		/// Null until SetEditPaperViewController runs; the help toggle, CloseHelp and the editor,
		/// folder permission and import Show methods all dereference it.
		/// </summary>
		private EditPaperViewController _editPaperController;
		/// <summary>
		/// True while the help view is the one last added to cvEditPaper; the help button flips it
		/// and CloseHelp resets it.
		/// </summary>
		private bool _helpOpen = false;

		public EditPaperViewController EditPaperVC
		{
			get{
				return _editPaperController;
			}
		}

		#endregion

		#region Constructors

		// Called when created from unmanaged code
		public DocumentToolbarViewController (IntPtr handle) : base (handle)
		{
			Initialize ();
		}
		// Called when created directly from a XIB file
		[Export("initWithCoder:")]
		public DocumentToolbarViewController (NSCoder coder) : base (coder)
		{
			Initialize ();
		}
		// Call to load from the XIB/NIB file
		public DocumentToolbarViewController () : base ("DocumentToolbarView", NSBundle.MainBundle)
		{
			Initialize ();
		}

		// Shared initialization code
		void Initialize ()
		{
			View.SetNSViewBackgroundColor (NSColor.FromRgb (57, 57, 57));

			btnHelp.Image.Size = new CGSize (15, 15);
			btnBackHome.Image.Size = new CGSize (15, 15);

			// These settings change the app's main window, not only this view; leaving Resizable
			// out of the mask stops the user from resizing it.
			PlatformExtensions.App.Context.MainWindowController.Window.StyleMask = NSWindowStyle.Titled | NSWindowStyle.Closable | NSWindowStyle.Miniaturizable;
			PlatformExtensions.App.Context.MainWindowController.Window.TitleVisibility = NSWindowTitleVisibility.Visible;
			PlatformExtensions.App.Context.MainWindowController.Window.TitlebarAppearsTransparent = true;

			// Hides the same three menus that ShowEditPaperView reveals, so they stay hidden on
			// the home screen.
			btnBackHome.Activated += delegate
			{
				PlatformExtensions.App.ReferenceMenu.Hidden = true;
				PlatformExtensions.App.RefreshReferenceMenu.Hidden = true;
				PlatformExtensions.App.AddAnnotationsMenu.Hidden = true;
				PlatformExtensions.App.Context.MainWindowController.BackHome();
			};

			btnHelp.Activated += delegate
			{
				// Open help goes back to the editor view; closed help builds a new
				// HelpViewController for the current paper, passing this controller along. Either
				// view is added on top without clearing the area first.
				if (_helpOpen)
				{
					cvEditPaper.AddSubview(_editPaperController.View);
					btnHelp.Image = NSImage.ImageNamed ("btnHelpGrey");
				}
				else
				{
					var helpVC = new HelpViewController(_editPaperController.GetPaper(), this);
					cvEditPaper.AddSubview(helpVC.View);
					btnHelp.Image = NSImage.ImageNamed ("btnHelpBlue");
				}

				_helpOpen = !_helpOpen;
			};

			btnBackHome.SetAccessibilityLabel("Back to Home");
				
			// This runs once at initialization, while _helpOpen is still false, so the label set
			// here is the open-help one.
			if (_helpOpen)
			{
				btnHelp.SetAccessibilityLabel("Close Help Menu");		
			}
			else 
			{
				btnHelp.SetAccessibilityLabel("Open Help Menu");
			}

		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Call this before any member that uses the editor controller; ShowCreatingDoc and
		/// ShowOpeningDoc are the only Show methods that work without it.
		/// </summary>
		public void SetEditPaperViewController(EditPaperViewController editPaperVC)
		{
			_editPaperController = editPaperVC;
		}

		/// <summary>
		/// Returns to the same state as pressing help while it is open, so a later button press
		/// opens help again.
		/// </summary>
		public void CloseHelp()
		{
			_helpOpen = false;
			btnHelp.Image = NSImage.ImageNamed ("btnHelpGrey");
			cvEditPaper.AddSubview(_editPaperController.View);
		}

		public void ShowFolderPermissions()
		{
			ClearSubViews();

			var view = new FolderPermissionsViewController(_editPaperController, cvEditPaper).View;
			cvEditPaper.AddSubview(view);
		}

		public void ShowImportView()
		{
			ClearSubViews();

			var view = new PaperImportSuccessViewController(_editPaperController, cvEditPaper).View;
			cvEditPaper.AddSubview(view);
		}

		public void ShowCreatingDoc()
		{
			ClearSubViews();

			// The loading views take only a loading type, not the editor controller.
			var view = new DocumentLoadingViewController(DocumentLoadingViewController.LoadingType.Build).View;
			cvEditPaper.AddSubview(view);
		}

		public void ShowOpeningDoc()
		{
			ClearSubViews();

			var view = new DocumentLoadingViewController(DocumentLoadingViewController.LoadingType.Open).View;
			cvEditPaper.AddSubview(view);
		}

		public void ShowEditPaperView()
		{
			ClearSubViews();

			cvEditPaper.AddSubview(_editPaperController.View);

			PlatformExtensions.App.ReferenceMenu.Hidden = false;
			PlatformExtensions.App.RefreshReferenceMenu.Hidden = false;
			// The annotations menu is also re-enabled here, not just unhidden.
			PlatformExtensions.App.AddAnnotationsMenu.Enabled = true;
			PlatformExtensions.App.AddAnnotationsMenu.Hidden = false;
		}
		#endregion
		#region Helper Methods

		void ClearSubViews()
		{
			foreach (var subview in cvEditPaper.Subviews)
			{
				subview.RemoveFromSuperview();
			}
		}

		#endregion

		#region Override Methods

		// Strongly typed view accessor
		public new DocumentToolbarView View {
			get {
				// Throws InvalidCastException if the loaded root view is not a
				// DocumentToolbarView.
				return (DocumentToolbarView)base.View;
			}
		}

		#endregion
	}
}
