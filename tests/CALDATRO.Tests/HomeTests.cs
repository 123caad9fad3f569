/*
 * Drives the home side of the program through its own controllers. Each test signs in, builds a
 * window or view controller, and then sets outlets or clicks buttons looked up by name. It then
 * checks the main window's content controller, the local database, the test server's stored
 * support conversations or the captured console output. Word's replies come from
 * AppleScript.Answer, a function from the script text to its reply. The error tests set it to
 * throw for one script and set it back to null right after the call that uses it.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using AppKit;
using CALDATRO.Client;
using CALDATRO.Mac;
using CALDATRO.Model;
using MonoDevelop.MacInterop;
using Newtonsoft.Json.Linq;
using Xunit;

namespace CALDATRO.Tests
{
    // News, help and support, tutorial and about, errors, navigation.
    public class HomeTests : ProgramTest
    {
        /// <summary>
        /// Console output lines end with the platform newline, so the expected About output is
        /// built with this value.
        /// </summary>
        private static readonly string NL = Environment.NewLine;

        // Signs in and opens the main window, as the start does after a validated licence.
        private MainWindowController OpenMainWindow()
        {
            SignIn();
            MainWindowController main = new MainWindowController();
            // The window is ordered front before any navigation click, so the clicks below change
            // this window's content controller.
            main.Window.MakeKeyAndOrderFront(null);
            return main;
        }

        /// <summary>
        /// Home is the preselected item. Reading View loads the nib, so the button outlets are set
        /// before Outlet looks them up.
        /// </summary>
        private static MainNavigationController Navigation()
        {
            MainNavigationController navigation = new MainNavigationController(MainNavigationController.NavSelection.Home);
            Assert.NotNull(navigation.View);
            return navigation;
        }

        [Fact]
        public void NavigationLeadsToEachPartOfTheMainWindow()
        {
            MainWindowController main = OpenMainWindow();
            MainNavigationController navigation = Navigation();
            // Only the preselected item starts checked.
            Assert.Equal(NSCellStateValue.On, Outlet<NSButton>(navigation, "btnHome").State);
            Assert.Equal(NSCellStateValue.Off, Outlet<NSButton>(navigation, "btnHelp").State);

            // The navigation controller is built apart from the main window, yet each click is
            // checked against the window opened first. The list ends on Home, so the dashboard is
            // the content left showing.
            foreach ((string button, Type shown) in new[] { ("btnPapers", typeof(PaperDashboardViewController)),
                ("btnReferences", typeof(ReferenceDashboardViewController)), ("btnHelp", typeof(HomeHelpViewController)),
                ("btnSettings", typeof(MySettingsViewController)), ("btnHome", typeof(DashboardViewController)) })
            {
                Outlet<NSButton>(navigation, button).PerformClick(null);
                Assert.IsType(shown, main.Window.ContentViewController);
            }
        }

        [Fact]
        public void NewsFromTheSyncIsShownOnTheDashboardUntilMarkedRead()
        {
            SignIn();
            // The sync runs for customer 42 before the main window is built, so the dashboard
            // finds the synced news when it loads.
            new SyncService(Context).Sync(42, false);
            MainWindowController main = new MainWindowController();
            // The unread message is drawn as exactly one news view on the dashboard.
            Assert.Single(main.Window.ContentViewController.View.Subviews.OfType<NewsMessageView>());

            NewsMessage news = new NewsMessageService(Context).GetUnreadMessages(42).Single();
            Assert.Equal("Welcome to CALDATRO", news.Title);
            NewsMessageViewController message = new NewsMessageViewController(news);
            main.Window.ContentViewController.View.AddSubview(message.View);
            // Got it marks the message read in the database; adding the view to the dashboard
            // first gives the button the same surroundings it has when shown.
            Outlet<NSButton>(message, "btnGotIt").PerformClick(null);

            Assert.Equal(1, Context.DBConnection.ExecuteScalar<int>("SELECT HasBeenRead FROM NewsMessages WHERE CustomerID = 42"));
            // A main window built after the click reads the news again and finds nothing unread.
            Assert.Empty(new MainWindowController().Window.ContentViewController.View.Subviews.OfType<NewsMessageView>());
        }

        [Fact]
        public void HelpSendsTheSupportRequestToTheServerButNotAnEmptyOne()
        {
            MainWindowController main = OpenMainWindow();
            Outlet<NSButton>(Navigation(), "btnHelp").PerformClick(null);
            HomeHelpViewController help = (HomeHelpViewController)main.Window.ContentViewController;
            // The count is taken first, so the checks below see only what these clicks add.
            int conversations = Server.Store.Conversations.Count;

            Outlet<NSButton>(help, "btnSendSupport").PerformClick(null);
            // With the text field still empty, sending stores no conversation.
            Assert.Equal(conversations, Server.Store.Conversations.Count);

            Outlet<NSTextField>(help, "txtSupportConversation").StringValue = "How do I cite a podcast?";
            Outlet<NSButton>(help, "btnSendSupport").PerformClick(null);

            JObject conversation = Server.Store.Conversations.Last();
            // The server's message, email and customer fields are joined with single spaces, so
            // one comparison checks all three.
            Assert.Equal("How do I cite a podcast? student@example.edu 42", conversation["Message"] + " " + conversation["Email"] + " " + conversation["CustomerID"]);
            Assert.False(Outlet<NSTextField>(help, "lblMessageReceived").Hidden);
            // After a successful send the received label is shown and the request field is
            // emptied.
            Assert.Equal("", Outlet<NSTextField>(help, "txtSupportConversation").StringValue);
        }

        // A paper in the customer's paper folder, as Word saved it.
        private Paper SavedPaper()
        {
            // Real file content is written, so the attachment can be compared with it after the
            // upload.
            File.WriteAllText(Path.Combine(Home, "Papers", "Essay.docx"), "the paper");
            // FilePath holds only the folder; the file name is kept apart.
            return new Paper { FilePath = Path.Combine(Home, "Papers"), FileName = "Essay.docx" };
        }

        private string Attachment(JObject conversation)
        {
            // Fetches the attachment from the test server by the storage name it recorded, escaped
            // for the query string; Result blocks until the download ends.
            return new HttpClient().GetStringAsync(Server.Url + "/files?name=" + Uri.EscapeDataString((string)conversation["AttachmentStorageName"])).Result;
        }

        [Fact]
        public void HelpInsideAPaperSendsThePaperWithTheRequest()
        {
            SignIn();
            // Help opened from inside a paper gets the paper and can attach it.
            HelpViewController help = new HelpViewController(SavedPaper(), null);
            Outlet<NSTextField>(help, "txtSupportConversation").StringValue = "My references vanished.";
            Outlet<NSButton>(help, "ckAttachPaper").State = NSCellStateValue.On;
            Outlet<NSButton>(help, "btnSendSupport").PerformClick(null);

            JObject conversation = Server.Store.Conversations.Last();
            Assert.Equal("My references vanished.", (string)conversation["Message"]);
            Assert.Equal("the paper", Attachment(conversation));
            Assert.False(Outlet<NSTextField>(help, "lblMessageReceived").Hidden);
        }

        [Fact]
        public void WordFailingShowsTheErrorWindowWhichSendsThePaperToSupport()
        {
            SignIn();
            Paper paper = SavedPaper();
            // Only the close script throws; every other script gets an empty reply, so ClosePaper
            // fails at Word's close step.
            AppleScript.Answer = script => script.Contains("close document") ? throw new Exception("Microsoft Word got an error: the document is locked.") : "";

            Context.PaperOperations.ClosePaper(paper);
            AppleScript.Answer = null;
            // ClosePaper does not throw here: the error is caught and shown in an error window,
            // with the paper checkbox on by default.
            ErrorWindowController error = Shown<ErrorWindowController>();
            Assert.Equal("Word Communication Error", Outlet<NSTextField>(error, "lblHeader").StringValue);
            Assert.Equal(NSCellStateValue.On, Outlet<NSButton>(error, "chkAttachPaper").State);

            Outlet<NSTextField>(error, "txtSupportRequest").StringValue = "Word stopped while closing my essay.";
            // The output is cleared, so the checks below see only what the send prints.
            Output.GetStringBuilder().Clear();
            Outlet<NSButton>(error, "btnSendToSupport").PerformClick(null);

            Assert.StartsWith("Help Message Received!", Output.ToString());
            // A successful send closes the error window.
            Assert.Null(Shown<ErrorWindowController>());
            JObject conversation = Server.Store.Conversations.Last();
            // The stored message is the user's text, two line breaks and then the caught error,
            // prefixed with the operation that failed.
            Assert.StartsWith("Word stopped while closing my essay.<br /><br />Error: Applescript[ClosePaper]: Microsoft Word got an error", (string)conversation["Message"]);
            Assert.Equal("the paper", Attachment(conversation));
        }

        /// <summary>
        /// The Word error text chooses the window header: "AppleEvent timed out." gives "Time Out"
        /// and "AppleEvent handler failed." gives "Word Communication Failure".
        /// </summary>
        [Theory]
        [InlineData("AppleEvent timed out.", "Time Out")]
        [InlineData("AppleEvent handler failed.", "Word Communication Failure")]
        public void WordTimingOutOrFailingGetsItsOwnErrorWindow(string wordError, string header)
        {
            SignIn();
            AppleScript.Answer = script => script.Contains("close document") ? throw new Exception(wordError) : "";
            // No file is written; the close script's error alone decides the window.
            Context.PaperOperations.ClosePaper(new Paper { FilePath = Home, FileName = "Essay.docx" });
            AppleScript.Answer = null;

            Assert.Equal(header, Outlet<NSTextField>(Shown<ErrorWindowController>(), "lblHeader").StringValue);
        }

        [Fact]
        public void AboutMenuShowsTheVersion()
        {
            // Cleared so the whole output is just what the menu click prints.
            Output.GetStringBuilder().Clear();
            PlatformExtensions.App.AboutMenu.PerformClick();

            Assert.Equal("AboutWindow" + NL, Output.ToString());
            Assert.Equal("4.0 - 1", Outlet<NSTextField>(Shown<AboutWindowController>(), "lblVersion").StringValue);
        }
    }
}
