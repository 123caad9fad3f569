/*
 * Points the program at a loopback port with no listener and checks that each job calling the
 * server reports the failure. Sign-in, account creation and startup write the connection-failed
 * message. A password reset shows CustomerService.NoConnectionMessage, a support message writes an
 * error and keeps the typed text, and a sync leaves LastSyncDate unset. Output is cleared before
 * each action so that each assertion sees only that action's message.
 */
using System;
using System.Net;
using System.Net.Sockets;
using AppKit;
using CALDATRO.Client;
using CALDATRO.Mac;
using Xunit;

namespace CALDATRO.Tests
{
    // The jobs that ask the server, when nothing answers at its address.
    public class UnreachableServerTests : ProgramTest
    {
        private static readonly string NL = Environment.NewLine;
        private const string ConnectionFailed = "Connection Failed Sorry, but we are unable to connect to the CALDATRO Servers at this time.";

        /// <summary>
        /// The free address is handed to the base class, so the program's server calls go to a port
        /// with nothing behind it.
        /// </summary>
        public UnreachableServerTests() : base(FreeAddress())
        {
        }

        // A local address that nothing listens on.
        private static string FreeAddress()
        {
            // Port 0 lets the system pick a free port; stopping the listener releases it, so
            // connections to it are refused unless something else takes the port in the meantime.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return "http://127.0.0.1:" + port;
        }

        [Fact]
        public void LoginCreateAccountAndStartSayTheConnectionFailed()
        {
            LoginWindowController login = Shown<LoginWindowController>();
            Outlet<NSTextField>(login, "txtEmail").StringValue = "student@example.edu";
            Outlet<NSTextField>(login, "txtPassword").StringValue = "secret";
            Output.GetStringBuilder().Clear();
            Outlet<NSButton>(login, "btnLogin").PerformClick(null);
            Assert.Equal(ConnectionFailed + NL, Output.ToString());

            Outlet<NSButton>(login, "btnCreateAccount").PerformClick(null);
            CreateAccountWindowController create = Shown<CreateAccountWindowController>();
            foreach (string field in new[] { "txtFirstName", "txtLastName", "txtEmail", "txtPassword", "txtConfirmPassword", "txtInstitution" })
            {
                // Every field gets the same text, so the password and its confirmation match.
                Outlet<NSTextField>(create, field).StringValue = "jane@example.edu";
            }
            Output.GetStringBuilder().Clear();
            Outlet<NSButton>(create, "btnStartTrial").PerformClick(null);
            Assert.Equal(ConnectionFailed + NL, Output.ToString());

            SignIn();
            Output.GetStringBuilder().Clear();
            // Running the program's entry point again after SignIn is expected to write the splash
            // line, then the connection-failed message.
            typeof(AppDelegate).Assembly.EntryPoint.Invoke(null, new object[] { new string[0] });
            Assert.Equal("SplashWindow" + NL + ConnectionFailed + NL, Output.ToString());
        }

        [Fact]
        public void PasswordResetSupportAndSyncReportTheConnectionFailed()
        {
            Send(Shown<LoginWindowController>(), "ForgotPasswordButtonClick:");
            ForgottenPasswordWindowController forgot = Shown<ForgottenPasswordWindowController>();
            Outlet<NSTextField>(forgot, "txtEmail").StringValue = "student@example.edu";
            Outlet<NSButton>(forgot, "btnSubmit").PerformClick(null);
            Assert.Equal(CustomerService.NoConnectionMessage, Outlet<NSTextField>(forgot, "EmailError").StringValue);

            SignIn();
            new MainWindowController().Window.MakeKeyAndOrderFront(null);
            HomeHelpViewController help = new HomeHelpViewController();
            Outlet<NSTextField>(help, "txtSupportConversation").StringValue = "How do I cite a podcast?";
            Output.GetStringBuilder().Clear();
            Outlet<NSButton>(help, "btnSendSupport").PerformClick(null);
            Assert.StartsWith("Error Contacting Support", Output.ToString());
            // The typed question is still in the field after the failed send.
            Assert.Equal("How do I cite a podcast?", Outlet<NSTextField>(help, "txtSupportConversation").StringValue);

            PlatformExtensions.Sync();
            // The failed sync leaves LastSyncDate at DateTime.MinValue.
            Assert.Equal(DateTime.MinValue, new CustomerService(Context).GetCurrentCustomer().LocalInfo.LastSyncDate);
        }
    }
}
