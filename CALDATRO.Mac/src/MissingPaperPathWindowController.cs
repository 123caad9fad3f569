/*
 * Runs the window shown when the customer's default paper folder is missing, offering to create
 * that folder or pick another one. WindowDidLoad loads the current customer once, and both button
 * handlers share that object: one creates the folder at the stored path, the other saves a newly
 * chosen path. On success, either handler closes this window and opens a new main window.
 */
using System;

using Foundation;
using AppKit;
using CALDATRO.Client;

using CALDATRO.Mac.AppleScripts;

namespace CALDATRO.Mac
{
	[Register("MissingPaperPathWindowController")]
	public class MissingPaperPathWindowController : NSWindowController
	{
		public MissingPaperPathWindowController (IntPtr handle) : base (handle)
		{
		}

		[Export ("initWithCoder:")]
		public MissingPaperPathWindowController (NSCoder coder) : base (coder)
		{
		}

		/// <summary>
		/// Loads the MissingPaperPathWindow nib by name.
		/// </summary>
		public MissingPaperPathWindowController() : base("MissingPaperPathWindow")
		{
		}

		/// <summary>
		/// Lets content run under a hidden, transparent title bar and lets the window be dragged by
		/// its background.
		/// </summary>
		public override void AwakeFromNib ()
		{
			base.AwakeFromNib ();

			Window.StyleMask |= NSWindowStyle.FullSizeContentView;
			Window.TitleVisibility = NSWindowTitleVisibility.Hidden;
			Window.TitlebarAppearsTransparent = true;
			Window.MovableByWindowBackground = true;
			Window.BackgroundColor = NSColor.White;
		}

		public override void WindowDidLoad ()
		{
			PlatformExtensions.App.Context.DebugLog.LogMessage("ScreenView: Missing Paper Path");

			btnFindFolder = btnFindFolder.StyleButton(NSColor.FromRgb(255, 255, 255), "HelveticaNeue", 14);
			btnCreateNewFolder = btnCreateNewFolder.StyleButton(NSColor.FromRgb(255, 255, 255), "HelveticaNeue", 14);

			CustomerService myCustomerService = new CustomerService(PlatformExtensions.App.Context);

			Customer myCustomer = myCustomerService.GetCurrentCustomer();

			// Fills the [DefaultFilePath] placeholder in the designer text with the stored path.
			lblHelpText.StringValue = lblHelpText.StringValue.Replace("[DefaultFilePath]", myCustomer.CustomerSettings.DefaultFilePath);

			btnCreateNewFolder.Activated += (a, b) =>
			{
				PlatformExtensions.App.Context.FileOperations.CreateFolder(myCustomer.CustomerSettings.DefaultFilePath);

				this.Close();

				MainWindowController myMainWindowController = new CALDATRO.Mac.MainWindowController();
				myMainWindowController.Window.MakeKeyAndOrderFront(this);
			};

			btnFindFolder.Activated += (a, b) =>
			{
				var openPanel = new NSOpenPanel();
				openPanel.Prompt = "Select";
				openPanel.CanChooseFiles = false;
				openPanel.CanChooseDirectories = true;

				// RunModal returns 1 when the user confirms; cancelling changes nothing.
				var btnPressed = openPanel.RunModal();

				if (btnPressed == 1)
				{
					string newPath = openPanel.Filename;

					// The shared customer is changed in memory before saving, so it keeps the new
					// path even if the save reports errors.
					myCustomer.CustomerSettings.DefaultFilePath = newPath;

					myCustomerService.UpdateCustomer(myCustomer);

					// On errors the alert is shown and this window stays open for another try.
					if (myCustomerService.Errors.Count > 0)
					{
						PlatformExtensions.ShowAlert("Error Saving", myCustomerService.ErrorListMessage);
						return;
					}

					this.Close();

					MainWindowController myMainWindowController = new CALDATRO.Mac.MainWindowController();
					myMainWindowController.Window.MakeKeyAndOrderFront(this);
				}
			};
		}

		//strongly typed window accessor
		public new MissingPaperPathWindow Window {
			get {
				return (MissingPaperPathWindow)base.Window;
			}
		}

		[Outlet]
		NSButton btnCreateNewFolder { get; set; }

		[Outlet]
		NSButton btnFindFolder { get; set; }

		[Outlet]
		NSTextField lblHelpText { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (lblHelpText != null) {
				lblHelpText.Dispose ();
				lblHelpText = null;
			}

			if (btnFindFolder != null) {
				btnFindFolder.Dispose ();
				btnFindFolder = null;
			}

			if (btnCreateNewFolder != null) {
				btnCreateNewFolder.Dispose ();
				btnCreateNewFolder = null;
			}
		}
	}
}
