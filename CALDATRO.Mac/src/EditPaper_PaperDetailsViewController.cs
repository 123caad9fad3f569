/*
 * Shows a paper's file name, location and dates, and lets the user rename its file. The name field
 * shows the name without its extension, and any edit reveals Cancel and Update. Update sends the
 * field text plus the stored extension to PaperService.RenamePaper. On success it refreshes the
 * main window's paper and title; on errors it overlays an ErrorDisplayViewController. Ending
 * editing with Return also runs Update.
 */
using System;
using System.Linq;
using AppKit;
using Foundation;
using CALDATRO.Client;

namespace CALDATRO.Mac
{
	[Register ("EditPaper_PaperDetailsViewController")]
	public class EditPaper_PaperDetailsViewController : NSViewController {

		/// <summary>
		/// Set only by the Paper constructor; ViewDidLoad reads it, so a controller built through
		/// the native constructors would fail there.
		/// </summary>
		Paper _paper;
		/// <summary>
		/// Starts as ".docx" and is replaced by GetFileName whenever the current name contains a
		/// dot; Update appends it to the new name.
		/// </summary>
		private string _ext = ".docx";

		public EditPaper_PaperDetailsViewController (IntPtr handle) : base (handle)
		{
			Initialize ();
		}
		
		[Export("initWithCoder:")]
		public EditPaper_PaperDetailsViewController (NSCoder coder) : base (coder)
		{
			Initialize ();
		}
		
		public EditPaper_PaperDetailsViewController (Paper myPaper) : 
			base ("EditPaper_PaperDetailsView", NSBundle.MainBundle)
		{
			_paper = myPaper;
			Initialize ();
		}
		
		void Initialize ()
		{
			View.SetNSViewBackgroundColor (NSColor.White);
		}
		
		new public EditPaper_PaperDetailsView View {
			get {return (EditPaper_PaperDetailsView)base.View;}
		}

		public override void ViewDidLoad ()
		{
			base.ViewDidLoad ();

			btnCancel.StyleButton (NSColor.FromRgb (255, 255, 255), "HelveticaNeue", 14);
			btnUpdate.StyleButton (NSColor.FromRgb (255, 255, 255), "HelveticaNeue", 14);

			btnCancel.Hidden = true;
			btnUpdate.Hidden = true;

			// Besides filling the field, this call refreshes _ext from the paper's current file
			// name.
			tbFileName.StringValue = GetFileName(_paper.FileName);
			lblLocation.StringValue = _paper.FilePath;
			lblDateCreated.StringValue = _paper.CreatedDate.ToString ();
			lblLastModified.StringValue = _paper.LastModifiedDate.ToString ();

			tbFileName.Changed += (a, c) => {
				btnCancel.Hidden = false;
				btnUpdate.Hidden = false;
			};

			btnCancel.Activated += ( sender , e ) => {
				Cancel ();
			};

			btnUpdate.Activated += ( sender , e ) => {
				Update ();
			};

			tbFileName.EditingEnded += ( sender , e ) => {
				HandleEditingEnded( (NSNotification) sender );
			};
		}

		private void Cancel (){
			tbFileName.StringValue = GetFileName(_paper.FileName);
			btnCancel.Hidden = true;
			btnUpdate.Hidden = true;
		}

		private void Update (){
			var paperService = new PaperService (PlatformExtensions.App.Context);
			// The extension is re-appended, so the user can change only the name part, not the
			// extension.
			var newFileName = tbFileName.StringValue + _ext;
			Paper updatedPaper = _paper;
			// An empty field skips the rename call, leaving updatedPaper as the current paper.
			if (tbFileName.StringValue.Length > 0) {
				updatedPaper = paperService.RenamePaper (_paper.LocalPaperID, newFileName);
			}

			if (paperService.Errors.Count == 0) {
				_paper = updatedPaper;
				btnCancel.Hidden = true;
				btnUpdate.Hidden = true;
				PlatformExtensions.App.Context.MainWindowController.RefreshPaper (updatedPaper);
				PlatformExtensions.App.Context.MainWindowController.SetPaperTitle (updatedPaper.DisplayName);
			} else {
				// The service's error text becomes the heading, and newFileName becomes the quoted
				// subject in the detail sentence.
				ErrorDisplayViewController errDisp = new ErrorDisplayViewController (paperService.ErrorListMessage,
					    "It looks like you already have a file named", "To update your Paper you need to enter a different File Name or adjust the other file.  We do not condone sending files to \"live with the fishes.\"", newFileName);
				PlatformExtensions.App.Context.MainWindowController.Window.ContentView.AddSubview (errDisp.View);
			}
		}

		/// <summary>
		/// Splits on dots and keeps everything before the last one. "report.v2.docx" gives
		/// "report.v2" and sets _ext to ".docx"; "notes" gives "notes" and leaves _ext unchanged.
		/// </summary>
		private String GetFileName(String fileName)
		{
			string[] path = fileName.Split (new char[]{ '.' });
			String name = path.Length > 1 ? String.Join (".", path.Take (path.Length - 1)) : path.FirstOrDefault ();
			if (path.Length > 1)
				_ext = "." + path.LastOrDefault ();
			return name;
		}

		private void HandleEditingEnded (NSNotification notification) {
			// NSTextMovement 16 is AppKit's return movement, so Update runs only when editing ends
			// with Return, not with Tab or loss of focus.
			if (((NSNumber)notification.UserInfo.ObjectForKey ((NSString)"NSTextMovement")).Int32Value == 16) {
				Update ();
			}
		}

		[Outlet]
		NSButton btnCancel { get; set; }

		[Outlet]
		NSButton btnUpdate { get; set; }

		[Outlet]
		NSTextField lblDateCreated { get; set; }

		[Outlet]
		NSTextField lblLastModified { get; set; }

		[Outlet]
		NSTextField lblLocation { get; set; }

		[Outlet]
		NSTextField tbFileName { get; set; }

		[Outlet]
		NSTextField txtFileName { get; set; }

		/// <summary>
		/// Disposes each outlet that is still set and clears it, so later calls find null instead
		/// of a disposed object.
		/// </summary>
		void ReleaseDesignerOutlets ()
		{
			if (tbFileName != null) {
				tbFileName.Dispose ();
				tbFileName = null;
			}
			if (btnCancel != null) {
				btnCancel.Dispose ();
				btnCancel = null;
			}
			if (btnUpdate != null) {
				btnUpdate.Dispose ();
				btnUpdate = null;
			}
			if (lblDateCreated != null) {
				lblDateCreated.Dispose ();
				lblDateCreated = null;
			}
			if (lblLastModified != null) {
				lblLastModified.Dispose ();
				lblLastModified = null;
			}
			if (lblLocation != null) {
				lblLocation.Dispose ();
				lblLocation = null;
			}
			if (txtFileName != null) {
				txtFileName.Dispose ();
				txtFileName = null;
			}
		}
	}
}
