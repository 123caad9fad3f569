/*
 * Runs the trial sign-up window. On load it styles the borderless window, pre-fills first and last
 * name from the customer service's default user info, focuses the first empty field, wires both
 * buttons and becomes the text delegate of all six input fields. Pressing Start Trial, or Return
 * in any field, runs CreateAccount, which clears old error marks and validates every field in a
 * fixed order. Only when nothing fails does it send a Customer to StartTrial. HandleLoginResult
 * then turns the returned status into inline error labels, an alert, or a switch to another
 * window.
 */
using AppKit;
using Foundation;
using System;

namespace CALDATRO.Mac {

    /// <summary>
    /// The registered name lets the nib and the Objective-C runtime bind this managed class, so it
    /// must match the controller class named in the window's nib.
    /// </summary>
    [Register("CreateAccountWindowController")]
    public class CreateAccountWindowController : NSWindowController {
        /// <summary>
        /// Login window to return to on Cancel. Only the constructor that takes it sets it, so a
        /// controller built through the handle or coder constructors has it null, and CancelButton
        /// would then throw.
        /// </summary>
        LoginWindowController _loginController;


        /// <summary>
        /// Used by the runtime when it wraps an existing native instance; _loginController stays
        /// unset.
        /// </summary>
        public CreateAccountWindowController(IntPtr handle) : base(handle)
        {
        }

        /// <summary>
        /// Called when the controller is decoded from an archive; _loginController also stays null
        /// on this path.
        /// </summary>
        [Export("initWithCoder:")]
        public CreateAccountWindowController(NSCoder coder) : base(coder)
        {
        }

        /// <summary>
        /// Normal entry point: loads the nib named CreateAccountWindow and keeps the login
        /// controller so Cancel can bring that window back.
        /// </summary>
        public CreateAccountWindowController(LoginWindowController loginController) 
            : base("CreateAccountWindow")
        {
            this._loginController = loginController;
        }

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();

            // doesn't open with title bar - https://forums.xamarin.com/discussion/38902/changing-nswindow-apperance
            Window.StyleMask |= NSWindowStyle.FullSizeContentView;
            // Hiding the title and making the bar transparent, together with full-size content,
            // leaves no visible title bar. MovableByWindowBackground keeps the window draggable
            // without one.
            Window.TitleVisibility = NSWindowTitleVisibility.Hidden;
            Window.TitlebarAppearsTransparent = true;
            Window.MovableByWindowBackground = true;
            Window.BackgroundColor = NSColor.White;

            // Both buttons get the same look through the StyleButton extension: white,
            // HelveticaNeue, 14 points.
            this.btnCancel.StyleButton(NSColor.FromRgb(255, 255, 255), "HelveticaNeue", 14);
            this.btnStartTrial.StyleButton(NSColor.FromRgb(255, 255, 255), "HelveticaNeue", 14);

            // A fresh service instance is built from the shared app context just to read the
            // default name to pre-fill.
            var customerService = new CALDATRO.Client.CustomerService(PlatformExtensions.App.Context);
            var productUserInfo = customerService.GetDefaultUserInfo();

            // Only non-blank names are copied in. Trimming, lowercasing and then title-casing in
            // the current culture normalises case, so "  mARY ann " becomes "Mary Ann".
            if (productUserInfo.FirstName.Trim().Length > 0)
            {
                this.txtFirstName.StringValue = System.Threading.Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(productUserInfo.FirstName.Trim().ToLower());
            }

            if (productUserInfo.LastName.Trim().Length > 0)
            {
                this.txtLastName.StringValue = System.Threading.Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(productUserInfo.LastName.Trim().ToLower());
            }

            // Focus goes to the first field that is still empty, first name and then last name.
            // When both were pre-filled, it lands on email.
            if (this.txtFirstName.StringValue.Length == 0)
            {
                this.txtFirstName.BecomeFirstResponder();
            }
            else if (this.txtLastName.StringValue.Length == 0)
            {
                this.txtLastName.BecomeFirstResponder();
            }
            else
            {
                this.txtEmail.BecomeFirstResponder();
            }

            // Button handlers are attached here, once for each nib load.
            this.btnCancel.Activated += (a, b) =>
            {
                this.CancelButton();
            };

            this.btnStartTrial.Activated += (a, b) =>
            {
                this.CreateAccount();
            };

            // Making this controller the delegate of all six fields routes their
            // controlTextDidEndEditing: notifications to EditingEnded. That is how Return submits
            // the form.
            this.txtFirstName.WeakDelegate = this;
            this.txtLastName.WeakDelegate = this;
            this.txtEmail.WeakDelegate = this;
            this.txtPassword.WeakDelegate = this;
            this.txtConfirmPassword.WeakDelegate = this;
            this.txtInstitution.WeakDelegate = this;
        }
        
        /// <summary>
        /// Hides the base Window behind a typed view of it. The cast throws InvalidCastException if
        /// the nib's window is not a CreateAccountWindow, and AwakeFromNib goes through this
        /// property too.
        /// </summary>
        new public CreateAccountWindow Window
        {
            get { return (CreateAccountWindow)base.Window; }
        }

        /// <summary>
        /// Returns to the login window. It is recentred and made key before this window closes, so
        /// the user still has a window in front. Requires _loginController to be set.
        /// </summary>
        void CancelButton()
        {
            this._loginController.Window.Center();
            this._loginController.Window.MakeKeyAndOrderFront(this);
            this.Close();
        }

        /// <summary>
        /// Runs whenever any delegated field ends editing, including by Tab or a click elsewhere.
        /// NSTextMovement says why editing ended; 16 is AppKit's return movement, so only Return
        /// submits.
        /// </summary>
        [Export("controlTextDidEndEditing:")]
        public void EditingEnded(Foundation.NSNotification notification)
        {
            if (((Foundation.NSNumber)notification.UserInfo.ObjectForKey((NSString)"NSTextMovement")).Int32Value == (long)16)
            {
                // Code to run when enter is pressed
                this.CreateAccount();
            }

        }

        /// <summary>
        /// Checks every field on each press instead of stopping at the first failure, so all error
        /// labels show together. hasErrors starts false, so the first failing field in order takes
        /// focus. For example, with first name and email blank, both labels are set and both fields
        /// tinted, but focus stays on first name.
        /// </summary>
        void CreateAccount()
        {
            // Old tints and labels are cleared first, so a field fixed since the last attempt no
            // longer shows an error.
            this.ClearErrors();

            var hasErrors = false;

            // Checks use the trimmed text, so a name of only spaces counts as empty, and the
            // 50-character limit applies after trimming.
            if (this.txtFirstName.StringValue.Trim().Length == 0)
            {
                this.FirstNameError.StringValue = "First Name is required";
                // This tint marks every invalid field in this class; ClearErrors sets it back to
                // white.
                this.txtFirstName.Cell.BackgroundColor = NSColor.FromDeviceRgba(245, 23, 0, 25);
                if(!hasErrors)
                {
                    this.txtFirstName.BecomeFirstResponder();
                }
                hasErrors = true;
            }
            else if (this.txtFirstName.StringValue.Trim().Length > 50)
            {
                this.FirstNameError.StringValue = "First Name must be 50 characters or less in length.";
                this.txtFirstName.Cell.BackgroundColor = NSColor.FromDeviceRgba(245, 23, 0, 25);
                if (!hasErrors)
                {
                    this.txtFirstName.BecomeFirstResponder();
                }
                hasErrors = true;
            }


            if (this.txtLastName.StringValue.Trim().Length == 0)
            {
                this.LastNameError.StringValue = "Last Name is required";
                this.txtLastName.Cell.BackgroundColor = NSColor.FromDeviceRgba(245, 23, 0, 25);
                if (!hasErrors)
                {
                    this.txtLastName.BecomeFirstResponder();
                }
                hasErrors = true;
            }
            else if (this.txtLastName.StringValue.Trim().Length > 50)
            {
                this.LastNameError.StringValue = "Last Name must be 50 characters or less in length.";
                this.txtLastName.Cell.BackgroundColor = NSColor.FromDeviceRgba(245, 23, 0, 25);
                if (!hasErrors)
                {
                    this.txtLastName.BecomeFirstResponder();
                }
                hasErrors = true;
            }


            // Email is checked only for presence and for a trimmed length from 6 to 50; its format
            // is not checked here.
            if (this.txtEmail.StringValue.Trim().Length == 0)
            {
                this.EmailError.StringValue = "Email is required";
                this.txtEmail.Cell.BackgroundColor = NSColor.FromDeviceRgba(245, 23, 0, 25);
                if (!hasErrors)
                {
                    this.txtEmail.BecomeFirstResponder();
                }
                hasErrors = true;
            }
            else if (this.txtEmail.StringValue.Trim().Length < 6 || this.txtEmail.StringValue.Trim().Length > 50)
            {
                this.EmailError.StringValue = "Email must be 50 characters or less in length.";
                this.txtEmail.Cell.BackgroundColor = NSColor.FromDeviceRgba(245, 23, 0, 25);
                if (!hasErrors)
                {
                    this.txtEmail.BecomeFirstResponder();
                }
                hasErrors = true;
            }

            // Password and confirmation are each required on their own, so an empty confirmation
            // fails here even when the password is filled.
            if (this.txtPassword.StringValue.Trim().Length == 0)
            {
                this.PasswordError.StringValue = "Password is required";
                this.txtPassword.Cell.BackgroundColor = NSColor.FromDeviceRgba(245, 23, 0, 25);
                if (!hasErrors)
                {
                    this.txtPassword.BecomeFirstResponder();
                }
                hasErrors = true;
            }

            if (this.txtConfirmPassword.StringValue.Trim().Length == 0)
            {
                this.ConfirmPasswordError.StringValue = "Confirm Password is required";
                this.txtConfirmPassword.Cell.BackgroundColor = NSColor.FromDeviceRgba(245, 23, 0, 25);
                if (!hasErrors)
                {
                    this.txtConfirmPassword.BecomeFirstResponder();
                }
                hasErrors = true;
            }

            // The match and length rules run only when both fields are filled, so they never stack
            // on a "required" error. Comparison uses trimmed text, so "secret1 " matches
            // "secret1". A matching "abcde" then fails the 6 to 50 range. Both rules report on the
            // password label and field.
            if (this.txtPassword.StringValue.Trim().Length > 0 && this.txtConfirmPassword.StringValue.Trim().Length > 0)
            {
                if (this.txtPassword.StringValue.Trim() != this.txtConfirmPassword.StringValue.Trim())
                {
                    this.PasswordError.StringValue = "Passwords do not match";
                    this.txtPassword.Cell.BackgroundColor = NSColor.FromDeviceRgba(245, 23, 0, 25);
                    if (!hasErrors)
                    {
                        this.txtPassword.BecomeFirstResponder();
                    }
                    hasErrors = true;
                }
                else if(this.txtPassword.StringValue.Trim().Length < 6 || this.txtPassword.StringValue.Trim().Length > 50)
                {
                    this.PasswordError.StringValue = "Passwords must be between 6 and 50 characters long.";
                    this.txtPassword.Cell.BackgroundColor = NSColor.FromDeviceRgba(245, 23, 0, 25);
                    if (!hasErrors)
                    {
                        this.txtPassword.BecomeFirstResponder();
                    }
                    hasErrors = true;
                }
            }

            // Institution is required but has no length limit here.
            if (this.txtInstitution.StringValue.Trim().Length == 0)
            {
                this.InstitutionError.StringValue = "Institution is required";
                this.txtInstitution.Cell.BackgroundColor = NSColor.FromDeviceRgba(245, 23, 0, 25);
                if (!hasErrors)
                {
                    this.txtInstitution.BecomeFirstResponder();
                }
                hasErrors = true;
            }

            // Email and password also fill their confirm properties. There is no second email
            // field, and the two password fields are already known to be equal.
            if (!hasErrors)
            {
                var account = new Customer()
                {
                    FirstName = this.txtFirstName.StringValue.Trim(),
                    LastName = this.txtLastName.StringValue.Trim(),
                    Email = this.txtEmail.StringValue.Trim(),
                    ConfirmNewEmail = this.txtEmail.StringValue.Trim(),
                    Password = this.txtPassword.StringValue.Trim(),
                    ConfirmNewPassword = this.txtPassword.StringValue.Trim(),
                    Institution = this.txtInstitution.StringValue.Trim(),
                };

                // StartTrial returns its LoginResult directly, so this handler waits for it. The
                // same service instance is passed on because its ErrorListMessage carries the text
                // used for LoginError.
                var myCustomerService = new CALDATRO.Client.CustomerService(PlatformExtensions.App.Context);
                var loginResult = myCustomerService.StartTrial(account);
                this.HandleLoginResult(loginResult, myCustomerService);
            }
        }

        /// <summary>
        /// Resets all six fields to white and empties all six error labels. The focus calls end on
        /// the first name field, so CreateAccount starts from there before it picks the first
        /// failing field.
        /// </summary>
        void ClearErrors()
        {
            this.txtFirstName.Cell.BackgroundColor = NSColor.White;
            this.txtLastName.Cell.BackgroundColor = NSColor.White;
            this.txtEmail.Cell.BackgroundColor = NSColor.White;
            this.txtPassword.Cell.BackgroundColor = NSColor.White;
            this.txtConfirmPassword.Cell.BackgroundColor = NSColor.White;
            this.txtInstitution.Cell.BackgroundColor = NSColor.White;

            this.txtFirstName.BecomeFirstResponder();

            this.FirstNameError.BecomeFirstResponder();
            this.txtFirstName.BecomeFirstResponder();

            this.FirstNameError.StringValue = "";
            this.LastNameError.StringValue = "";
            this.EmailError.StringValue = "";
            this.PasswordError.StringValue = "";
            this.ConfirmPasswordError.StringValue = "";
            this.InstitutionError.StringValue = "";
        }

        /// <summary>
        /// Maps the StartTrial status onto the UI. Inline errors and alerts leave this window open
        /// for another try. Success and NoUpdateUpdateRequired open a new window and close this
        /// one. SoftwareUnlicensed, SoftwareLicensed and any status without a case change nothing.
        /// </summary>
        void HandleLoginResult(LoginResult result, CALDATRO.Client.CustomerService myCustomerService)
        {
            switch (result.Status)
            {
                // Shows the message on the email label and tints both email and password; the
                // focus calls leave the password field focused.
                case Enums.LoginStatus.None:
                    this.EmailError.StringValue = "Unknown Error. This is embarrasing. Please contact support.";
                    this.txtEmail.Cell.BackgroundColor = NSColor.FromDeviceRgba(245, 23, 0, 25);
                    this.txtPassword.Cell.BackgroundColor = NSColor.FromDeviceRgba(245, 23, 0, 25);

                    this.txtPassword.BecomeFirstResponder();
                    this.txtEmail.BecomeFirstResponder();
                    this.txtPassword.BecomeFirstResponder();

                    break;
                case Enums.LoginStatus.Success:
                    // Before moving on, sets the Raygun client's current user from the license's
                    // customer ID and the app context's email, with names from the returned
                    // customer.
                    Mindscape.Raygun4Net.RaygunClient.Current.UserInfo = new Mindscape.Raygun4Net.Messages.RaygunIdentifierMessage(PlatformExtensions.App.Context.License.CustomerID.ToString())
                    {
                        IsAnonymous = false,
                        FullName = result.Customer.FullName,
                        FirstName = result.Customer.FirstName,
                        Email = PlatformExtensions.App.Context.Email
                    };

                    // The tutorial window is shown before this one closes.
                    var tutorialWindowController = new TutorialWindowController();
                    tutorialWindowController.Window.MakeKeyAndOrderFront(this);
                    this.Close();
                    break;
                case Enums.LoginStatus.Failure:
                    this.EmailError.StringValue = "The user name or password provided is incorrect.";
                    this.txtEmail.Cell.BackgroundColor = NSColor.FromDeviceRgba(245, 23, 0, 25);
                    this.txtPassword.Cell.BackgroundColor = NSColor.FromDeviceRgba(245, 23, 0, 25);

                    this.txtPassword.BecomeFirstResponder();
                    this.txtEmail.BecomeFirstResponder();
                    this.txtPassword.BecomeFirstResponder();

                    break;
                case Enums.LoginStatus.TrialStarted:
                case Enums.LoginStatus.NoServerConnection:
                    // Alert cases leave the typed form as it is, so the user can submit again.
                    PlatformExtensions.ShowAlert("Connection Failed", "Sorry, but we are unable to connect to the CALDATRO Servers at this time.");
                    break;
                case Enums.LoginStatus.LoginError:
                    var errorMessage = myCustomerService.ErrorListMessage;
                    // Server text beginning with "The email" goes under the email field, which is
                    // focused and tinted. Any other text goes under institution, which is focused
                    // but not tinted.
                    if (errorMessage.StartsWith("The email"))
                    {
                        this.EmailError.StringValue = errorMessage;
                        this.txtEmail.BecomeFirstResponder();
                        this.txtEmail.Cell.BackgroundColor = NSColor.FromDeviceRgba(245, 23, 0, 25);
                    }
                    else
                    {
                        this.InstitutionError.StringValue = errorMessage;
                        this.txtInstitution.BecomeFirstResponder();
                    }
                    break;
                case Enums.LoginStatus.NoUpdateLicenseNotActivated:
                case Enums.LoginStatus.LicenseNotRegistered:
                    PlatformExtensions.ShowAlert("Error", "Sorry, it looks like this license/activation is not valid");
                    break;
                case Enums.LoginStatus.TrialOver:
                    PlatformExtensions.ShowAlert("Expired", "Your trial has expired");
                    break;
                case Enums.LoginStatus.ProductNotPurchased:
                    PlatformExtensions.ShowAlert("Product Not Purchased", "Sorry, you havent purchased this product");
                    break;
                case Enums.LoginStatus.SoftwareUnlicensed:
                case Enums.LoginStatus.SoftwareLicensed:
                    break;
                case Enums.LoginStatus.TooManyActivations:
                    PlatformExtensions.ShowAlert("Activations", "You have exceeded your activations");
                    break;
                case Enums.LoginStatus.NoUpdateUpdateAvailable:
                    PlatformExtensions.ShowAlert("Version", "You must update your license to run this version");
                    break;
                case Enums.LoginStatus.NoUpdateUpdateRequired:
                    // The kill-version controller receives the whole result and is shown before
                    // this window closes.
                    var killVersionWindow = new KillVersionWindowController(result);
                    killVersionWindow.Window.MakeKeyAndOrderFront(this);
                    this.Close();
                    break;
            }
        }

        /// <summary>
        /// Outlets are filled from the nib's connections when it loads, so each property name must
        /// match a connection there.
        /// </summary>
        [Outlet]
        NSButton btnCancel { get; set; }

        [Outlet]
        NSButton btnStartTrial { get; set; }

        [Outlet]
        NSTextField ConfirmPasswordError { get; set; }

        [Outlet]
        NSTextField EmailError { get; set; }

        [Outlet]
        NSTextField FirstNameError { get; set; }

        [Outlet]
        NSTextField InstitutionError { get; set; }

        [Outlet]
        NSTextField LastNameError { get; set; }

        [Outlet]
        NSTextField PasswordError { get; set; }

        [Outlet]
        NSSecureTextField txtConfirmPassword { get; set; }

        [Outlet]
        NSTextField txtEmail { get; set; }

        [Outlet]
        NSTextField txtFirstName { get; set; }

        [Outlet]
        NSTextField txtInstitution { get; set; }

        [Outlet]
        NSTextField txtLastName { get; set; }

        [Outlet]
        NSSecureTextField txtPassword { get; set; }

        /// <summary>
        /// Disposes each outlet's managed wrapper and nulls the property. The null checks let it
        /// skip outlets that were never connected or were already released.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (LastNameError != null)
            {
                LastNameError.Dispose();
                LastNameError = null;
            }

            if (FirstNameError != null)
            {
                FirstNameError.Dispose();
                FirstNameError = null;
            }

            if (EmailError != null)
            {
                EmailError.Dispose();
                EmailError = null;
            }

            if (PasswordError != null)
            {
                PasswordError.Dispose();
                PasswordError = null;
            }

            if (ConfirmPasswordError != null)
            {
                ConfirmPasswordError.Dispose();
                ConfirmPasswordError = null;
            }

            if (InstitutionError != null)
            {
                InstitutionError.Dispose();
                InstitutionError = null;
            }

            if (btnCancel != null)
            {
                btnCancel.Dispose();
                btnCancel = null;
            }

            if (btnStartTrial != null)
            {
                btnStartTrial.Dispose();
                btnStartTrial = null;
            }

            if (txtConfirmPassword != null)
            {
                txtConfirmPassword.Dispose();
                txtConfirmPassword = null;
            }

            if (txtEmail != null)
            {
                txtEmail.Dispose();
                txtEmail = null;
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

            if (txtPassword != null)
            {
                txtPassword.Dispose();
                txtPassword = null;
            }

            if (txtInstitution != null)
            {
                txtInstitution.Dispose();
                txtInstitution = null;
            }
        }
    }
}
