/*
 * Drives the account settings screen. ViewDidLoad loads the current customer into _customer, fills
 * the form from it and shows either the license expiration or the remaining trial days. It then
 * wires the buttons. Editing a text field or picking a new folder reveals the Cancel and Update
 * buttons. Cancel refills the form from _customer, and Update writes the edited values back
 * through CustomerService. Logout, once confirmed, replaces the shared GlobalContext and swaps the
 * main window for a login window. Every helper reads _customer, so it must not run before
 * ViewDidLoad.
 */
using System;
using Foundation;
using AppKit;
using CALDATRO.Client;
using CoreAnimation;
using CoreGraphics;

namespace CALDATRO.Mac
{
    [Register ("MySettingsViewController")]
    public class MySettingsViewController : NSViewController
    {
		#region Constructors

		/// <summary>
		/// The customer shown on this screen. ViewDidLoad assigns it, and it is both the source for
		/// ResetFields and the object that UpdateSettings changes and saves.
		/// </summary>
		private Customer _customer;

        // Called when created from unmanaged code
        public MySettingsViewController (IntPtr handle) : base (handle)
        {
            Initialize ();
        }

        // Called when created directly from a XIB file
        [Export ("initWithCoder:")]
        public MySettingsViewController (NSCoder coder) : base (coder)
        {
            Initialize ();
        }

        // Call to load from the XIB/NIB file
        public MySettingsViewController() : base ("MySettingsView", NSBundle.MainBundle)
        {
            Initialize ();
        }

        // Shared initialization code
        void Initialize ()
        {
			// Reading View loads the nib if it is not loaded yet. The white background set here is
			// replaced by light grey in ViewDidLoad.
			View.SetNSViewBackgroundColor(NSColor.White);
        }

		#endregion

		public override void ViewDidLoad()
		{
			base.ViewDidLoad();
			View.SetNSViewBackgroundColor(NSColor.FromRgb(236, 236, 236));
			// Only the navigation controller's view is kept, added as a subview, with Settings
			// passed as the selected entry.
			NavViewHolder.AddSubview(new MainNavigationController(MainNavigationController.NavSelection.Settings).View);
			var _cusSvc = new CustomerService(PlatformExtensions.App.Context);
			_customer = _cusSvc.GetCurrentCustomer();

			// StyleButton's return value is assigned back to each outlet, so later handler wiring
			// applies to whatever button it returns.
			btnLogout = btnLogout.StyleButton(NSColor.FromRgb(255, 255, 255), "HelveticaNeue");
            btnCancel = btnCancel.StyleButton(NSColor.FromRgb(255, 255, 255), "HelveticaNeue");
            btnUpdateSettings = btnUpdateSettings.StyleButton(NSColor.FromRgb(255, 255, 255), "HelveticaNeue");
            btnChangePath = btnChangePath.StyleLinkButton();

			// A "Standard" license shows the expiration date as full month name, two-digit day and
			// four-digit year, and links to account management. Any other license type is treated
			// as a trial and links to the store.
			if (PlatformExtensions.App.Context.License.LicenseType == "Standard")
			{
				lblFreeTrialLabel.StringValue = "Account Expires:";
				lblFreeTrialValue.StringValue = PlatformExtensions.App.Context.License.Expiration.ToString("MMMM dd, yyyy");
				// The value label is moved 30 points to the left for the Standard layout. Frame is
				// a struct, so it is copied, changed and assigned back.
				var frame = lblFreeTrialValue.Frame;
				frame.X = frame.X - 30;
				lblFreeTrialValue.Frame = frame;
				btnAccountLink.Title = "Manage My Account";
				btnAccountLink = btnAccountLink.StyleLinkButton();
				btnAccountLink.Activated += (a, c) =>
				{
					AppleScripts.OpenHyperlink.Execute("https://www.vendor.example/Login.aspx");
				};
			}
			else
			{
				lblFreeTrialLabel.StringValue = "Free Trial Remaining:";
				// This subtracts the expiration from now, so a future expiration gives a negative
				// span. Abs turns it into a count: an expiration 12 days and some hours ahead
				// gives Days = -12, which shows "12 Days Left".
				var length = DateTime.Now - PlatformExtensions.App.Context.License.Expiration;
				int days = Math.Abs(length.Days);
				lblFreeTrialValue.StringValue = days + " Days Left";
				lblFreeTrialValue.TextColor = NSColor.Red;
				btnAccountLink.Title = "Ready to be awesome? Click here to buy now!";
				btnAccountLink = btnAccountLink.StyleLinkButton();
				btnAccountLink.Activated += (a, c) =>
				{
					AppleScripts.OpenHyperlink.Execute("https://store.vendor.example");
				};
			}

			// The form is filled and the action buttons hidden before the Changed handlers below
			// are attached. After that, an edit in any of the three text fields reveals Cancel and
			// Update.
			ResetFields();
			txtFirstName.Changed += (a, c) =>
			{
				ShowActionButtons();
			};

			txtLastName.Changed += (a, c) =>
			{
				ShowActionButtons();
			};

			txtInstitution.Changed += (a, c) =>
			{
				ShowActionButtons();
			};

			btnUpdateSettings.Activated += (a, c) =>
			{
				UpdateSettings();
			};

			btnCancel.Activated += (a, c) =>
			{
				ResetFields();
			};

			btnChangePath.Activated += (a, c) =>
			{
				BrowseDirectory();
			};

			btnLogout.Activated += (a, c) => 
			{
                var alert = new NSAlert()
                {
                    MessageText = "Logout",
                    InformativeText = "Are you sure you want to logout?"
                };

                alert.AddButton("Yes");
                alert.AddButton("No");

                // 1000 is AppKit's return code for the first added button, "Yes". Any other
                // response leaves the user logged in.
                var resp = alert.RunModal();
                if (resp != 1000)
                    return;

                Logout();
            };

			AccessibilityHelper.SetAccessibilityLabel(btnLogout, "Logout of CALDATRO Account");
			AccessibilityHelper.SetAccessibilityLabel(btnChangePath, "Change Default Paper Save Folder");
		}

		/// <summary>
		/// Logs out through CustomerService, then rebuilds and loads a fresh GlobalContext. It
		/// opens a login window prefilled with the old email and an empty second argument, and
		/// finally closes the previous main window.
		/// </summary>
		private void Logout()
		{
			var cService = new CustomerService(PlatformExtensions.App.Context);
			// The email and main window controller are read before the context is replaced,
			// because later reads of PlatformExtensions.App.Context reach the new GlobalContext.
			var email = PlatformExtensions.App.Context.Email;
            var overallWnd = PlatformExtensions.App.Context.MainWindowController;
			cService.Logout();

			PlatformExtensions.App.Context = new GlobalContext();
			PlatformExtensions.App.Context.Load();
			
            var wnd = new LoginWindowController(email, "", false);
            wnd.Window.Center();
            wnd.Window.MakeKeyAndOrderFront(this);
            overallWnd.Window.Close();
        }

		/// <summary>
		/// Lets the user pick one directory, not files, and shows it in lblFilePath. Nothing is
		/// saved until UpdateSettings runs.
		/// </summary>
		private void BrowseDirectory()
		{
			var openPanel = new NSOpenPanel();
			openPanel.Prompt = "Select";
			openPanel.CanChooseFiles = false;
			openPanel.CanChooseDirectories = true;

			// 1 is the OK response. If the panel is cancelled, the label and buttons stay as they
			// were.
			if (openPanel.RunModal() == 1)
			{
				var directory = openPanel.Filename;
				lblFilePath.StringValue = directory;
				// Picking the saved default path again hides Cancel and Update, and any other path
				// shows them.
				if (directory != _customer.CustomerSettings.DefaultFilePath)
					ShowActionButtons();
				else
					HideActionButtons();
			}
		}

		private void ShowActionButtons()
		{
			btnCancel.Hidden = false;
			btnUpdateSettings.Hidden = false;
		}

		private void HideActionButtons()
		{
			btnCancel.Hidden = true;
			btnUpdateSettings.Hidden = true;
		}

		/// <summary>
		/// Refills every field from _customer and hides the action buttons. Cancel calls it to
		/// throw away unsaved edits.
		/// </summary>
		private void ResetFields()
		{
			lblEmail.StringValue = _customer.Email;
			txtFirstName.StringValue = _customer.FirstName;
			txtLastName.StringValue = _customer.LastName;
			txtInstitution.StringValue = _customer.Institution;
			lblFilePath.StringValue = _customer.CustomerSettings.DefaultFilePath;
			
			HideActionButtons();
		}

		/// <summary>
		/// Copies the form into _customer, trimming the names and institution. The file path is
		/// taken from the label that BrowseDirectory sets, not from a text field. Then it saves
		/// through a new CustomerService.
		/// </summary>
		private void UpdateSettings()
		{
            _customer.FirstName = txtFirstName.StringValue.Trim();
			_customer.LastName = txtLastName.StringValue.Trim();
            _customer.Institution = txtInstitution.StringValue.Trim();
            _customer.CustomerSettings.DefaultFilePath = lblFilePath.StringValue;
			var cService = new CustomerService(PlatformExtensions.App.Context);
			cService.UpdateCustomer(_customer);
            // If any error is reported, an alert shows the service's combined message and the
            // action buttons stay visible. Only a save with no errors hides them.
            if (cService.Errors.Count > 0)
            {
                PlatformExtensions.ShowAlert("Error Saving", cService.ErrorListMessage);
            }
            else
            {
                HideActionButtons();
            }
		}

		/// <summary>
		/// Hides the base View with a typed version. The cast throws if the nib's root view is not
		/// a MySettingsView.
		/// </summary>
		public new MySettingsView View
		{
			get
			{
				return (MySettingsView)base.View;
			}
		}

		[Outlet]
		NSButton btnAccountLink { get; set; }

		[Outlet]
		NSButton btnCancel { get; set; }

		[Outlet]
		NSButton btnChangePath { get; set; }

		[Outlet]
		NSButton btnLogout { get; set; }

		[Outlet]
		NSButton btnUpdateSettings { get; set; }

		[Outlet]
		NSTextField lblEmail { get; set; }

		[Outlet]
		NSTextField lblFilePath { get; set; }

		[Outlet]
		NSTextField lblFreeTrialLabel { get; set; }

		[Outlet]
		NSTextField lblFreeTrialValue { get; set; }

		[Outlet]
		NSView NavViewHolder { get; set; }

		[Outlet]
		NSTextField txtFirstName { get; set; }

		[Outlet]
		NSTextField txtInstitution { get; set; }

		[Outlet]
		NSTextField txtLastName { get; set; }

		/// <summary>
		/// Disposes each outlet that is not null and sets it to null, so a second call skips those
		/// already released.
		/// </summary>
		void ReleaseDesignerOutlets()
		{
			if (btnLogout != null)
			{
				btnLogout.Dispose();
				btnLogout = null;
			}

			if (NavViewHolder != null)
			{
				NavViewHolder.Dispose();
				NavViewHolder = null;
			}

			if (lblEmail != null)
			{
				lblEmail.Dispose();
				lblEmail = null;
			}

			if (lblFreeTrialLabel != null)
			{
				lblFreeTrialLabel.Dispose();
				lblFreeTrialLabel = null;
			}

			if (lblFreeTrialValue != null)
			{
				lblFreeTrialValue.Dispose();
				lblFreeTrialValue = null;
			}

			if (btnAccountLink != null)
			{
				btnAccountLink.Dispose();
				btnAccountLink = null;
			}

			if (txtFirstName != null)
			{
				txtFirstName.Dispose();
				txtFirstName = null;
			}

			if (txtLastName != null)
			{
				txtLastName.Dispose();
				txtLastName = null;
			}

			if (txtInstitution != null)
			{
				txtInstitution.Dispose();
				txtInstitution = null;
			}

			if (lblFilePath != null)
			{
				lblFilePath.Dispose();
				lblFilePath = null;
			}

			if (btnChangePath != null)
			{
				btnChangePath.Dispose();
				btnChangePath = null;
			}

			if (btnCancel != null)
			{
				btnCancel.Dispose();
				btnCancel = null;
			}

			if (btnUpdateSettings != null)
			{
				btnUpdateSettings.Dispose();
				btnUpdateSettings = null;
			}
		}
	}
}
