/*
 * Drives the sign-in window and defines the Serilog-backed debug log. The controller is created
 * with an optional prefilled email, a password message and a flag, and styles the chromeless
 * window when the nib loads. Login validates the two fields, calls CustomerService.Activate and
 * passes the result to HandleLoginResult. That method either marks the fields with an error, shows
 * an alert, or opens the next window and closes this one. DebugLog points the global Serilog
 * logger at a rolling file and tags each entry with the current customer ID.
 */
using System;

using AppKit;
using CoreGraphics;
using Foundation;
using Mindscape.Raygun4Net;
using CALDATRO.Client;
using Serilog;

namespace CALDATRO.Mac
{
	[Register ("LoginWindowController")]
	public class LoginWindowController : NSWindowController
	{
		/// <summary>
		/// Prefill values applied in AwakeFromNib; an empty string means no prefill.
		/// </summary>
		private string _defaultEmail;
		private string _defaultPasswordMessage;
		/// <summary>
		/// When true, a successful login opens the main window directly instead of the tutorial;
		/// the splash screen passes true after a password change.
		/// </summary>
		private bool _passwordChanged;

		public LoginWindowController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public LoginWindowController(NSCoder coder) : base(coder)
		{
		}

		/// <summary>
		/// A window controller built from a nib name loads the nib on first access to Window, so
		/// these fields are set before AwakeFromNib reads them.
		/// </summary>
		public LoginWindowController(string defaultEmail = "", string defaultPasswordMessage = "", bool passwordChanged = false) : base("LoginWindow")
		{
			_defaultEmail = defaultEmail;
			_defaultPasswordMessage = defaultPasswordMessage;
			_passwordChanged = passwordChanged;

			PlatformExtensions.App.Context.DebugLog.LogMessage("ScreenView: Login");
		}

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();

			// Extends content under a hidden, transparent title bar and lets the user drag the
			// window by its background.
			Window.StyleMask = Window.StyleMask | NSWindowStyle.FullSizeContentView;
			Window.TitleVisibility = NSWindowTitleVisibility.Hidden;
			Window.TitlebarAppearsTransparent = true;
			Window.MovableByWindowBackground = true;
			Window.BackgroundColor = NSColor.White;

			FormatButtons();

			// Makes this controller the password field's delegate, so EditingEnded receives
			// controlTextDidEndEditing.
			txtPassword.WeakDelegate = this;

			// A prefilled email moves focus straight to the password field.
			if (_defaultEmail.Length > 0)
			{
				txtEmail.StringValue = _defaultEmail;
				txtPassword.BecomeFirstResponder();
			}

			// Shows the message under the password field with the error tint. Focusing email and
			// then password leaves the password field focused, because the last call to
			// BecomeFirstResponder wins.
			if (_defaultPasswordMessage.Length > 0)
			{
				PasswordError.StringValue = _defaultPasswordMessage;
				txtPassword.Cell.BackgroundColor = NSColor.FromDeviceRgba(245, 23, 0, 25);
				txtEmail.BecomeFirstResponder();
				txtPassword.BecomeFirstResponder();
			}

			// Handlers are attached here because the outlets are only connected once the nib has
			// loaded.
			btnLogin.Activated += (sender, e) => Login();
			btnCreateAccount.Activated += (sender, e) => CreateAccount();
		}

		public LoginWindow Window
		{
			get { return (LoginWindow)base.Window; }
		}

		[Export("controlTextDidEndEditing:")]
		public void EditingEnded(NSNotification notification)
		{
			// NSTextMovement in UserInfo tells how editing ended. Only Return submits, so Tab or a
			// click elsewhere just ends editing.
			NSNumber movement = (NSNumber)notification.UserInfo.ObjectForKey(new NSString("NSTextMovement"));
			if (movement.Int32Value == (int)NSTextMovement.Return)
			{
				Login();
			}
		}

		/// <summary>
		/// Rebuilds each button title as an attributed string over its full length: 16-point
		/// Helvetica Neue for the two main buttons, and 11-point in another colour for the
		/// forgot-password button.
		/// </summary>
		private void FormatButtons()
		{
			NSMutableAttributedString buttonTitle = new NSMutableAttributedString(btnLogin.AttributedTitle);
			buttonTitle.AddAttribute(NSStringAttributeKey.ForegroundColor, NSColor.FromRgb(255, 255, 255), new NSRange(0, btnLogin.Title.Length));
			buttonTitle.AddAttribute(NSStringAttributeKey.Font, NSFont.FromFontName("HelveticaNeue", 16), new NSRange(0, btnLogin.Title.Length));
			btnLogin.AttributedTitle = buttonTitle;

			buttonTitle = new NSMutableAttributedString(btnCreateAccount.AttributedTitle);
			buttonTitle.AddAttribute(NSStringAttributeKey.ForegroundColor, NSColor.FromRgb(255, 255, 255), new NSRange(0, btnCreateAccount.Title.Length));
			buttonTitle.AddAttribute(NSStringAttributeKey.Font, NSFont.FromFontName("HelveticaNeue", 16), new NSRange(0, btnCreateAccount.Title.Length));
			btnCreateAccount.AttributedTitle = buttonTitle;

			NSMutableAttributedString linkTitle = new NSMutableAttributedString(ForgotPasswordButton.AttributedTitle);
			linkTitle.AddAttribute(NSStringAttributeKey.ForegroundColor, NSColor.FromRgb(39, 102, 155), new NSRange(0, ForgotPasswordButton.Title.Length));
			linkTitle.AddAttribute(NSStringAttributeKey.Font, NSFont.FromFontName("HelveticaNeue", 11), new NSRange(0, ForgotPasswordButton.Title.Length));
			ForgotPasswordButton.AttributedTitle = linkTitle;
		}

		/// <summary>
		/// Hands this controller to the account-creation window, then closes the login window.
		/// </summary>
		private void CreateAccount()
		{
			CreateAccountWindowController win = new CreateAccountWindowController(this);
			win.Window.Center();
			win.Window.MakeKeyAndOrderFront(this);
			Close();
		}

		/// <summary>
		/// Puts the message under the email field and tints both fields, because the message covers
		/// the pair; focus ends on the password field.
		/// </summary>
		private void ShowLoginError(string message)
		{
			EmailError.StringValue = message;
			txtEmail.Cell.BackgroundColor = NSColor.FromDeviceRgba(245, 23, 0, 25);
			txtPassword.Cell.BackgroundColor = NSColor.FromDeviceRgba(245, 23, 0, 25);
			txtPassword.BecomeFirstResponder();
			txtEmail.BecomeFirstResponder();
			txtPassword.BecomeFirstResponder();
		}

		/// <summary>
		/// Maps each login status to an outcome. Field errors and alerts keep this window open for
		/// a retry. Ok, TooManyActivations and KillVersion open another window and close this one.
		/// A status with no case, such as Expired, leaves the window unchanged.
		/// </summary>
		private void HandleLoginResult(LoginResult result, CustomerService myCustomerService)
		{
			switch (result.Status)
			{
				case Enums.LoginStatus.Unknown:
					ShowLoginError("Unknown Error. This is embarrasing. Please contact support.");
					break;

				case Enums.LoginStatus.Ok:
					// Identifies the signed-in customer to Raygun, so later crash reports carry
					// the customer ID, name and email.
					RaygunClient.Current.UserInfo = new Mindscape.Raygun4Net.Messages.RaygunIdentifierMessage(PlatformExtensions.App.Context.License.CustomerID.ToString())
					{
						IsAnonymous = false,
						FullName = result.Customer.FullName,
						FirstName = result.Customer.FirstName,
						Email = PlatformExtensions.App.Context.Email
					};

					// After a password change the tutorial is skipped and the main window opens.
					if (_passwordChanged)
					{
						MainWindowController win = new MainWindowController();
						win.Window.MakeKeyAndOrderFront(this);
					}
					else
					{
						TutorialWindowController win = new TutorialWindowController();
						win.Window.MakeKeyAndOrderFront(this);
					}
					Close();
					break;

				case Enums.LoginStatus.Unauthorized:
					ShowLoginError("The user name or password provided is incorrect.");
					break;

				// Warning counts as a connection failure here, whereas the splash screen treats it
				// like Ok.
				case Enums.LoginStatus.NoConnection:
				case Enums.LoginStatus.Warning:
					PlatformExtensions.ShowAlert("Connection Failed", "Sorry, but we are unable to connect to the CALDATRO Servers at this time.");
					break;

				// Shows the service's combined error text, except that a first error of
				// IncorrectPassword becomes the usual bad-credentials message.
				case Enums.LoginStatus.DbError:
					string errorMsg = myCustomerService.ErrorListMessage;

					if (myCustomerService.Errors.Count > 0 && myCustomerService.Errors[0].ErrorType == Enums.ErrorMessageType.IncorrectPassword)
					{
						errorMsg = "The user name or password provided is incorrect.";
					}

					ShowLoginError(errorMsg);
					break;

				case Enums.LoginStatus.NoLicenseType:
				case Enums.LoginStatus.NoLicenseKey:
					PlatformExtensions.ShowAlert("Error", "Sorry, it looks like this license/activation is not valid");
					break;

				case Enums.LoginStatus.TrialExpired:
					PlatformExtensions.ShowAlert("Expired", "Your trial has expired");
					break;

				case Enums.LoginStatus.ProductNotPurchased:
					PlatformExtensions.ShowAlert("Product Not Purchased", "Sorry, you havent purchased this product");
					break;

				case Enums.LoginStatus.TooManyActivations:
					TooManyActivationsWindowController activationsWin = new TooManyActivationsWindowController(this);
					activationsWin.Window.Center();
					activationsWin.Window.MakeKeyAndOrderFront(this);
					Close();
					break;

				case Enums.LoginStatus.OldVersion:
					PlatformExtensions.ShowAlert("Version", "You must update your license to run this version");
					break;

				case Enums.LoginStatus.KillVersion:
					KillVersionWindowController wrapper = new KillVersionWindowController(result);
					wrapper.Window.MakeKeyAndOrderFront(this);
					Close();
					break;
			}
		}

		/// <summary>
		/// Runs before each attempt, so errors from the previous try are cleared: both fields go
		/// back to white and both labels are emptied.
		/// </summary>
		private void ClearErrors()
		{
			txtEmail.Cell.BackgroundColor = NSColor.White;
			txtPassword.Cell.BackgroundColor = NSColor.White;
			txtEmail.BecomeFirstResponder();
			txtPassword.BecomeFirstResponder();
			EmailError.StringValue = "";
			PasswordError.StringValue = "";
		}

		public void SetFocusOnEmail()
		{
			txtEmail.BecomeFirstResponder();
		}

		/// <summary>
		/// Validates locally before calling the service. Both fields are checked so both errors can
		/// show at once, and whitespace-only input counts as missing. Example: email filled and
		/// password blank gives only the password error, with focus on the password field.
		/// </summary>
		private void Login()
		{
			string email = txtEmail.StringValue;
			string password = txtPassword.StringValue;

			// Logs the email as typed, before trimming.
			PlatformExtensions.App.Context.DebugLog.LogMessage("LoginAttempt: [" + email + "]");

			bool emailMissing = false;
			bool passwordMissing = false;

			ClearErrors();

			if (email.Trim().Length == 0)
			{
				txtEmail.Cell.BackgroundColor = NSColor.FromDeviceRgba(245, 23, 0, 25);
				EmailError.StringValue = "Email is required";
				emailMissing = true;
				txtPassword.BecomeFirstResponder();
				txtEmail.BecomeFirstResponder();
			}

			if (password.Trim().Length == 0)
			{
				txtPassword.Cell.BackgroundColor = NSColor.FromDeviceRgba(245, 23, 0, 25);
				PasswordError.StringValue = "Password is required";
				passwordMissing = true;
				txtEmail.BecomeFirstResponder();
				txtPassword.BecomeFirstResponder();
			}

			// Email takes focus when both fields are missing.
			if (passwordMissing || emailMissing)
			{
				if (emailMissing)
				{
					txtEmail.BecomeFirstResponder();
				}
				else
				{
					txtPassword.BecomeFirstResponder();
				}
				return;
			}

			// Activate runs synchronously with trimmed values. The service instance is passed on
			// so the DbError case can read its Errors.
			CustomerService myCustomerService = new CustomerService(PlatformExtensions.App.Context);
			LoginResult result = myCustomerService.Activate(email.Trim(), password.Trim());

			PlatformExtensions.App.Context.DebugLog.LogMessage("LoginStatus: " + result.Status.ToString());

			HandleLoginResult(result, myCustomerService);
		}

		[Outlet]
		private NSButton btnCreateAccount { get; set; }

		[Outlet]
		private NSButton btnLogin { get; set; }

		[Outlet]
		private NSTextField EmailError { get; set; }

		[Outlet]
		private NSButton ForgotPasswordButton { get; set; }

		[Outlet]
		private NSTextField PasswordError { get; set; }

		[Outlet]
		private NSTextField txtEmail { get; set; }

		[Outlet]
		private NSTextFieldCell txtEmailFieldCell { get; set; }

		[Outlet]
		private NSSecureTextField txtPassword { get; set; }

		/// <summary>
		/// Opens password recovery with the current email text prefilled, then closes this window.
		/// </summary>
		[Action("ForgotPasswordButtonClick:")]
		private void ForgotPasswordButtonClick(NSObject sender)
		{
			ForgottenPasswordWindowController win = new ForgottenPasswordWindowController(txtEmail.StringValue);
			win.Window.Center();
			win.Window.MakeKeyAndOrderFront(this);
			Close();
		}

		/// <summary>
		/// Disposes and clears each outlet that is connected.
		/// </summary>
		private void ReleaseDesignerOutlets()
		{
			if (btnLogin != null)
			{
				btnLogin.Dispose();
				btnLogin = null;
			}

			if (EmailError != null)
			{
				EmailError.Dispose();
				EmailError = null;
			}

			if (ForgotPasswordButton != null)
			{
				ForgotPasswordButton.Dispose();
				ForgotPasswordButton = null;
			}

			if (PasswordError != null)
			{
				PasswordError.Dispose();
				PasswordError = null;
			}

			if (txtEmail != null)
			{
				txtEmail.Dispose();
				txtEmail = null;
			}

			if (txtEmailFieldCell != null)
			{
				txtEmailFieldCell.Dispose();
				txtEmailFieldCell = null;
			}

			if (txtPassword != null)
			{
				txtPassword.Dispose();
				txtPassword = null;
			}

			if (btnCreateAccount != null)
			{
				btnCreateAccount.Dispose();
				btnCreateAccount = null;
			}
		}
	}

	/// <summary>
	/// The constructor replaces Serilog's static Log.Logger, so each new DebugLog redirects all
	/// logging in the process.
	/// </summary>
	public class DebugLog : IDebugLog
	{
		public string LogPath
		{
			get { return _logPath; }
		}


		private string _dirPath = "";
		private string _dbName = "";
		private string _logPath = "";


		public DebugLog()
		{
			// Log files go under ~/Library/Application Support/CALDATRO/logs.
			_dirPath = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile) + "/Library/Application Support/CALDATRO/";

			_logPath = System.IO.Path.Combine(_dirPath + "logs/", "CALDATRO.log");

			// The rolling-file sink adds a date to the file name, so this undated path is given
			// only to Serilog.
			Serilog.Log.Logger = new Serilog.LoggerConfiguration().WriteTo.RollingFile(_logPath, Serilog.Events.LogEventLevel.Verbose).CreateLogger();

			// LogPath is rebuilt with today's yyyyMMdd stamp to match the dated file the sink
			// writes. It keeps that day even if the app runs past midnight.
			_logPath = System.IO.Path.Combine(_dirPath + "logs/", "CALDATRO-" + DateTime.Now.ToString("yyyyMMdd") + ".log");
		}


		/// <summary>
		/// User is the customer ID, or an empty string when there is no app, no customer or no
		/// positive ID.
		/// </summary>
		public void LogMessage(string message)
		{
			string user = "";
			if (PlatformExtensions.App != null && PlatformExtensions.App.Context.Customer != null && PlatformExtensions.App.Context.Customer.CustomerID > 0)
			{
				user = PlatformExtensions.App.Context.Customer.CustomerID.ToString();
			}

			Serilog.Log.ForContext("User", user).Information(message);
		}


		/// <summary>
		/// Flushes buffered entries and closes the logger's sinks.
		/// </summary>
		public void CloshAndFlush()
		{
			Serilog.Log.CloseAndFlush();
		}


		/// <summary>
		/// Serializes the object to JSON with Json.NET and logs it after the message and a newline,
		/// tagged with the same User property as LogMessage.
		/// </summary>
		public void LogObject(string message, object objectToLog)
		{
			string text = message + ":" + System.Environment.NewLine + Newtonsoft.Json.JsonConvert.SerializeObject(objectToLog);

			string user = "";
			if (PlatformExtensions.App != null && PlatformExtensions.App.Context.Customer != null && PlatformExtensions.App.Context.Customer.CustomerID > 0)
			{
				user = PlatformExtensions.App.Context.Customer.CustomerID.ToString();
			}

			Serilog.Log.ForContext("User", user).Information(text);
		}
	}
}
