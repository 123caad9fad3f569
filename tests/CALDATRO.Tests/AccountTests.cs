/*
 * Drives the account windows through their outlets and actions, and checks which controller is
 * shown, what reached the context's database and what text was written to Output. The tests cover
 * the launch through the assembly's entry point, the splash window's handling of a licence
 * validation, login, trial-account creation, the forgotten-password form and the settings view.
 * Server answers that the replacement server can't give are built by Result and passed by Handle
 * to the window's private HandleLoginResult through reflection. Tests that need a stored licence
 * call SignIn before starting or handling. Output is cleared before the step whose text is
 * compared, and Configure edits the App.config in Folder that each start reads.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using AppKit;
using CALDATRO.Client;
using CALDATRO.Mac;
using CALDATRO.Model;
using Mindscape.Raygun4Net;
using Xunit;

namespace CALDATRO.Tests
{
    // The start, log in, create account, forgotten password, the account windows, my settings.
    public class AccountTests : ProgramTest
    {
        /// <summary>
        /// Each expected Output string joins its entries with this separator, so every entry, the
        /// last included, ends with it.
        /// </summary>
        private static readonly string NL = Environment.NewLine;

        /// <summary>
        /// Clears Output and then launches the program the way the OS would, by invoking the
        /// application assembly's entry point with an empty argument array.
        /// </summary>
        private void Start()
        {
            // Clearing here means the assertion sees only what this launch writes, not what
            // earlier setup wrote.
            Output.GetStringBuilder().Clear();
            typeof(AppDelegate).Assembly.EntryPoint.Invoke(null, new object[] { new string[0] });
        }

        // Changes the settings override file that each start and setting read.
        private void Configure(string text, string replacement)
        {
            // A plain text replacement on the whole file: Configure("2016", "none") turns every
            // occurrence of 2016 into none. If the text isn't found, the file is left unchanged
            // and no error is raised.
            string config = Path.Combine(Folder, "App.config");
            File.WriteAllText(config, File.ReadAllText(config).Replace(text, replacement));
        }

        // The answer a sign-in or a validation gets, as the server would give it for the customer SignIn() stored.
        private LoginResult Result(Enums.LoginStatus status, Customer customer = null)
        {
            // Every result carries the same message and the session S-1, licence L-42, customer
            // 42. The SQL checks below query CustomerID = 42, and the KillVersion test reads this
            // message back. With the default null customer the result stands for a refusal.
            return new LoginResult { Status = status, Customer = customer, Message = "This version is no longer supported.",
                Session = new Session { SessionUniqueID = "S-1", LicenseID = "L-42", CustomerID = 42 } };
        }

        // The answer the server replacement can't give, handed to the window's own HandleLoginResult.
        private static void Handle(NSWindowController window, LoginResult result, CustomerService service = null)
        {
            // GetMethod finds only a non-public instance method with this exact name. If the
            // window type has none, it returns null and the Invoke call throws. An exception
            // thrown inside the handler reaches the test wrapped in a TargetInvocationException.
            // Without a service argument, a fresh CustomerService with an empty Errors list is
            // passed.
            window.GetType().GetMethod("HandleLoginResult", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(window, new object[] { result, service ?? new CustomerService(PlatformExtensions.App.Context) });
        }

        [Fact]
        public void StartWithALicenceAsksTheServerToValidateItAndShowsItsRefusal()
        {
            SignIn();
            Start();

            // The splash window's name comes first, then the refusal's text. No main window opens.
            Assert.Equal("SplashWindow" + NL + "Unauthorized Login failed" + NL, Output.ToString());
            Assert.Null(Shown<MainWindowController>());
        }

        [Fact]
        public void StartWithoutWordShowsWordNotInstalledThenProceedsToLogin()
        {
            // With 2016 replaced by none in App.config, the start goes from the splash window to
            // WordNotInstalledWindow.
            Configure("2016", "none");
            Start();
            Assert.Equal("SplashWindow" + NL + "WordNotInstalledWindow" + NL, Output.ToString());

            // Proceed moves on to login and closes the Word window.
            Outlet<NSButton>(Shown<WordNotInstalledWindowController>(), "btnProceed").PerformClick(null);
            Assert.NotNull(Shown<LoginWindowController>());
            Assert.Null(Shown<WordNotInstalledWindowController>());
        }

        [Fact]
        public void ValidatedLicenceOpensTheMainWindowWithTheSession()
        {
            Customer customer = SignIn();
            // An Ok result carrying the signed-in customer opens the main window and stores the
            // result's session ID, S-1, in the context.
            Handle(new SplashWindowController(), Result(Enums.LoginStatus.Ok, customer));

            Assert.NotNull(Shown<MainWindowController>());
            Assert.Equal("S-1", Context.SessionID);
        }

        [Fact]
        public void ValidatedLicenceWithoutThePaperFolderOffersToCreateIt()
        {
            Customer customer = SignIn();
            // Removing the customer's default paper folder makes the Ok handling stop at
            // MissingPaperPathWindow. The main window opens only after Create New Folder has
            // recreated the folder.
            Directory.Delete(customer.CustomerSettings.DefaultFilePath);
            Handle(new SplashWindowController(), Result(Enums.LoginStatus.Ok, customer));

            MissingPaperPathWindowController missing = Shown<MissingPaperPathWindowController>();
            Assert.Null(Shown<MainWindowController>());
            Outlet<NSButton>(missing, "btnCreateNewFolder").PerformClick(null);

            Assert.True(Directory.Exists(customer.CustomerSettings.DefaultFilePath));
            Assert.NotNull(Shown<MainWindowController>());
        }

        [Fact]
        public void ExpiredSupportSubscriptionIsPromptedOnceAndThenOpensTheMainWindow()
        {
            Customer customer = SignIn();
            // A Support role whose desktop subscription expired yesterday triggers the
            // subscription-expired window.
            customer.CustomerProducts.CALDATRODesktopRoleID = Enums.CALDATRODesktopRole.Support;
            customer.CustomerProducts.SubscriptionExpirationDesktop = DateTime.Now.AddDays(-1);
            Handle(new SplashWindowController(), Result(Enums.LoginStatus.Ok, customer));

            SubscriptionExpiredWindowController expired = Shown<SubscriptionExpiredWindowController>();
            // Showing the prompt records today as the customer's LastSupportUpdatePrompt in
            // LocalInfo.
            Assert.Equal(DateTime.Today, Context.DBConnection.ExecuteScalar<DateTime>("SELECT LastSupportUpdatePrompt FROM LocalInfo WHERE CustomerID = 42").Date);
            Outlet<NSButton>(expired, "btnMaybeLater").PerformClick(null);
            Assert.NotNull(Shown<MainWindowController>());

            // A second validation on the same day finds that date and doesn't prompt again.
            Handle(new SplashWindowController(), Result(Enums.LoginStatus.Ok, customer));
            Assert.Null(Shown<SubscriptionExpiredWindowController>());
        }

        [Theory]
        [InlineData(Enums.LoginStatus.TrialExpired, "TrialExpiredWindow")]
        [InlineData(Enums.LoginStatus.TooManyActivations, "Activations You have exceeded your activations")]
        [InlineData(Enums.LoginStatus.Expired, "Expired Your account is expired")]
        [InlineData(Enums.LoginStatus.ProductNotPurchased, "Product Not Purchased Sorry, you havent purchased this product")]
        [InlineData(Enums.LoginStatus.OldVersion, "Version You must update your license to run this version")]
        [InlineData(Enums.LoginStatus.NoLicenseKey, "Error Sorry, it looks like this license/activation is not valid")]
        [InlineData(Enums.LoginStatus.NoConnectionPhoneHome, "Phone Home Sorry, you must connect to the internet to verify your activation")]
        [InlineData(Enums.LoginStatus.Unknown, "Unknown This is embarrasing. Please contact support.")]
        [InlineData(Enums.LoginStatus.DbError, "Error")]
        public void RefusedValidationShowsItsWindowOrAlert(Enums.LoginStatus status, string shown)
        {
            SignIn();
            // SignIn may write to Output, so it is cleared first; the comparison then covers only
            // the handling of the refused result.
            Output.GetStringBuilder().Clear();
            // No customer is attached, and the default service has no errors. DbError therefore
            // gives a plain "Error" here, while the changed-password test below gets the login
            // window for the same status.
            Handle(new SplashWindowController(), Result(status));

            Assert.Equal(shown + NL, Output.ToString());
            Assert.Null(Shown<MainWindowController>());
        }

        [Fact]
        public void KillVersionWindowShowsTheServersMessage()
        {
            SignIn();
            Output.GetStringBuilder().Clear();
            Handle(new SplashWindowController(), Result(Enums.LoginStatus.KillVersion));

            Assert.Equal("KillVersionWindow" + NL, Output.ToString());
            // The window's label shows the Message field of the result, not a fixed text.
            Assert.Equal("This version is no longer supported.", Outlet<NSTextField>(Shown<KillVersionWindowController>(), "MessageLabel").StringValue);
        }

        [Fact]
        public void ValidationRefusedForAChangedPasswordAsksForTheNewOne()
        {
            SignIn();
            CustomerService service = new CustomerService(Context);
            // An IncorrectPassword error on the service turns a DbError validation into a request
            // for the new password rather than an alert.
            service.Errors.Add(new ErrorMessage("Password changed") { ErrorType = Enums.ErrorMessageType.IncorrectPassword });
            Handle(new SplashWindowController(), Result(Enums.LoginStatus.DbError), service);

            LoginWindowController login = Shown<LoginWindowController>();
            Assert.Equal("student@example.edu", Outlet<NSTextField>(login, "txtEmail").StringValue);
            Assert.Equal("Your password has been changed.  Please enter your new password.", Outlet<NSTextField>(login, "PasswordError").StringValue);
        }

        [Fact]
        public void LoginChecksForAnEmptyEmailAndPasswordThenSignsInWithTheReturnKey()
        {
            LoginWindowController login = Shown<LoginWindowController>();
            // With both fields empty, one click sets both required-field errors.
            Outlet<NSButton>(login, "btnLogin").PerformClick(null);
            Assert.Equal("Email is required", Outlet<NSTextField>(login, "EmailError").StringValue);
            Assert.Equal("Password is required", Outlet<NSTextField>(login, "PasswordError").StringValue);

            Outlet<NSTextField>(login, "txtEmail").StringValue = "student@example.edu";
            Outlet<NSTextField>(login, "txtPassword").StringValue = "secret";
            // The return key in the password field signs in, just as the login button does.
            JobSteps.PressReturn(Outlet<NSTextField>(login, "txtPassword"));

            Assert.Equal("The user name or password provided is incorrect.", Outlet<NSTextField>(login, "EmailError").StringValue);
            // The server refuses the pair, so the password error is cleared and the refusal
            // appears under the email. No licence file is written to Folder.
            Assert.Equal("", Outlet<NSTextField>(login, "PasswordError").StringValue);
            Assert.False(File.Exists(Path.Combine(Folder, CustomerService.LicenseFileName)));
        }

        [Fact]
        public void SuccessfulSignInShowsTheTutorialThenTheMainWindow()
        {
            // Inserts the SkipVideo key just before the closing appSettings tag of App.config.
            Configure("</appSettings>", "<add key=\"SkipVideo\" value=\"1\" /></appSettings>");
            Customer customer = SignIn();
            // The Sync-Summary count is taken before the sign-in, so WaitForSync waits for a sync
            // started after this point.
            int syncs = JobSteps.LogCount("Sync-Summary");
            Handle(Shown<LoginWindowController>(), Result(Enums.LoginStatus.Ok, customer));

            TutorialWindowController tutorial = Shown<TutorialWindowController>();
            Assert.Null(Shown<LoginWindowController>());
            JobSteps.WaitForSync(syncs);
            // After that sync, the news message for customer 42 is in the database, and Raygun's
            // user info carries the customer's email.
            Assert.Equal("Welcome to CALDATRO", Context.DBConnection.ExecuteScalar<string>("SELECT Title FROM NewsMessages WHERE CustomerID = 42"));
            Assert.Equal("student@example.edu", RaygunClient.Current.UserInfo.Email);
            Assert.False(Outlet<NSButton>(tutorial, "btnReady").Hidden);
            Outlet<NSButton>(tutorial, "btnReady").PerformClick(null);

            Assert.NotNull(Shown<MainWindowController>());
            Assert.Null(Shown<TutorialWindowController>());
        }

        [Theory]
        [InlineData(Enums.LoginStatus.Unknown, "", "Unknown Error. This is embarrasing. Please contact support.")]
        [InlineData(Enums.LoginStatus.DbError, "", "The user name or password provided is incorrect.")]
        [InlineData(Enums.LoginStatus.Warning, "Connection Failed Sorry, but we are unable to connect to the CALDATRO Servers at this time.", "")]
        [InlineData(Enums.LoginStatus.NoLicenseKey, "Error Sorry, it looks like this license/activation is not valid", "")]
        [InlineData(Enums.LoginStatus.TrialExpired, "Expired Your trial has expired", "")]
        [InlineData(Enums.LoginStatus.ProductNotPurchased, "Product Not Purchased Sorry, you havent purchased this product", "")]
        [InlineData(Enums.LoginStatus.OldVersion, "Version You must update your license to run this version", "")]
        [InlineData(Enums.LoginStatus.KillVersion, "KillVersionWindow", "")]
        public void RefusedSignInShowsItsErrorAlertOrWindow(Enums.LoginStatus status, string shown, string error)
        {
            LoginWindowController login = Shown<LoginWindowController>();
            CustomerService service = new CustomerService(Context);
            service.Errors.Add(new ErrorMessage("Wrong password") { ErrorType = Enums.ErrorMessageType.IncorrectPassword });
            Output.GetStringBuilder().Clear();
            Handle(login, Result(status), service);

            // An empty expectation means nothing may be written to Output, so no separator is
            // added to it.
            Assert.Equal(shown.Length == 0 ? "" : shown + NL, Output.ToString());
            // Each case runs with an IncorrectPassword error on the service. DbError shows the
            // incorrect-credentials text with no Output, and Unknown shows its own text. Every
            // other status leaves EmailError empty and writes its alert or window name instead.
            Assert.Equal(error, Outlet<NSTextField>(login, "EmailError").StringValue);
        }

        [Fact]
        public void TooManyActivationsLetsTheUserSignInWithAnotherAccount()
        {
            LoginWindowController login = Shown<LoginWindowController>();
            // The login window closes while the too-many-activations window is up.
            Handle(login, Result(Enums.LoginStatus.TooManyActivations));
            Assert.Null(Shown<LoginWindowController>());

            Outlet<NSButton>(Shown<TooManyActivationsWindowController>(), "btnUseDifferentAccount").PerformClick(null);
            // Using a different account brings back the very same login controller instance, not a
            // new one.
            Assert.Same(login, Shown<LoginWindowController>());
            Assert.Null(Shown<TooManyActivationsWindowController>());
        }

        [Fact]
        public void CreateAccountChecksTheFormThenAsksTheServerForATrial()
        {
            Outlet<NSButton>(Shown<LoginWindowController>(), "btnCreateAccount").PerformClick(null);
            CreateAccountWindowController create = Shown<CreateAccountWindowController>();
            Outlet<NSTextField>(create, "txtFirstName").StringValue = "Jane";
            Outlet<NSTextField>(create, "txtLastName").StringValue = "Doe";
            Outlet<NSTextField>(create, "txtEmail").StringValue = "jane@example.edu";
            Outlet<NSTextField>(create, "txtPassword").StringValue = "secret1";
            // The confirmation differs from the password, so the first Start Trial click stops at
            // the password check.
            Outlet<NSTextField>(create, "txtConfirmPassword").StringValue = "secret2";
            Outlet<NSTextField>(create, "txtInstitution").StringValue = "State University";
            Outlet<NSButton>(create, "btnStartTrial").PerformClick(null);
            Assert.Equal("Passwords do not match", Outlet<NSTextField>(create, "PasswordError").StringValue);

            Outlet<NSTextField>(create, "txtConfirmPassword").StringValue = "secret1";
            Outlet<NSButton>(create, "btnStartTrial").PerformClick(null);
            Assert.Equal("", Outlet<NSTextField>(create, "PasswordError").StringValue);
            // Once the passwords match, the server's refusal of a trial appears under the
            // institution, and no licence is stored.
            Assert.Equal("A free trial is not available: this server grants no licence.", Outlet<NSTextField>(create, "InstitutionError").StringValue);
            Assert.False(Context.License.HasLicense);

            Outlet<NSButton>(create, "btnCancel").PerformClick(null);
            Assert.NotNull(Shown<LoginWindowController>());
            Assert.Null(Shown<CreateAccountWindowController>());
        }

        [Fact]
        public void ForgottenPasswordSendsTheResetAndReturnsToLogin()
        {
            LoginWindowController login = Shown<LoginWindowController>();
            Outlet<NSTextField>(login, "txtEmail").StringValue = "student@example";
            // The action is sent by its selector name; it carries the login window's email over to
            // the form.
            Send(login, "ForgotPasswordButtonClick:");
            ForgottenPasswordWindowController forgot = Shown<ForgottenPasswordWindowController>();
            Assert.Equal("student@example", Outlet<NSTextField>(forgot, "txtEmail").StringValue);

            // A blank, whitespace-only address gets the instruction text, which is a different
            // error from the invalid-address one below.
            Outlet<NSTextField>(forgot, "txtEmail").StringValue = " ";
            Outlet<NSButton>(forgot, "btnSubmit").PerformClick(null);
            Assert.StartsWith("Enter your email address above", Outlet<NSTextField>(forgot, "EmailError").StringValue);

            Outlet<NSTextField>(forgot, "txtEmail").StringValue = "student@example";
            Outlet<NSButton>(forgot, "btnSubmit").PerformClick(null);
            Assert.Equal("The email address is not valid.", Outlet<NSTextField>(forgot, "EmailError").StringValue);

            Outlet<NSTextField>(forgot, "txtEmail").StringValue = "student@example.edu";
            // A valid address closes the form and sends the confirmation back to the login
            // window's password error label.
            Outlet<NSButton>(forgot, "btnSubmit").PerformClick(null);
            Assert.Null(Shown<ForgottenPasswordWindowController>());
            Assert.Equal("Instructions to reset your password have been sent to: student@example.edu",
                Outlet<NSTextField>(Shown<LoginWindowController>(), "PasswordError").StringValue);
        }

        [Fact]
        public void ClosingForgottenPasswordReturnsToLogin()
        {
            Send(Shown<LoginWindowController>(), "ForgotPasswordButtonClick:");
            Assert.Null(Shown<LoginWindowController>());

            // Closing the form without submitting also brings login back.
            Shown<ForgottenPasswordWindowController>().Close();
            Assert.NotNull(Shown<LoginWindowController>());
        }

        [Fact]
        public void MySettingsSavesTheCustomerCancelsEditsAndLogsOut()
        {
            SignIn();
            // The main window must be shown first, because OpenSettings reads the settings view
            // from its content.
            new MainWindowController().Window.MakeKeyAndOrderFront(null);
            MySettingsViewController settings = OpenSettings();
            Assert.Equal("student@example.edu", Outlet<NSTextField>(settings, "lblEmail").StringValue);

            Outlet<NSTextField>(settings, "txtFirstName").StringValue = "Janet";
            Outlet<NSTextField>(settings, "txtInstitution").StringValue = "City College";
            Outlet<NSButton>(settings, "btnUpdateSettings").PerformClick(null);
            // Update Settings writes the edited first name and institution to customer 42's row,
            // then hides its own button until the next edit.
            Assert.Equal("Janet City College", Context.DBConnection.ExecuteScalar<string>("SELECT FirstName || ' ' || Institution FROM Customer WHERE CustomerID = 42"));
            Assert.True(Outlet<NSButton>(settings, "btnUpdateSettings").Hidden);

            Outlet<NSTextField>(settings, "txtLastName").StringValue = "Roe";
            // DidChange is called by hand after the value is set. After it, Cancel is visible, and
            // clicking Cancel restores the saved last name, Doe.
            Outlet<NSTextField>(settings, "txtLastName").DidChange(null);
            Assert.False(Outlet<NSButton>(settings, "btnCancel").Hidden);
            Outlet<NSButton>(settings, "btnCancel").PerformClick(null);
            Assert.Equal("Doe", Outlet<NSTextField>(settings, "txtLastName").StringValue);

            // Logout clears the licence, closes the main window and reopens login with the
            // customer's email filled in.
            Outlet<NSButton>(settings, "btnLogout").PerformClick(null);
            Assert.False(Context.License.HasLicense);
            Assert.Null(Shown<MainWindowController>());
            Assert.Equal("student@example.edu", Outlet<NSTextField>(Shown<LoginWindowController>(), "txtEmail").StringValue);
        }

        private MySettingsViewController OpenSettings()
        {
            MainNavigationController navigation = new MainNavigationController(MainNavigationController.NavSelection.Home);
            // Reading View loads the navigation controller's view, so its btnSettings outlet
            // exists before it is clicked.
            Assert.NotNull(navigation.View);
            Outlet<NSButton>(navigation, "btnSettings").PerformClick(null);
            // The settings button replaces the main window's content view controller. The cast
            // throws if some other controller was put there.
            return (MySettingsViewController)Shown<MainWindowController>().Window.ContentViewController;
        }
    }
}
