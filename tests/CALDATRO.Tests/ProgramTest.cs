using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using AppKit;
using CALDATRO.Client;
using CALDATRO.Mac;
using CALDATRO.Model;
using CALDATRO.Server;
using Foundation;
using MonoDevelop.MacInterop;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CALDATRO.Tests
{
    // Each test starts the program as its Main does, with a new settings folder and database, against the
    // API server replacement running in this process.
    public abstract class ProgramTest : IDisposable
    {
        private static ApiServer _server;

        protected readonly string Home = Path.Combine(Path.GetTempPath(), "caldatro-" + Guid.NewGuid().ToString("N"));

        protected readonly StringWriter Output = new StringWriter();

        protected ProgramTest() : this(Server.Url)
        {
        }

        protected ProgramTest(string apiUrl)
        {
            Directory.CreateDirectory(Folder);
            // HOME is process-wide and read by the program at start, so it must be set before Main
            // runs; test parallelization is disabled for the same reason.
            Environment.SetEnvironmentVariable("HOME", Home);
            File.WriteAllText(Path.Combine(Folder, "App.config"),
                "<configuration><appSettings><add key=\"CALDATRO_API_URL\" value=\"" + apiUrl + "\" />" +
                "<add key=\"WordVersions\" value=\"2016\" /></appSettings></configuration>");
            // Answer is static, so it is cleared here and in Dispose to keep one test's value out
            // of the next.
            AppleScript.Answer = null;
            Console.SetOut(Output);

            // This runs last, so Main finds the settings file and HOME already in place and its
            // console output goes into Output.
            typeof(AppDelegate).Assembly.EntryPoint.Invoke(null, new object[] { new string[0] });
        }

        protected static ApiServer Server
        {
            // Port 0 lets the system pick a free port. The server starts once and is shared by
            // every test.
            get { return _server ?? (_server = ApiServer.Start("http://127.0.0.1:0")); }
        }

        protected string Folder
        {
            get { return Path.Combine(Home, "Library", "Application Support", "CALDATRO"); }
        }

        protected GlobalContext Context
        {
            get { return PlatformExtensions.App.Context; }
        }

        // What the program sent to Word.
        protected string Transcript
        {
            get
            {
                string path = Path.Combine(Folder, "AppleScript.log");
                // This is empty when nothing was sent.
                return File.Exists(path) ? File.ReadAllText(path) : "";
            }
        }

        // The last window shown and still open whose controller is a T.
        protected T Shown<T>() where T : NSWindowController
        {
            // This is null when no such window is open.
            return NSApplication.SharedApplication.Windows.Select(w => w.WindowController).OfType<T>().LastOrDefault();
        }

        // A controller's or view's [Outlet], as the nib would have connected it.
        protected static T Outlet<T>(object owner, string name)
        {
            // The name must match a property exactly, private ones included.
            return (T)owner.GetType().GetProperty(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(owner);
        }

        // Sends the action a nib connects to the control to its target, as AppKit does when the control is used.
        protected static void Send(object target, string selector, NSObject sender = null)
        {
            // This throws if no method exports the selector. The method must take exactly one
            // parameter, the sender.
            target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .First(m => m.GetCustomAttributes<ExportAttribute>().Any(a => a.Selector == selector)).Invoke(target, new object[] { sender });
        }

        // Stores the licence through the code that a successful sign-in runs (the server refuses every sign-in).
        protected Customer SignIn()
        {
            Customer customer = new Customer { CustomerID = 42, Email = "student@example.edu", FirstName = "Jane", LastName = "Doe", Institution = "State University" };
            customer.CustomerProducts.CALDATRODesktopRoleID = Enums.CALDATRODesktopRole.FullAccess;
            // The expiry is relative to now, so it stays in the future whatever day the test runs.
            customer.CustomerProducts.SubscriptionExpirationDesktop = DateTime.Now.AddYears(1);
            customer.CustomerSettings.DefaultFilePath = Path.Combine(Home, "Papers");
            Directory.CreateDirectory(customer.CustomerSettings.DefaultFilePath);

            LoginResult result = new LoginResult
            {
                Status = Enums.LoginStatus.Ok,
                Customer = customer,
                Session = new Session { SessionUniqueID = Guid.NewGuid().ToString(), LicenseID = "L-42", CustomerID = 42 }
            };
            new CustomerService(Context).StoreLicense(result, Convert.ToBase64String(Encoding.UTF8.GetBytes(customer.Email + ":secret")));
            return customer;
        }

        public void Dispose()
        {
            foreach (NSWindow window in NSApplication.SharedApplication.Windows)
            {
                window.Close();
            }
            AppleScript.Answer = null;
            if (!((DebugLog)Context.DebugLog).LogPath.StartsWith(Home))
            {
                Directory.Delete(Home, true); // the program's log stays in the folder of the first start
            }
        }
    }
}
