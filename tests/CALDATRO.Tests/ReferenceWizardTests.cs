/*
 * Drives the reference wizard end to end through its controllers' outlets and actions. A type is
 * picked from the dashboard prompt or from a paper's references tab, Main.ShowRefData opens the
 * question steps, and fields are typed and questions answered. Next leads to the confirm step, and
 * Create stores the reference. Each test then checks the stored Reference row, and the paper tests
 * also check the PaperReference link and the text sent out. The last test calls PaperService
 * directly instead of going through the wizard.
 */
using System.IO;
using System.Linq;
using AppKit;
using CALDATRO.Client;
using CALDATRO.Mac;
using CALDATRO.Model;
using Xunit;

namespace CALDATRO.Tests
{
    // The reference wizard from the dashboard and inside a paper.
    public class ReferenceWizardTests : ReferenceTest
    {
        // Chooses "APA 6 Reference" (item 2) or "MLA 8 Reference" (item 4) in the dashboard's prompt.
        private HomeReferenceTypeViewController DashboardWizard(int item)
        {
            // The prompt is found in the dashboard's CreateRefHolder; an item is selected first
            // and the pop-up is then clicked, and the test expects the home screen to move on to
            // the type list for that format.
            NSPopUpButton prompt = Outlet<NSPopUpButton>(Shown<CreateReferencePromptViewController>(Main.Window.ContentViewController, "CreateRefHolder"), "drpReferenceTypeSelection");
            prompt.SelectItem(prompt.Items()[item]);
            prompt.PerformClick(null);
            return HomeStep<HomeReferenceTypeViewController>();
        }

        private T HomeStep<T>()
        {
            // The current home step sits two holders deep, with the process controller inside
            // vwRefHolder and the step itself inside its vwRefContentHolder, so T must match
            // whichever step is showing at the time.
            return Shown<T>(Shown<HomeReferenceProcessViewController>(Main.Window.ContentViewController, "vwRefHolder"), "vwRefContentHolder");
        }

        // Opens a type in a type list and gives the "Use This Reference Type" row under it.
        private static ReferenceType Choose(NSOutlineView types, int row)
        {
            // Asking the delegate to select the row opens that type, so the row directly after it
            // is expected to be the IsButton entry whose ReferenceType is returned.
            Draw(types, "ReferenceType").Delegate.ShouldSelectItem(types, types.ItemAtRow(row));
            ReferenceTypeViewModel choice = (ReferenceTypeViewModel)types.ItemAtRow(row + 1);
            Assert.True(choice.IsButton);
            return choice.ReferenceType;
        }

        [Fact]
        public void DashboardWizardCreatesAReferenceFormattedInApa()
        {
            // Item 2 of the prompt gives the APA list, and row 0 of its most common types is
            // expected to be Book.
            ReferenceType book = Choose(Outlet<NSOutlineView>(DashboardWizard(2), "tblMostCommonTypes"), 0);
            Assert.Equal("Book", book.DisplayName);
            // The first argument is false here and true in the paper test, and each value is
            // followed by a different wizard step, HomeStep here and PaperStep there.
            Main.ShowRefData(false, book);

            // The items are read once, so their indexes stay those of the first layout: answering
            // No at items[3] leaves items[4] hidden, and items 5 and 6 still hold place and
            // publisher.
            var items = Items(HomeStep<HomeReferenceWizardViewController>());
            Type(items[0], "txtFirstName", "Jane");
            Type(items[0], "txtLastName", "Austen");
            Type(items[1], "txtRefItemValue", "1813");
            Type(items[2], "txtRefItemValue", "Pride and prejudice");
            Send(items[3], "AnswerNo:");
            Assert.True(items[4].View.Hidden);
            Type(items[5], "txtRefItemValue", "London");
            Type(items[6], "txtRefItemValue", "Egerton");
            // The items are read again so that Last() is the current last item, which holds the
            // Next button.
            Click(Items(HomeStep<HomeReferenceWizardViewController>()).Last(), "btnNext");

            var confirm = HomeStep<HomeReferenceConfirmViewController>();
            // The confirm label shows the reference as plain text, while the stored Value checked
            // below keeps the title inside <i> tags.
            Assert.Equal("Austen, J. (1813). Pride and prejudice. London: Egerton.", Outlet<NSTextField>(confirm, "lblRefValue").StringValue);
            Outlet<NSTextField>(confirm, "txtNickname").StringValue = "Austen 1813";
            Click(confirm, "btnCreate");

            Reference row = References().Single();
            // Name comes from the nickname and Value is the marked-up reference; after Create the
            // window is back on the dashboard.
            Assert.Equal(("Austen 1813", "Austen, J. (1813). <i>Pride and prejudice</i>. London: Egerton.", 597, 2), (row.Name, row.Value, row.ReferenceTypeID, row.FormatVersionID));
            Assert.IsType<DashboardViewController>(Main.Window.ContentViewController);
        }

        [Fact]
        public void DashboardWizardKeepsNextOffUntilTheQuestionIsAnsweredAndNamesAReferenceLeftWithoutNickname()
        {
            // Item 4 gives the MLA 8 list, and row 0 is again taken as its Book type.
            ReferenceType book = Choose(Outlet<NSOutlineView>(DashboardWizard(4), "tblMostCommonTypes"), 0);
            Main.ShowRefData(false, book);
            var wizard = HomeStep<HomeReferenceWizardViewController>();
            var items = Items(wizard);
            Type(items[0], "txtFirstName", "Jane");
            Type(items[0], "txtLastName", "Austen");
            Type(items[1], "txtRefItemValue", "Emma");
            // Next stays off while the yes/no question at items[2] is unanswered, even though
            // author and title are filled in.
            Assert.False(Outlet<NSButton>(Items(wizard).Last(), "btnNext").Enabled);

            // After Yes, items 3 to 5 take the edition, publisher and year.
            Send(items[2], "AnswerYes:");
            Type(items[3], "txtRefItemValue", "2nd");
            Type(items[4], "txtRefItemValue", "John Murray");
            Type(items[5], "txtRefItemValue", "1816");
            Assert.True(Outlet<NSButton>(Items(wizard).Last(), "btnNext").Enabled);
            Click(Items(wizard).Last(), "btnNext");
            Click(HomeStep<HomeReferenceConfirmViewController>(), "btnCreate");

            Reference row = References().Single();
            Assert.Equal("Austen, Jane. <i>Emma</i>. 2nd ed., John Murray, 1816.", row.Value);
            // With no nickname typed, the Name is the Value with its <i> tags removed; the format
            // ID is 6 here, against 2 in the APA test.
            Assert.Equal("Austen, Jane. Emma. 2nd ed., John Murray, 1816.", row.Name);
            Assert.Equal(6, row.FormatVersionID);
        }

        [Fact]
        public void DashboardWizardCreatesAFilmLeftEmptyAsAFilm()
        {
            // In the MLA prompt's full list, row 2 is opened first so its types appear beneath it;
            // Choose then opens row 4, the Film type, and reads its button row.
            NSOutlineView all = Draw(Outlet<NSOutlineView>(DashboardWizard(4), "tblAllReferences"), "ReferenceType");
            all.Delegate.ShouldSelectItem(all, all.ItemAtRow(2));
            ReferenceType film = Choose(all, 4);
            Assert.Equal("Film", film.DisplayName);
            Main.ShowRefData(false, film);

            // Next is clicked with no field filled in, and a reference is still created.
            Click(Items(HomeStep<HomeReferenceWizardViewController>()).Last(), "btnNext");
            Click(HomeStep<HomeReferenceConfirmViewController>(), "btnCreate");

            Assert.Equal((517, 6), References().Select(x => (x.ReferenceTypeID, x.FormatVersionID)).Single());
        }

        [Fact]
        public void TypeListsSearchAndShowTheTypesUsedInTheLastSixMonths()
        {
            Austen();
            Reference old = Library(189, (1, "Ann|Editor"));
            // The Library reference is backdated so that its CreatedDate falls outside the last
            // six months and its type should not show as recent.
            Context.DBConnection.Execute("UPDATE Reference SET CreatedDate = '2001-01-01 00:00:00' WHERE LocalReferenceID = " + old.LocalReferenceID);

            var apa = DashboardWizard(2);
            NSOutlineView recent = Draw(Outlet<NSOutlineView>(apa, "tblRecentlyUsed"), "ReferenceType");
            Assert.Equal("Book", ((ReferenceTypeViewModel)recent.ItemAtRow(0)).ReferenceType.DisplayName);
            // Exactly one row: the backdated type is left out, and Book is not opened, so no
            // button row follows it.
            Assert.Equal(1, (int)recent.RowCount);
            Outlet<NSSearchField>(apa, "txtSearch").StringValue = "journal";
            // Setting the search text alone does not search; the SearchRefTypes: action must be
            // sent before tblSearch is filled.
            Send(apa, "SearchRefTypes:");
            Assert.Equal("Journal Article", Choose(Outlet<NSOutlineView>(apa, "tblSearch"), 0).DisplayName);
            Outlet<NSSearchField>(apa, "txtSearch").StringValue = "sculpture";
            Send(apa, "SearchRefTypes:");
            // A term that matches no type shows lblNoData.
            Assert.False(Outlet<NSTextField>(apa, "lblNoData").Hidden);

            Main.BackHome();
            // Back home, the MLA 8 prompt's recent list is expected to be empty.
            Assert.Equal(0, (int)Draw(Outlet<NSOutlineView>(DashboardWizard(4), "tblRecentlyUsed")).RowCount);
        }

        [Fact]
        public void PaperWizardCreatesAJournalArticleAndPutsItInThePaper()
        {
            Paper paper = NewPaper();
            // The paper's toolbar opens the references and citations panel, whose references tab
            // offers Create Reference.
            Click(((DocumentToolbarViewController)Main.Window.ContentViewController).EditPaperVC, "btnRefandCit");
            Click(ReferencesTab, "btnCreateRef");
            var types = PaperStep<ReferenceTypeViewController>();
            Outlet<NSSearchField>(types, "txtSearch").StringValue = "journal";
            Send(types, "SearchRefTypes:");
            Main.ShowRefData(true, Choose(Outlet<NSOutlineView>(types, "tblSearch"), 0));

            var items = Items(PaperStep<ReferenceWizardViewController>());
            Type(items[0], "txtFirstName", "Ada");
            Type(items[0], "txtLastName", "Lovelace");
            // AddAnotherName: puts a second name into NameMakerBox, and its text fields are taken
            // in subview order, with index 0 as the first name and index 2 as the last name.
            Send(items[0], "AddAnotherName:");
            var second = Outlet<NSBox>(items[0], "NameMakerBox").Subviews.OfType<NSTextField>().ToList();
            Type(second[0], "Charles");
            Type(second[2], "Babbage");
            Type(items[1], "txtRefItemValue", "1843");
            Type(items[2], "txtRefItemValue", "Sketch of the analytical engine");
            Type(items[3], "txtRefItemValue", "Scientific Memoirs");
            Type(items[4], "txtRefItemValue", "3");
            // Yes at items[5] is followed by the issue at items[6], and No at items[8] ends the
            // questions.
            Send(items[5], "AnswerYes:");
            Type(items[6], "txtRefItemValue", "29");
            Type(items[7], "txtRefItemValue", "666-731");
            Send(items[8], "AnswerNo:");
            Click(Items(PaperStep<ReferenceWizardViewController>()).Last(), "btnNext");
            var confirm = PaperStep<ReferenceConfirmViewController>();
            Outlet<NSTextField>(confirm, "txtNickname").StringValue = "Lovelace notes";
            // Sent captures the text sent out while Create runs.
            string sent = Sent(() => Click(confirm, "btnCreate"));

            Reference row = References().Single();
            // The two authors are joined with ", &" and reduced to initials, the journal name and
            // volume are italic, and the issue follows in brackets.
            Assert.Equal(("Lovelace notes", "Lovelace, A., & Babbage, C. (1843). Sketch of the analytical engine. <i>Scientific Memoirs, 3</i>(29), 666-731."), (row.Name, row.Value));
            // Creating from inside a paper also links the new reference to that paper in
            // PaperReference.
            Assert.Equal(row.LocalReferenceID, Context.DBConnection.ExecuteScalar<int>("SELECT LocalReferenceID FROM PaperReference WHERE LocalPaperID = " + paper.LocalPaperID));
            Assert.Contains("set addedReferenceList to {\"" + row.Value + "\"}", sent);
        }

        [Fact]
        public void AddingToAPaperSkipsAReferenceAlreadyInItAndBacksUpAPaperWithManuallyEnteredReferences()
        {
            Paper paper = NewPaper();
            Reference austen = InPaper(paper, Austen());
            PaperService service = new PaperService(Context);
            // Adding a reference that the paper already holds sends nothing, so Sent returns an
            // empty string.
            Assert.Equal("", Sent(() => service.AddReferenceToPaper(paper.LocalPaperID, austen.LocalReferenceID)));

            File.WriteAllText(paper.FullFilePath, "the paper as Word saved it");
            ManualReferences = true;
            // With ManualReferences set, adding another reference records
            // ManuallyEnteredReferenceFound and copies the paper file, under the same name, into a
            // My CALDATRO Backups folder beside it.
            service.AddReferenceToPaper(paper.LocalPaperID, Library(189, (1, "Ann|Editor")).LocalReferenceID);
            Assert.Equal(Enums.ErrorMessageType.ManuallyEnteredReferenceFound, service.Errors.Single().ErrorType);
            Assert.Equal("the paper as Word saved it", File.ReadAllText(Path.Combine(paper.FilePath, "My CALDATRO Backups", paper.FileName)));
        }
    }
}
