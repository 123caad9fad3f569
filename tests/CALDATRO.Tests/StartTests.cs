/*
 * Starts the program with no licence and checks that the splash and login windows appear and that
 * the local database file is created. It also checks that a sign-in the server refuses shows the
 * server's message and leaves no licence.
 */
using System;
using System.IO;
using AppKit;
using CALDATRO.Mac;
using Xunit;

namespace CALDATRO.Tests
{
    public class StartTests : ProgramTest
    {
        [Fact]
        public void StartWithoutLicenceShowsLoginAndTheServerRefusesTheSignIn()
        {
            Assert.Equal("SplashWindow" + Environment.NewLine + "LoginWindow" + Environment.NewLine, Output.ToString());
            Assert.True(File.Exists(Path.Combine(Folder, "CALDATRO.db3")));

            LoginWindowController login = Shown<LoginWindowController>();
            Outlet<NSTextField>(login, "txtEmail").StringValue = "student@example.edu";
            Outlet<NSTextField>(login, "txtPassword").StringValue = "secret";
            Outlet<NSButton>(login, "btnLogin").PerformClick(null);

            Assert.Equal("The user name or password provided is incorrect.", Outlet<NSTextField>(login, "EmailError").StringValue);
            Assert.False(Context.License.HasLicense);
        }
    }
}
