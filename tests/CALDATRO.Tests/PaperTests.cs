/*
 * Tests the paper jobs end to end against the local database, the files under Home and the scripts
 * sent to Word. Papers are made by picking items from the create-paper menu and edited through the
 * edit-paper controllers. They are checked by reading the Paper row back, searching Transcript for
 * script text, and listing error windows and error views. _main is set only by SignedIn and read
 * by Create, PapersTable, Import and ErrorViews, so every test calls SignedIn before those.
 * AppleScript.Answer is replaced per test to give Word's replies, such as a failed save, the open
 * documents or which bookmarks exist.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using AppKit;
using CALDATRO.Client;
using CALDATRO.Mac;
using CALDATRO.Model;
using Foundation;
using MonoDevelop.MacInterop;
using Xunit;

namespace CALDATRO.Tests
{
    // The paper jobs, each from the window where a user starts it, after a sign-in.
    public class PaperTests : ProgramTest
    {
        /// <summary>
        /// The main window of the running test, used by the helpers to read the current paper and
        /// the content shown.
        /// </summary>
        private MainWindowController _main;

        // The main window, as the splash shows it after a successful validation.
        private MainWindowController SignedIn()
        {
            SignIn();
            _main = new MainWindowController();
            Assert.NotNull(_main.Window);
            return _main;
        }

        // A controller with its view loaded, as when it is shown.
        private static T Loaded<T>(T controller) where T : NSViewController
        {
            // Reading View loads the nib, so the outlets are set before the test looks them up.
            Assert.NotNull(controller.View);
            return controller;
        }

        // Chooses an item of the dashboard's "Create a New Paper" menu.
        private Paper Create(int item)
        {
            // A new prompt is built for each paper. The item index chooses the kind, as the tests
            // use it: 2 for an APA research paper, 3 for an APA discussion post, 5 for an MLA
            // research paper and 6 for an MLA discussion post. Item 0 is the menu header and
            // creates nothing.
            NSPopUpButton menu = Outlet<NSPopUpButton>(Loaded(new CreatePaperPromptViewController()), "drpPaperTypeSelection");
            menu.SelectItem(menu.Items()[item]);
            menu.PerformClick(null);
            // The paper comes back as the main window's current paper, so the call must follow a
            // create that the window has taken up.
            return _main.CurrentPaper();
        }

        private Paper Row(Paper paper)
        {
            // PaperTypeID and TeacherName are aliased to the property names so PaperType and
            // Teacher are filled. Single throws unless exactly one row has the ID.
            return Context.DBConnection.Query<Paper>("SELECT *, PaperTypeID as PaperType, TeacherName as Teacher FROM Paper WHERE LocalPaperID = ?", paper.LocalPaperID).Single();
        }

        // The script sent to Word that holds the text.
        private string Script(string text)
        {
            // Transcript holds every script sent, each after a "-- script --" marker. The last one
            // with the text is returned, and Last throws when none has it, so a call also checks
            // that such a script was sent.
            return Regex.Split(Transcript, "-- script --").Last(s => s.Contains(text));
        }

        // Word answers whether a bookmark exists as the document the program built would.
        private void WordKeepsTheBookmarksMade()
        {
            AppleScript.Answer = script =>
            {
                // Matches both "exists bookmark" and "exists (bookmark" and captures the bookmark
                // name.
                Match asked = Regex.Match(script, "exists ?\\(?bookmark \"(\\w+)\"");
                // A bookmark exists only if an earlier script created it with name:"…". For
                // example, asking for bmKeywords gives "true" only after a script containing
                // name:"bmKeywords". Scripts that ask no bookmark question get an empty reply.
                return asked.Success ? (Transcript.Contains("name:\"" + asked.Groups[1].Value + "\"") ? "true" : "false") : "";
            };
        }

        // The papers view of My Papers, its table drawn with the nib's columns.
        private NSTableView PapersTable()
        {
            _main.ShowPapers();
            NSTableView table = Outlet<NSTableView>(new MyPapersViewController(MainWindowController.MyPapersViewContext.MyPapers), "tblPapers");
            // Two columns are added and the data is reloaded, so the rows get views; column index
            // 1 is where Button finds each row's controls.
            table.AddColumn(new NSTableColumn { Title = "My Recent Papers" });
            table.AddColumn(new NSTableColumn { Title = "" });
            table.ReloadData();
            return table;
        }

        private static T Button<T>(NSTableView table, int row) where T : NSButton
        {
            // Reads the single control of the given type in the second column of the row. The
            // tests find an Open in Word button where the file exists and a pop-up where it is
            // missing.
            return table.GetView(1, row, false).Subviews.OfType<T>().Single();
        }

        private string[] ErrorWindows()
        {
            // Collects the header of every open window whose controller is an error window, in the
            // order of the application's window list.
            return NSApplication.SharedApplication.Windows.Select(w => w.WindowController).OfType<ErrorWindowController>()
                .Select(c => Outlet<NSTextField>(c, "lblHeader").StringValue).ToArray();
        }

        private NSView[] ErrorViews()
        {
            // Only views added straight to the main window's content view are counted.
            return _main.Window.ContentView.Subviews.Where(v => v is ErrorDisplayView).ToArray();
        }

        // What the menu item does with the file chosen in its open panel, until the import ends as the program shows it:
        // the success view in the main window, or the import window's OK button on a failure.
        private ImportPaperWindowController Import(string folder, string fileName)
        {
            // The import runs from the given folder and file with no open panel, in a window made
            // key as the menu item shows it.
            ImportPaperWindowController import = new ImportPaperWindowController();
            import.Window.MakeKeyAndOrderFront(null);
            import.StartImport(folder, fileName);
            // Polls up to 200 times, 50 ms apart, for about ten seconds. It stops when the edit
            // area shows the import success view, or when the OK button is no longer hidden, as on
            // a refusal. A timeout returns without throwing and leaves the test's checks to fail.
            for (int i = 0; i < 200 && !(_main.Window.ContentViewController is DocumentToolbarViewController toolbar
                && Outlet<NSView>(toolbar, "cvEditPaper").Subviews.OfType<PaperImportSuccessView>().Any()) && Outlet<NSButton>(import, "btnOK").Hidden; i++)
            {
                System.Threading.Thread.Sleep(50);
            }
            return import;
        }

        [Fact]
        public void CreatingEachKindOfPaperStoresItAndSendsItsNewDocumentToWord()
        {
            SignedIn();
            // One paper of each kind, in the order of the two arrays below.
            Paper[] papers = new[] { 2, 3, 5, 6 }.Select(Create).ToArray();

            string[] kinds = { "APA Research Paper", "APA Discussion Post", "MLA Research Paper", "MLA Discussion Post" };
            Enums.PaperType[] types = { Enums.PaperType.APA_ResearchPaper, Enums.PaperType.APA_DiscussionPost, Enums.PaperType.MLA_ResearchPaper, Enums.PaperType.MLA_DiscussionPost };
            for (int i = 0; i < 4; i++)
            {
                Paper row = Row(papers[i]);
                Assert.StartsWith(kinds[i], row.Title);
                Assert.Equal(types[i], row.PaperType);
                Assert.Equal(Path.Combine(Home, "Papers"), row.FilePath);
                Assert.Equal(("Jane Doe", "State University"), (row.StudentName, row.Institution));
                // The save-as script for this paper's full path is the one that also sets its
                // style and title. The style is named by the first three letters of the kind, APA
                // or MLA.
                string script = Script("save as active document file name \"" + row.FullFilePath + "\"");
                Assert.Contains("set style of myRange to \"" + kinds[i].Substring(0, 3) + "\"", script);
                Assert.Contains("\"Title\" of newDoc to \"" + row.Title + "\"", script);
            }
            // The running head is built from the APA research paper's kind in capitals.
            Assert.Contains("Running head: APA RESEARCH PAPER", Script(papers[0].FileName));
            // After creating, the edit-paper view is the only view in the edit area.
            Assert.IsType<EditPaperView>(Outlet<NSView>(_main.Window.ContentViewController, "cvEditPaper").Subviews.Single());
        }

        [Fact]
        public void TheMenuHeaderOrNoWordCreatesNoPaper()
        {
            SignedIn();
            // The header item is chosen while Word is still present, and it creates no row.
            Create(0);
            Context.WordVersions.HasAny = false;
            // With no Word version, the alert is printed to the output and no paper is stored.
            Create(2);

            Assert.Contains("Ummm…we can’t find Microsoft Word", Output.ToString());
            Assert.Empty(Context.DBConnection.Query<Paper>("SELECT * FROM Paper"));
        }

        [Fact]
        public void WordsFailuresShowTheErrorWindow()
        {
            SignedIn();
            // Word's save-as answers with an error string, so the new paper fails at its save
            // step.
            AppleScript.Answer = script => script.Contains("save as active document") ? "\"Error:SaveAs\"" : "";
            Paper paper = Create(2);
            Assert.Equal(new[] { "Create New Paper Failed" }, ErrorWindows());

            // Every bookmark is reported missing and the section count answers MissingSection, so
            // updating the title page raises two more windows.
            AppleScript.Answer = script => script.Contains("exists (bookmark") ? "false" : script.Contains("sectionCount") ? "MissingSection" : "";
            EditPaper_TitlePage_TitleSectionViewController titlePage = new EditPaper_TitlePage_TitleSectionViewController(new PaperService(Context).GetPaper(paper.LocalPaperID));
            Outlet<NSTextField>(titlePage, "tbTitle").StringValue = "Coral Reefs";
            Outlet<NSTextField>(titlePage, "tbRunningHead").StringValue = "CORAL REEFS";
            Outlet<NSButton>(titlePage, "btnUpdateTitle").PerformClick(null);

            // Error windows stay open, so the first test's window is still listed with the two new
            // ones.
            Assert.Equal(new[] { "Create New Paper Failed", "Missing Running Head", "Missing Bookmark" }, ErrorWindows());
        }

        [Fact]
        public void MyPapersListsByTitleAndSortsByLastModified()
        {
            MainWindowController main = SignedIn();
            // Only apa and mla get files, and apa's is dated two days back; post has no file.
            Paper apa = Create(2), mla = Create(5), post = Create(3);
            File.WriteAllText(apa.FullFilePath, "");
            File.WriteAllText(mla.FullFilePath, "");
            File.SetLastWriteTime(apa.FullFilePath, DateTime.Now.AddDays(-2));

            main.ShowPapers();
            MyPapersViewController myPapers = new MyPapersViewController(MainWindowController.MyPapersViewContext.MyPapers);
            NSTableView table = Outlet<NSTableView>(myPapers, "tblPapers");
            Func<int[]> listed = () => ((tblPaperDataSource)table.DataSource).Papers.Select(p => p.LocalPaperID).ToArray();
            // The default order is by title: "APA Discussion Post", "APA Research Paper", "MLA
            // Research Paper".
            Assert.Equal(new[] { post.LocalPaperID, apa.LocalPaperID, mla.LocalPaperID }, listed());

            NSPopUpButton sort = Outlet<NSPopUpButton>(myPapers, "drpSort");
            sort.SelectItem(sort.Items().Single(i => i.Title == "Last Modified"));
            Send(myPapers, "SortSelection:");
            // Last Modified puts the newest file first, then the older one, then the paper with no
            // file.
            Assert.Equal(new[] { mla.LocalPaperID, apa.LocalPaperID, post.LocalPaperID }, listed());

            PaperDashboardViewController dashboard = (PaperDashboardViewController)main.Window.ContentViewController;
            Outlet<NSSearchField>(dashboard, "txtSearchPapers").StringValue = "mla";
            Send(dashboard, "SearchPapers:");
            // The search builds a new papers view in the holder; its NextResponder is the
            // controller that owns it. The closure reads the variable table, so it now lists this
            // new table.
            table = Outlet<NSTableView>(Outlet<NSView>(dashboard, "PaperViewHolder").Subviews.Single().NextResponder, "tblPapers");
            Assert.Equal(new[] { mla.LocalPaperID }, listed());
        }

        [Fact]
        public void PapersAreSortedByFormatByStatusAndByDateOpened()
        {
            MainWindowController main = SignedIn();
            Paper apa = Create(2), post = Create(3), mla = Create(5);
            // mla is retitled so it sorts first by title. The format and status orders below
            // therefore don't follow the title.
            Context.DBConnection.Execute("UPDATE Paper SET Title = 'Aardvarks' WHERE LocalPaperID = ?", mla.LocalPaperID);
            File.WriteAllText(apa.FullFilePath, "");
            File.WriteAllText(mla.FullFilePath, "");
            // Word reports mla as its open document, given as a colon path; for example
            // "/a/b.docx" becomes "a:b.docx".
            AppleScript.Answer = script => script.Contains("set openDocs to documents") ? mla.FullFilePath.TrimStart('/').Replace('/', ':') : "";

            main.ShowPapers();
            MyPapersViewController myPapers = new MyPapersViewController(MainWindowController.MyPapersViewContext.MyPapers);
            NSPopUpButton sort = Outlet<NSPopUpButton>(myPapers, "drpSort");
            Func<string, int[]> sorted = title =>
            {
                sort.SelectItem(sort.Items().Single(i => i.Title == title));
                Send(myPapers, "SortSelection:");
                return ((tblPaperDataSource)Outlet<NSTableView>(myPapers, "tblPapers").DataSource).Papers.Select(p => p.LocalPaperID).ToArray();
            };
            // APA papers come before MLA ones.
            Assert.Equal(new[] { post.LocalPaperID, apa.LocalPaperID, mla.LocalPaperID }, sorted("APA/MLA"));
            // The paper Word has open comes first, then the one whose file exists, then the one
            // with no file.
            Assert.Equal(new[] { mla.LocalPaperID, apa.LocalPaperID, post.LocalPaperID }, sorted("Status"));

            // The dashboard's recently opened papers, those Word doesn't have open.
            PaperService service = new PaperService(Context);
            // All papers get the same old open date, so only OpenPaper moves post ahead.
            Context.DBConnection.Execute("UPDATE Paper SET LastOpenDate = '2020-01-01 00:00:00'");
            service.OpenPaper(post);
            // mla is left out because Word has it open.
            Assert.Equal(new[] { post.LocalPaperID, apa.LocalPaperID }, service.GetPapers(Enums.PaperSortOrder.DateOpenedDescending, new PaperFilter { IsOpen = false }).Select(p => p.LocalPaperID).ToArray());
        }

        [Fact]
        public void PapersAreFoundBySearchFormatKindAndWhetherWordHasThemOpen()
        {
            SignedIn();
            Paper apa = Create(2), post = Create(3), mla = Create(5);
            AppleScript.Answer = script => script.Contains("set openDocs to documents") ? mla.FullFilePath.TrimStart('/').Replace('/', ':') : "";
            PaperService service = new PaperService(Context);
            Func<PaperFilter, string, int[]> found = (filter, search) => service.GetPapers(Enums.PaperSortOrder.TitleASC, filter, search).Select(p => p.LocalPaperID).ToArray();

            // The search is matched without regard to case.
            Assert.Equal(new[] { mla.LocalPaperID }, found(null, "mla RESEARCH"));
            // Turning off one format or kind leaves the others; turning off both formats leaves
            // nothing.
            Assert.Equal(new[] { mla.LocalPaperID }, found(new PaperFilter { ShowAPA = false }, null));
            Assert.Equal(new[] { post.LocalPaperID }, found(new PaperFilter { ShowResearchPapers = false }, null));
            Assert.Empty(found(new PaperFilter { ShowAPA = false, ShowMLA = false }, null));
            Assert.Equal(new[] { mla.LocalPaperID }, found(new PaperFilter { IsOpen = true }, null));
            Assert.Equal(new[] { post.LocalPaperID, apa.LocalPaperID }, found(new PaperFilter { IsOpen = false }, null));
        }

        [Fact]
        public void OpenInWordOpensThePaperAndMarksItOpened()
        {
            SignedIn();
            Paper paper = Create(2);
            File.WriteAllText(paper.FullFilePath, "");
            // The open date is set back, so the check below shows the click renewed it.
            Context.DBConnection.Execute("UPDATE Paper SET LastOpenDate = '2020-01-01 00:00:00'");

            // Row 0 is the only paper, and its file exists, so the row shows an Open in Word
            // button.
            NSButton open = Button<NSButton>(PapersTable(), 0);
            Assert.Equal("Open in Word", open.Title);
            open.PerformClick(null);

            Assert.Contains("open \"" + paper.FullFilePath + "\"", Transcript);
            // The open date is within the last minute.
            Assert.True(Row(paper).LastOpenDate > DateTime.Now.AddMinutes(-1));
            Assert.Equal(paper.LocalPaperID, ((DocumentToolbarViewController)_main.Window.ContentViewController).EditPaperVC.GetPaper().LocalPaperID);
        }

        [Fact]
        public void AMissingPaperIsLocatedInTheFolderChosen()
        {
            SignedIn();
            Paper paper = Create(2);
            // No file was written, so the row shows the missing-paper pop-up instead of the open
            // button.
            NSPopUpButton missing = Button<NSPopUpButton>(PapersTable(), 0);
            missing.SelectItem(missing.Items()[1]);
            // Item 1 is the locate choice. The path is unchanged after the click because no folder
            // has been chosen.
            missing.PerformClick(null);
            Assert.Equal(paper.FilePath, Row(paper).FilePath);

            string moved = Path.Combine(Home, "Moved");
            Directory.CreateDirectory(moved);
            File.WriteAllText(Path.Combine(moved, paper.FileName), "");
            PaperService service = new PaperService(Context);
            // The trailing slash is passed but not stored, as the next check shows.
            service.UpdatePaperFilePath(paper.LocalPaperID, paper.FileName, moved + "/");
            Assert.Equal(moved, Row(paper).FilePath);
            Assert.True(service.GetPapers(Enums.PaperSortOrder.TitleASC).Single().FileExists);

            // An empty file name and an unknown paper ID each set an error message and leave the
            // stored path as it was.
            service.UpdatePaperFilePath(paper.LocalPaperID, "", moved);
            Assert.Equal("No file selected", service.ErrorListMessage);
            service.UpdatePaperFilePath(paper.LocalPaperID + 1, paper.FileName, moved);
            Assert.Equal("Paper Not Found", service.ErrorListMessage);
            Assert.Equal(moved, Row(paper).FilePath);
        }

        [Fact]
        public void RemovingAMissingPaperDeletesItAfterTheAlert()
        {
            SignedIn();
            Paper paper = Create(2);
            NSPopUpButton missing = Button<NSPopUpButton>(PapersTable(), 0);
            // Item 2 removes the paper; the alert text is printed, and the paper is removed after
            // it.
            missing.SelectItem(missing.Items()[2]);
            missing.PerformClick(null);

            Assert.Contains("Are you sure? You will not be able to recover this paper.", Output.ToString());
            // The row stays with IsDeleted set, and GetPapers no longer lists it.
            Assert.True(Row(paper).IsDeleted);
            Assert.Empty(new PaperService(Context).GetPapers(Enums.PaperSortOrder.TitleASC));
            Assert.IsType<PaperDashboardViewController>(_main.Window.ContentViewController);
        }

        [Fact]
        public void RenamingAPaperSavesItUnderTheNewName()
        {
            SignedIn();
            Paper paper = Create(2);
            File.WriteAllText(paper.FullFilePath, "");
            EditPaperViewController editPaper = ((DocumentToolbarViewController)_main.Window.ContentViewController).EditPaperVC;
            Outlet<NSButton>(editPaper, "btnSections").PerformClick(null);
            // The details view is the single subview of the tab area after Sections is clicked,
            // and its NextResponder is its controller.
            EditPaper_PaperDetailsViewController details = (EditPaper_PaperDetailsViewController)Outlet<NSView>(editPaper, "cvTabContent").Subviews.Single().NextResponder;
            NSTextField fileName = Outlet<NSTextField>(details, "tbFileName");
            Assert.Equal(Path.GetFileNameWithoutExtension(paper.FileName), fileName.StringValue);

            fileName.StringValue = "";
            Outlet<NSButton>(details, "btnUpdate").PerformClick(null);
            // An empty name is not applied.
            Assert.Equal(paper.FileName, Row(paper).FileName);
            fileName.StringValue = "Coral Reefs";
            // DidChange shows the update button that an edit makes available.
            fileName.DidChange(null);
            Assert.False(Outlet<NSButton>(details, "btnUpdate").Hidden);
            Outlet<NSButton>(details, "btnUpdate").PerformClick(null);

            Assert.Equal(("Coral Reefs.docx", "Coral Reefs.docx"), (Row(paper).FileName, Row(paper).CustomFileName));
            // The old file is opened in Word and saved as the new name in the same folder, and the
            // old file is removed.
            Assert.Contains("open \"" + paper.FullFilePath + "\"\n\tsave as active document file name (\"" + paper.FilePath + "/Coral Reefs.docx\")", Transcript);
            Assert.False(File.Exists(paper.FullFilePath));
            Assert.True(Outlet<NSButton>(details, "btnUpdate").Hidden);

            // The open paper is the renamed one: for its menus and for Copy for Web.
            Assert.Equal("Coral Reefs.docx", _main.CurrentPaper().FileName);
            // Copy for Web must open the file under its new name, so the renamed paper is what the
            // window now holds.
            Send(editPaper, "CopyForWeb:");
            Assert.Contains("open \"" + paper.FilePath + "/Coral Reefs.docx\"\n\tcopy object text object", Transcript);
        }

        [Fact]
        public void RenamingToAFileNameAlreadyUsedShowsAnError()
        {
            SignedIn();
            Paper paper = Create(2);
            // A file with the wanted name already exists in the paper's folder.
            File.WriteAllText(Path.Combine(paper.FilePath, "Taken.docx"), "");
            EditPaper_PaperDetailsViewController details = new EditPaper_PaperDetailsViewController(paper);
            Outlet<NSTextField>(details, "tbFileName").StringValue = "Taken";
            Outlet<NSButton>(details, "btnUpdate").PerformClick(null);

            // The clash shows one error view; the row is unchanged and no script mentions the
            // name.
            Assert.Single(ErrorViews());
            Assert.Equal(paper.FileName, Row(paper).FileName);
            Assert.DoesNotContain("Taken.docx", Transcript);
        }

        [Fact]
        public void ImportingAnOldPaperUploadsUpgradesAndOpensIt()
        {
            SignedIn();
            PlatformExtensions.App.ImportCALDATROPaperMenu.PerformClick();
            // The menu click alone opens no import window.
            Assert.Null(Shown<ImportPaperWindowController>());

            string folder = Path.Combine(Home, "Papers");
            File.WriteAllText(Path.Combine(folder, "Old Paper.docx"), "old paper");
            Import(folder, "Old Paper.docx");

            Paper paper = Context.DBConnection.Query<Paper>("SELECT * FROM Paper").Single();
            Assert.Equal(("Old Paper", folder, "Old Paper.docx", Enums.PaperCreationLocation.Import), (paper.Title, paper.FilePath, paper.FileName, paper.CreationLocation));
            // The original is copied into a backup folder beside it, with "-Backup" added to its
            // name.
            Assert.Equal("old paper", File.ReadAllText(Path.Combine(folder, "My CALDATRO Backups", "Old Paper-Backup.docx")));
            // The paper keeps its content.
            Assert.Equal("old paper", File.ReadAllText(paper.FullFilePath));
            // A successful import closes its window and shows the success view in the edit area.
            Assert.Null(Shown<ImportPaperWindowController>());
            Assert.IsType<PaperImportSuccessView>(Outlet<NSView>(_main.Window.ContentViewController, "cvEditPaper").Subviews.Single());
            Assert.Contains("open \"" + paper.FullFilePath + "\"", Transcript);
        }

        [Fact]
        public void ImportingAPaperAlreadyInCaldatroIsRefused()
        {
            SignedIn();
            Paper paper = Create(2);
            File.WriteAllText(paper.FullFilePath, "");
            ImportPaperWindowController import = Import(paper.FilePath, paper.FileName);

            // The file is already a stored paper, so the status says so, OK is shown and no second
            // row is added.
            Assert.Equal("Paper already imported.", Outlet<NSTextField>(import, "lblStatus").StringValue);
            Assert.False(Outlet<NSButton>(import, "btnOK").Hidden);
            Assert.Single(Context.DBConnection.Query<Paper>("SELECT * FROM Paper"));
        }

        [Fact]
        public void CopyForTheWebCopiesTheDocumentsText()
        {
            SignedIn();
            Paper paper = Create(2);
            EditPaperViewController editPaper = ((DocumentToolbarViewController)_main.Window.ContentViewController).EditPaperVC;
            // CopyForWeb: is sent as the action selector, as the menu would send it.
            Send(editPaper, "CopyForWeb:");

            Assert.Contains("open \"" + paper.FullFilePath + "\"\n\tcopy object text object of active document", Transcript);
            // The result label is shown after the copy.
            Assert.False(Outlet<NSTextField>(editPaper, "CopyForWebResult").Hidden);
        }

        [Fact]
        public void TheApaTitlePageAndRunningHeadAreUpdated()
        {
            SignedIn();
            Paper paper = Create(2);
            WordKeepsTheBookmarksMade();
            EditPaper_TitlePageViewController titlePages = new EditPaper_TitlePageViewController(paper);
            Outlet<NSButton>(titlePages, "btnTitle").PerformClick(null);
            // Clicking Title fills the section area with one view.
            Assert.Single(Outlet<NSView>(titlePages, "cvTitleSection").Subviews);

            EditPaper_TitlePage_TitleSectionViewController titlePage = new EditPaper_TitlePage_TitleSectionViewController(new PaperService(Context).GetPaper(paper.LocalPaperID));
            NSTextField title = Outlet<NSTextField>(titlePage, "tbTitle");
            title.StringValue = "Coral Reefs";
            // DidChange fills the running head with the title in capitals.
            title.DidChange(null);
            Assert.Equal("CORAL REEFS", Outlet<NSTextField>(titlePage, "tbRunningHead").StringValue);
            Outlet<NSTextField>(titlePage, "tbTeacher").StringValue = "Dr. Smith";
            Outlet<NSButton>(titlePage, "btnUpdateTitle").PerformClick(null);

            Paper row = Row(paper);
            // The file name follows the new title, and the file is saved under it.
            Assert.Equal(("Coral Reefs", "CORAL REEFS", "Dr. Smith", "Coral Reefs.docx"), (row.Title, row.RunningHead, row.Teacher, row.FileName));
            Assert.Contains("save as active document file name (\"" + row.FullFilePath + "\")", Transcript);
            // Both title bookmarks get the new title.
            foreach (string bookmark in new[] { "bmTitlePageTitle", "bmFirstPageTitle" })
            {
                Assert.Contains("content of myRange to \"Coral Reefs\"", Script("text object of bookmark \"" + bookmark + "\""));
            }
            Assert.Contains("content of myRange to \"Dr. Smith\"", Script("text object of bookmark \"bmTitlePageTeacher\""));
            // The header script carries the new running head.
            Assert.Contains("\"Running head: CORAL REEFS\"", Script("sectionCount"));
            Assert.Empty(ErrorViews());
            Assert.Empty(ErrorWindows());
        }

        [Fact]
        public void TheMlaHeaderBlockIsUpdated()
        {
            SignedIn();
            Paper paper = Create(5);
            WordKeepsTheBookmarksMade();
            EditPaper_TitlePageViewController titlePages = new EditPaper_TitlePageViewController(paper);
            Outlet<NSButton>(titlePages, "btnTitle").PerformClick(null);

            // Loaded is needed because this controller is used before anything shows its view.
            EditPaper_TitlePage_MLATitleSectionViewController titlePage = Loaded(new EditPaper_TitlePage_MLATitleSectionViewController(new PaperService(Context).GetPaper(paper.LocalPaperID)));
            Outlet<NSTextField>(titlePage, "tbTitle").StringValue = "Hamlet";
            Outlet<NSTextField>(titlePage, "tbCourse").StringValue = "ENG 102";
            Outlet<NSButton>(titlePage, "btnUpdateTitle").PerformClick(null);

            Paper row = Row(paper);
            Assert.Equal(("Hamlet", "ENG 102", "Hamlet.docx"), (row.Title, row.CourseName, row.FileName));
            Assert.Contains("content of myRange to \"Hamlet\"", Script("text object of bookmark \"bmFirstPageTitle\""));
            Assert.Contains("content of myRange to \"ENG 102\"", Script("text object of bookmark \"bmTitlePageCourseName\""));
            Assert.Empty(ErrorViews());

            // A blank title is refused with an error view. Cancel then puts back the saved title.
            Outlet<NSTextField>(titlePage, "tbTitle").StringValue = " ";
            Outlet<NSButton>(titlePage, "btnUpdateTitle").PerformClick(null);
            Outlet<NSButton>(titlePage, "btnCancelTitle").PerformClick(null);
            Assert.Equal(("Hamlet", 1), (Outlet<NSTextField>(titlePage, "tbTitle").StringValue, ErrorViews().Length));
        }

        [Fact]
        public void AnEmptyTitleOrAFileNameAlreadyUsedIsRefused()
        {
            SignedIn();
            Paper paper = Create(2);
            WordKeepsTheBookmarksMade();
            File.WriteAllText(Path.Combine(paper.FilePath, "Taken.docx"), "");
            // A snapshot of Transcript, so the last check shows that neither refused title sent a
            // script.
            string sent = Transcript;
            // A fresh controller is used for each title. The blank title and the name of a file
            // already present each give one error view.
            foreach (string title in new[] { " ", "Taken" })
            {
                EditPaper_TitlePage_TitleSectionViewController titlePage = new EditPaper_TitlePage_TitleSectionViewController(new PaperService(Context).GetPaper(paper.LocalPaperID));
                Outlet<NSTextField>(titlePage, "tbTitle").StringValue = title;
                Outlet<NSButton>(titlePage, "btnUpdateTitle").PerformClick(null);
            }

            Assert.Equal(2, ErrorViews().Length);
            Assert.Equal((paper.Title, paper.FileName), (Row(paper).Title, Row(paper).FileName));
            Assert.Equal(sent, Transcript);
        }

        [Fact]
        public void AnAbstractAndKeywordsAreAddedAndRemoved()
        {
            SignedIn();
            Paper paper = Create(2);
            WordKeepsTheBookmarksMade();
            EditPaper_TitlePageViewController titlePages = new EditPaper_TitlePageViewController(paper);
            Outlet<NSButton>(titlePages, "btnAbstractHeader").PerformClick(null);
            Assert.Single(Outlet<NSView>(titlePages, "cvTitleSection").Subviews);

            // The paper is read back from the database, so the controller sees its stored flags.
            EditPaper_TitlePage_AbstractSectionViewController section = Loaded(new EditPaper_TitlePage_AbstractSectionViewController(new PaperService(Context).GetPaper(paper.LocalPaperID), false));
            Outlet<NSButton>(section, "btnAddAbstract").PerformClick(null);
            Assert.True(Row(paper).IncludeAbstract);
            // The script that builds the abstract's bookmark also sets the running head in its
            // header.
            string abstractScript = Script("name:\"bmAbstractContainer\"");
            Assert.Contains("if True then", abstractScript);
            Assert.Contains("content of text object of thisHeader to \"" + paper.RunningHead + "\"", abstractScript);
            Assert.False(Outlet<NSButton>(section, "btnAddKeywords").Hidden);

            Outlet<NSButton>(section, "btnAddKeywords").PerformClick(null);
            Assert.Contains("content of myRange to \"Keywords: \"", Transcript);
            Assert.False(Outlet<NSButton>(section, "btnDeleteKeywords").Hidden);

            Outlet<NSButton>(section, "btnDeleteKeywords").PerformClick(null);
            Assert.Contains("set keyRange to text object of bookmark \"bmKeywords\"", Transcript);
            Outlet<NSButton>(section, "btnDeleteAbstract").PerformClick(null);
            Assert.False(Row(paper).IncludeAbstract);
            // The string checked is also the search text, so this passes only if a script
            // containing it was sent.
            Assert.Contains("delete myAbstract", Script("delete myAbstract"));
            Assert.False(Outlet<NSButton>(section, "btnAddAbstract").Hidden);
        }

        [Fact]
        public void KeywordsWithoutAnAbstractShowAnAlert()
        {
            SignedIn();
            Paper paper = Create(2);
            WordKeepsTheBookmarksMade();
            // The paper has no abstract, so adding or deleting keywords shows the alert each time.
            EditPaper_TitlePage_AbstractSectionViewController section = Loaded(new EditPaper_TitlePage_AbstractSectionViewController(paper, false));
            Outlet<NSButton>(section, "btnAddKeywords").PerformClick(null);
            Outlet<NSButton>(section, "btnDeleteKeywords").PerformClick(null);

            Assert.Equal(2, Regex.Matches(Output.ToString(), "Unable to Process Keywords").Count);
            // Neither click sends the keyword text to Word.
            Assert.DoesNotContain("Keywords: ", Transcript);
        }

        [Fact]
        public void ATableOfContentsIsCreatedUpdatedAndDeleted()
        {
            SignedIn();
            Paper paper = Create(2);
            EditPaper_TitlePage_TOCSectionViewController section = Loaded(new EditPaper_TitlePage_TOCSectionViewController(new PaperService(Context).GetPaper(paper.LocalPaperID)));
            Outlet<NSButton>(section, "chkOne").State = NSCellStateValue.On;
            Outlet<NSButton>(section, "chkTwo").State = NSCellStateValue.On;
            Func<PaperTableOfContents> toc = () => Context.DBConnection.Query<PaperTableOfContents>("SELECT * FROM PaperTOC").Single();

            Outlet<NSButton>(section, "btnAdd").PerformClick(null);
            // Checking heading levels one and two gives a table from level 1 to level 2; level 3
            // stays off and the table is not deleted.
            Assert.Equal((true, true, false, false), (Row(paper).IncludeTableOfContents, toc().IncludeHeading2, toc().IncludeHeading3, toc().IsDeleted));
            Assert.Contains("make new table of contents at active document with properties {text object:myRange, use fields:false, use heading styles:true, lower heading level:2, upper heading level:1}", Transcript);

            Outlet<NSButton>(section, "chkThree").State = NSCellStateValue.On;
            Outlet<NSButton>(section, "btnUpdate").PerformClick(null);
            Assert.True(toc().IncludeHeading3);
            // The update sends a second table-of-contents script.
            Assert.Equal(2, Regex.Matches(Transcript, "make new table of contents").Count);

            // A fresh controller is built from the stored paper. Clicking Update without changing
            // a box keeps all three levels.
            section = Loaded(new EditPaper_TitlePage_TOCSectionViewController(new PaperService(Context).GetPaper(paper.LocalPaperID)));
            Outlet<NSButton>(section, "btnUpdate").PerformClick(null);
            Assert.Equal((true, true, true), (toc().IncludeHeading1, toc().IncludeHeading2, toc().IncludeHeading3));

            Outlet<NSButton>(section, "btnDelete").PerformClick(null);
            // Deleting clears the paper's flag and marks the table deleted, keeping its row.
            Assert.Equal((false, true), (Row(paper).IncludeTableOfContents, toc().IsDeleted));
            Assert.Equal(3, Regex.Matches(Transcript, "if tocCount is not equal to 0").Count);
        }

        [Fact]
        public void StylesAndTablesGoIntoTheBodyAndAFigureNeedsAnImage()
        {
            SignedIn();
            Paper paper = Create(5);
            EditPaper_PaperBodyViewController body = new EditPaper_PaperBodyViewController(new PaperService(Context).GetPaper(paper.LocalPaperID));
            // An MLA paper shows MLA style names on its buttons and applies the MLA section
            // heading style.
            Assert.Equal("MLA Heading 2", Outlet<NSButton>(body, "btnHeading2").Title);
            Outlet<NSButton>(body, "btnHeading2").PerformClick(null);
            Assert.Contains("open \"" + paper.FullFilePath + "\"", Script("set style of text object of selection to \"MLA Section Heading 2\""));

            Outlet<NSButton>(body, "btnInsertTable").PerformClick(null);
            NSTextField rows = Outlet<NSTextField>(body, "tbTableRows");
            rows.StringValue = "3";
            // Only the row count is changed; the script carries 4 columns, as the form has them.
            rows.DidChange(null);
            Outlet<NSButton>(body, "chkTableNotes").State = NSCellStateValue.On;
            Outlet<NSButton>(body, "btnInsertNewTable").PerformClick(null);
            string table = Script("make new table");
            Assert.Contains("set numRows to 3\n\tset numColumns to 4\n\tset noteText to \"Note. Type your note here.\"", table);
            Assert.Contains("set formatID to \"MLA\"", table);

            Outlet<NSButton>(body, "btnInsertFigure").PerformClick(null);
            // The clipboard option is chosen, and the clipboard holds no image, so the figure is
            // refused before any figure script is sent.
            Outlet<NSButton>(body, "chkImageClipboard").PerformClick(null);
            Outlet<NSButton>(body, "btnInsertNewFigure").PerformClick(null);
            Assert.StartsWith("The last item you copied wasn't an image.", Outlet<NSTextField>(body, "lblFigureSuccess").StringValue);
            Assert.DoesNotContain("figureShape", Transcript);
        }

        [Fact]
        public void AFigureIsCaptionedInThePapersFormat()
        {
            SignedIn();
            Paper apa = Create(2), mla = Create(5);
            PaperService service = new PaperService(Context);
            service.AddFigure(service.GetPaper(apa.LocalPaperID), new Figure { Caption = "Reef map." });
            service.AddFigure(service.GetPaper(mla.LocalPaperID), new Figure { Caption = "Globe stage." });

            // The APA caption has no "Fig. " prefix, and its script opens the APA paper.
            Assert.DoesNotContain("Fig. ", Script("Reef map."));
            Assert.Contains("open \"" + apa.FullFilePath + "\"", Script("Reef map."));
            // The MLA caption is given a "Fig. " prefix.
            Assert.Contains("set content of replaceCaptionRange to \"Fig. \"", Script("Globe stage."));
        }
    }
}
