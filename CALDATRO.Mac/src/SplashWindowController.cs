using System;

using AppKit;
using Foundation;
using Mindscape.Raygun4Net;
using CALDATRO.Client;

namespace CALDATRO.Mac
{
	[Register ("SplashWindowController")]
	public class SplashWindowController : NSWindowController
	{
		public SplashWindowController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public SplashWindowController(NSCoder coder) : base(coder)
		{
		}

		/// <summary>
		/// The SplashWindow nib loads on first access to Window.
		/// </summary>
		public SplashWindowController() : base("SplashWindow")
		{
		}

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();

			// Same chromeless styling as the login window.
			Window.StyleMask = Window.StyleMask | NSWindowStyle.FullSizeContentView;
			Window.TitleVisibility = NSWindowTitleVisibility.Hidden;
			Window.TitlebarAppearsTransparent = true;
			Window.MovableByWindowBackground = true;
			Window.BackgroundColor = NSColor.White;

		}

		public override void WindowDidLoad()
		{
			SplashProgress.StartAnimation(this);

			// The label's xxxx placeholder becomes the current year.
			lblCopyright.StringValue = lblCopyright.StringValue.Replace("xxxx", DateTime.Now.Year.ToString());
		}

		public SplashWindow Window
		{
			get { return (SplashWindow)base.Window; }
		}


		/// <summary>
		/// Context.Load must run first, because the schema check uses its DBConnection and the
		/// branch below reads License and WordVersions.
		/// </summary>
		public void RunDiagnostics()
		{
			PlatformExtensions.App.Context.DebugLog.LogMessage("ScreenView: Splash");
			PlatformExtensions.App.Context.Load();

			// Perform any database schema modifications or migrations
			DBService myDatabaseMigrationService = new DBService(PlatformExtensions.App.Context);
			myDatabaseMigrationService.SchemaCheck(PlatformExtensions.App.Context.DBConnection);

			// Perform login activity, check for customer license, force app update, etc
			CustomerService myCustomerService = new CustomerService(PlatformExtensions.App.Context);

			// Without a stored license: if no Word versions are found, the Word-not-installed
			// window opens; otherwise the login window opens with no prefill.
			if (!PlatformExtensions.App.Context.License.HasLicense)
			{
				if (!PlatformExtensions.App.Context.WordVersions.HasAny)
				{
					WordNotInstalledWindowController win = new WordNotInstalledWindowController();
					win.Window.Center();
					win.Window.MakeKeyAndOrderFront(this);
					Close();
				}
				else
				{
					LoginWindowController win = new LoginWindowController("", "", false);
					win.Window.Center();
					win.Window.MakeKeyAndOrderFront(this);
					Close();
				}
			}
			else
			{
				// A stored license is checked with ValidateActivation instead of a fresh login.
				LoginResult result = myCustomerService.ValidateActivation();
				HandleLoginResult(result, myCustomerService);
			}
		}

		private void HandleLoginResult(LoginResult result, CustomerService myCustomerService)
		{
			switch (result.Status)
			{
				case Enums.LoginStatus.Unknown:
					PlatformExtensions.ShowAlert("Unknown", "This is embarrasing. Please contact support.");

					Close();
					break;

				case Enums.LoginStatus.Ok:
				// Warning is handled like Ok here, so an activation validated with a warning still
				// opens the app.
				case Enums.LoginStatus.Warning:
					PlatformExtensions.RefreshOpenPapers();
					// Stores the session's unique ID on the shared context.
					PlatformExtensions.App.Context.SessionID = result.Session.SessionUniqueID;

					RaygunClient.Current.UserInfo = new Mindscape.Raygun4Net.Messages.RaygunIdentifierMessage(PlatformExtensions.App.Context.License.CustomerID.ToString())
					{
						IsAnonymous = false,
						FullName = result.Customer.FullName,
						FirstName = result.Customer.FirstName,
						Email = PlatformExtensions.App.Context.Email
					};

					// Sync is skipped when offline, and startup continues either way.
					if (PlatformExtensions.App.Context.HasInternetConnection)
					{
						SyncService mySync = new SyncService(PlatformExtensions.App.Context);
						mySync.Sync(PlatformExtensions.App.Context.License.CustomerID, false);
					}

					ReferenceService myRefService = new ReferenceService(PlatformExtensions.App.Context);
					myRefService.CleanReferences();

					Customer cust = myCustomerService.GetCurrentCustomer();

					// If the customer's default paper folder is missing, the missing-path window
					// opens instead of the main window.
					if (!PlatformExtensions.App.Context.FileOperations.DoesFolderExist(cust.CustomerSettings.DefaultFilePath))
					{

						Close();

						MissingPaperPathWindowController win = new MissingPaperPathWindowController();
						win.Window.Center();
						win.Window.MakeKeyAndOrderFront(this);
					}
					else
					{ 
						// The subscription prompt needs all three of these: the Support role, a
						// desktop subscription end date in the past, and a last prompt more than
						// 30 days ago. Example: with an expired subscription and a prompt 40 days
						// ago, now minus 30 days is later than that prompt, so the expired window
						// opens. With a prompt 5 days ago, the main window opens.
						Close();
						// CHECK FOR SUPPORT *********
						if (result.Customer.CustomerProducts.CALDATRODesktopRoleID == Enums.CALDATRODesktopRole.Support
							&& result.Customer.CustomerProducts.SubscriptionExpirationDesktop < DateTime.Now
							&& DateTime.Now.AddDays(-30) > cust.LocalInfo.LastSupportUpdatePrompt)
						{
							SubscriptionExpiredWindowController win = new SubscriptionExpiredWindowController();
							win.Window.MakeKeyAndOrderFront(this);
						}
						else
						{ 
							MainWindowController win = new MainWindowController();
							win.Window.MakeKeyAndOrderFront(this);
						}
					}

					break;

				case Enums.LoginStatus.Unauthorized:
					PlatformExtensions.ShowAlert("Unauthorized", "Login failed");

					Close();
					break;

				case Enums.LoginStatus.Expired:
					PlatformExtensions.ShowAlert("Expired", "Your account is expired");

					Close();
					break;

				case Enums.LoginStatus.NoConnection:

					PlatformExtensions.ShowAlert("Connection Failed", "Sorry, but we are unable to connect to the CALDATRO Servers at this time.");

					Close();
					break;

				// A first error of IncorrectPassword is treated as a changed password: login
				// reopens with the saved email, a message and passwordChanged true. Other database
				// errors show an alert and leave the splash open.
				case Enums.LoginStatus.DbError:
					string errorMsg = myCustomerService.ErrorListMessage;
					Boolean isPasswordChanged = false;

					if (myCustomerService.Errors.Count > 0 && myCustomerService.Errors[0].ErrorType == Enums.ErrorMessageType.IncorrectPassword)
					{
						isPasswordChanged = true;
					}

					if (isPasswordChanged)
					{
						LoginWindowController win = new LoginWindowController(PlatformExtensions.App.Context.Email, "Your password has been changed.  Please enter your new password.", true);
						win.Window.Center();
						win.Window.MakeKeyAndOrderFront(this);
						Close();
					}
					else
					{
						PlatformExtensions.ShowAlert("Error", errorMsg);
					}
					break;

				case Enums.LoginStatus.NoLicenseType:
				case Enums.LoginStatus.NoLicenseKey:
					PlatformExtensions.ShowAlert("Error", "Sorry, it looks like this license/activation is not valid");

					Close();
					break;

				case Enums.LoginStatus.TrialExpired:
					// Trial expiry gets its own window instead of an alert.
					TrialExpiredWindowController win2 = new TrialExpiredWindowController();
					win2.Window.Center();
					win2.Window.MakeKeyAndOrderFront(this);
					Close();
					break;

				case Enums.LoginStatus.ProductNotPurchased:
					PlatformExtensions.ShowAlert("Product Not Purchased", "Sorry, you havent purchased this product");

					Close();
					break;

				case Enums.LoginStatus.NoConnectionPhoneHome:
					PlatformExtensions.ShowAlert("Phone Home", "Sorry, you must connect to the internet to verify your activation");

					Close();
					break;

				case Enums.LoginStatus.TooManyActivations:
					PlatformExtensions.ShowAlert("Activations", "You have exceeded your activations");

					Close();
					break;

				case Enums.LoginStatus.OldVersion:
					PlatformExtensions.ShowAlert("Version", "You must update your license to run this version");

					Close();
					break;

				case Enums.LoginStatus.KillVersion:
					// The full result goes to the kill-version window.
					KillVersionWindowController wrapper = new KillVersionWindowController(result);
					wrapper.Window.MakeKeyAndOrderFront(this);
					Close();
					break;

			}
		}

		[Outlet]
		private NSImageView imgLoading { get; set; }

		[Outlet]
		private NSTextField lblCopyright { get; set; }

		[Outlet]
		private NSProgressIndicator SplashProgress { get; set; }

		/// <summary>
		/// Disposes and clears each outlet that is set.
		/// </summary>
		private void ReleaseDesignerOutlets()
		{
			if (imgLoading != null)
			{
				imgLoading.Dispose();
				imgLoading = null;
			}

			if (lblCopyright != null)
			{
				lblCopyright.Dispose();
				lblCopyright = null;
			}

			if (SplashProgress != null)
			{
				SplashProgress.Dispose();
				SplashProgress = null;
			}
		}
	}
}
