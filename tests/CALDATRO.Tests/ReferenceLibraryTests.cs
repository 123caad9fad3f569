/*
 * Drives the reference screens end to end: adding library references to a paper, editing and
 * removing them, listing, searching, sorting and deleting in the library, and refreshing the
 * reference page behind its warnings. Data is set up through the base class (Library, InPaper,
 * NewPaper, Austen), and the UI is driven by clicking outlets and reading the view controllers
 * shown in named holders. Sent captures the text sent while an action runs. Each test checks both
 * that text and the resulting database rows, so a change to either the UI flow or the generated
 * scripts shows up here.
 */
using System;
using System.IO;
using System.Linq;
using AppKit;
using CALDATRO.Client;
using CALDATRO.Mac;
using CALDATRO.Model;
using MonoDevelop.MacInterop;
using Xunit;

namespace CALDATRO.Tests
{
    // Library references in a paper, editing, removing and deleting them, the library, the
    // reference page.
    public class ReferenceLibraryTests : ReferenceTest
    {
        private Reference Shelley()
        {
            // Builds a library reference of type 597 from numbered field values; a later test
            // shows it rendered as "Shelley, M. (1818). Frankenstein. London: Lackington.", so
            // field 6 does not appear in the display value.
            return Library(597, (1, "Mary|Shelley"), (3, "1818"), (5, "Frankenstein"), (6, "no"), (12, "London"), (14, "Lackington"));
        }

        private AddReferenceFromLibraryViewController AddFromLibrary(Paper paper)
        {
            // The references tab must be open before btnAddRef is clicked. Tests that expect a
            // manual-edit warning to come up first click the button themselves instead of using
            // this helper.
            OpenReferences(paper);
            Click(ReferencesTab, "btnAddRef");
            return Shown<AddReferenceFromLibraryViewController>(ReferencesTab, "RefProcessHolder");
        }

        private int[] InPaper(Paper paper)
        {
            // Reads the paper's links straight from PaperReference, so only rows with IsDeleted =
            // 0 count. The query has no ORDER BY, so tests that compare arrays rely on insertion
            // order, for example Shelley before Austen.
            return Context.DBConnection.Query<Reference>("SELECT * FROM PaperReference WHERE IsDeleted = 0 AND LocalPaperID = " + paper.LocalPaperID).Select(x => x.LocalReferenceID).ToArray();
        }

        private MyReferencesViewController MyReferences()
        {
            // Navigation goes through the main navigation's References button, and the list is
            // then read from ReferenceViewHolder on the window's content controller.
            Click(Shown<MainNavigationController>(Main.Window.ContentViewController, "NavViewHolder"), "btnReferences");
            return Shown<MyReferencesViewController>(Main.Window.ContentViewController, "ReferenceViewHolder");
        }

        private ReferenceDetailPaneViewController Select(MyReferencesViewController list, int row)
        {
            NSTableView table = Draw(Outlet<NSTableView>(list, "tblReferences"), "Name");
            // Selection is driven through the table delegate's ShouldSelectRow rather than a
            // click, and the detail pane for that row is then read from cvReferenceDetail.
            table.Delegate.ShouldSelectRow(table, row);
            return Shown<ReferenceDetailPaneViewController>(list, "cvReferenceDetail");
        }

        [Fact]
        public void AddingFromTheLibraryPutsTheCheckedReferencesInThePaper()
        {
            Reference austen = Austen();
            Reference shelley = Shelley();
            Library(356, (1, "Jane|Austen"), (4, "Emma"));
            Paper paper = NewPaper();
            InPaper(paper, shelley);

            var library = AddFromLibrary(paper);
            NSTableView table = Draw(Outlet<NSTableView>(library, "tblRefLibrary"), "Check", "Reference");
            Assert.Equal(2, (int)table.RowCount);
            // The reference already in the paper must appear checked and disabled, so it can't be
            // added twice. Clicking the other row's check button makes the add button's count read
            // 1.
            Assert.Equal((NSCellStateValue.On, false), (CellButton(table, 0, 1, 0).State, CellButton(table, 0, 1, 0).Enabled));
            CellButton(table, 0, 0, 0).PerformClick(null);
            Assert.Equal("Add to Paper (1)", Outlet<NSButton>(library, "btnAdd").Title);
            string sent = Sent(() => Click(library, "btnAdd"));

            // Links are kept in insertion order: the existing Shelley link first, then the newly
            // added Austen.
            Assert.Equal(new[] { shelley.LocalReferenceID, austen.LocalReferenceID }, InPaper(paper));
            // The script names only the newly added reference, not the one the paper already had.
            Assert.Contains("set addedReferenceList to {\"" + austen.Value + "\"}", sent);
        }

        [Fact]
        public void AddingFromTheLibraryWithNothingCheckedChangesNothingAndSearchNarrowsTheList()
        {
            Austen();
            Shelley();
            Paper paper = NewPaper();
            var library = AddFromLibrary(paper);
            // The lowercase search "frankenstein" still matches the title "Frankenstein", leaving
            // one of the two rows.
            Type(library, "txtSearch", "frankenstein");
            Assert.Equal(1, (int)Outlet<NSTableView>(library, "tblRefLibrary").DataSource.GetRowCount(null));

            string sent = Sent(() => Click(library, "btnAdd"));
            Assert.Empty(InPaper(paper));
            // With nothing checked, no link is written and the script never sets
            // addedReferenceList.
            Assert.DoesNotContain("addedReferenceList", sent);
        }

        [Fact]
        public void EditingAReferenceInAPaperRewritesItAndItsCitations()
        {
            Paper paper = NewPaper();
            Reference austen = InPaper(paper, Austen());
            // The page location "3" is what makes the rewritten citation end in ", p. 3".
            new PaperService(Context).AddCitationToPaper(new Citation { LocalPaperID = paper.LocalPaperID, LocalReferenceID = austen.LocalReferenceID, QuotationLocationType = Enums.CitationQuotationLocationType.Page, QuotationLocationValue = "3" });
            OpenReferences(paper);
            CellButton(PaperReferences(), 1, 0, 1).PerformClick(null);

            var items = Items(PaperStep<ReferenceWizardViewController>());
            // Item 1 of the wizard holds the year, which is shown as 1813 and changed to 1814.
            Assert.Equal("1813", Outlet<NSTextField>(items[1], "txtRefItemValue").StringValue);
            Type(items[1], "txtRefItemValue", "1814");
            Click(items.Last(), "btnNext");
            var confirm = PaperStep<ReferenceConfirmViewController>();
            Assert.Equal("Update", Outlet<NSButton>(confirm, "btnCreate").Title);
            string sent = Sent(() => Click(confirm, "btnCreate"));

            string value = "Austen, J. (1814). <i>Pride and prejudice</i>. London: Egerton.";
            Assert.Equal(value, References().Single().Value);
            Assert.Equal("(Austen, 1814, p. 3)", Citations().Single().Value);
            // The bookmark name is "bmRef_" followed by the unique id with its hyphens stripped,
            // so an id "ab-cd" becomes "bmRef_abcd".
            Assert.Contains("set testString to \"bmRef_" + austen.ReferenceUniqueID.Replace("-", ""), sent);
            Assert.Contains("set addedReferenceList to {\"" + value + "\"}", sent);
            // Editing the year regenerates both the reference value and every citation of it, so
            // the citation now reads 1814.
            Assert.Contains("set citationValues to {\"(Austen, 1814, p. 3)\"}", sent);
        }

        [Fact]
        public void RemovingAReferenceFromAPaperAsksFirstAndDeletesItsCitations()
        {
            Paper paper = NewPaper();
            Reference austen = InPaper(paper, Austen());
            Citation citation = new PaperService(Context).AddCitationToPaper(new Citation { LocalPaperID = paper.LocalPaperID, LocalReferenceID = austen.LocalReferenceID });
            OpenReferences(paper);
            // The current handler is saved first, because a lambda that called AppleScript.Answer
            // itself would call the replacement and recurse forever.
            Func<string, string> word = AppleScript.Answer;
            // Scripts containing "set refList to {}" get back a list holding this reference's
            // bookmark name; every other script goes on to the saved handler.
            AppleScript.Answer = script => script.Contains("set refList to {}") ? "{\"bmRef_" + austen.ReferenceUniqueID.Replace("-", "") + "\"}" : word(script);

            string sent = Sent(() => CellButton(PaperReferences(), 1, 0, 2).PerformClick(null));

            // The confirmation prompt is written to Output before the removal goes ahead.
            Assert.Contains("Are you sure you want to remove this reference?", Output.ToString());
            Assert.Empty(InPaper(paper));
            // The citation is soft-deleted and its unique id, without hyphens, is sent in
            // citationIds.
            Assert.True(Citations().Single().IsDeleted);
            Assert.Contains("set citationIds to {\"" + citation.CitationUniqueID.Replace("-", "") + "\"}", sent);
            Assert.Contains("set testString to \"bmRef_" + austen.ReferenceUniqueID.Replace("-", ""), sent);
            // Removing a reference from a paper leaves the reference itself in the library.
            Assert.False(References().Single().IsDeleted);
        }

        [Fact]
        public void LibraryListsSearchesAndShowsThePapersThatUseAReference()
        {
            Reference austen = Austen();
            Paper removedFrom = NewPaper();
            Reference shelley = InPaper(removedFrom, Shelley());
            // Shelley is linked to one paper and then unlinked, and linked to a second paper, so
            // the pane below must count only the live link.
            new PaperService(Context).RemoveReferenceFromPaper(removedFrom.LocalPaperID, shelley.LocalReferenceID);
            InPaper(NewPaper(), shelley);
            // Returning home first lets MyReferences navigate from the main screen.
            Main.BackHome();

            var list = MyReferences();
            // Row 1 is Shelley in the library's default order, as the display name asserted below
            // shows.
            var pane = Select(list, 1);
            Assert.Equal("Shelley, M. (1818). Frankenstein. London: Lackington.", Outlet<NSTextField>(pane, "lblRefDisplayName").StringValue);
            Assert.Equal("Book", Outlet<NSTextField>(pane, "lblRefType").StringValue);
            NSTableView papers = Outlet<NSTableView>(pane, "tblReferencePapers");
            Assert.Equal(1, (int)papers.DataSource.GetRowCount(papers));
            Assert.False(Outlet<NSScrollView>(pane, "svReferencePapers").Hidden);

            var dashboard = Main.Window.ContentViewController;
            // The uppercase "AUSTEN" still finds the Austen reference, whose nickname then shows
            // in row 0.
            Outlet<NSSearchField>(dashboard, "txtSearchReferences").StringValue = "AUSTEN";
            Send(dashboard, "SearchReferences:");
            Assert.Equal(austen.Name, Outlet<NSTextField>(Select(Shown<MyReferencesViewController>(dashboard, "ReferenceViewHolder"), 0), "lblRefNickname").StringValue);
            // Clearing the search and sending it again restores both references.
            Outlet<NSSearchField>(dashboard, "txtSearchReferences").StringValue = "";
            Send(dashboard, "SearchReferences:");
            NSTableView all = Outlet<NSTableView>(Shown<MyReferencesViewController>(dashboard, "ReferenceViewHolder"), "tblReferences");
            Assert.Equal(2, (int)all.DataSource.GetRowCount(all));

            // A later copy of the same reference, marked deleted, leaves the first one in the list.
            Context.DBConnection.Execute("UPDATE Reference SET IsDeleted = 1 WHERE LocalReferenceID = " + Austen().LocalReferenceID);
            Send(dashboard, "SearchReferences:");
            all = Outlet<NSTableView>(Shown<MyReferencesViewController>(dashboard, "ReferenceViewHolder"), "tblReferences");
            Assert.Equal(2, (int)all.DataSource.GetRowCount(all));
        }

        [Fact]
        public void LibrarySortsByNameOrDateFiltersByFormatAndLimits()
        {
            Reference austen = Austen();
            Reference shelley = Shelley();
            Reference woolf = Library(356, (1, "Virginia|Woolf"), (4, "Orlando"));
            Reference film = Library(517, (1, "Casablanca"), (4, "Michael|Curtiz"), (6, "Warner Bros."), (8, "1942"));
            // Backdating Shelley makes it the oldest reference, so DateAscending must put it
            // first.
            Context.DBConnection.Execute("UPDATE Reference SET LastModifiedDate = '2001-01-01 00:00:00' WHERE LocalReferenceID = " + shelley.LocalReferenceID);
            ReferenceService service = new ReferenceService(Context);

            int[] Ids(Enums.ReferenceSortOrder sort, ReferenceFilter filter = null, int? limit = null)
            {
                // The third argument of GetReferences is always passed as null here.
                return service.GetReferences(sort, filter, null, limit).Select(x => x.LocalReferenceID).ToArray();
            }

            // Ascending order follows the display values' leading words: Austen, Casablanca,
            // Shelley, Woolf.
            Assert.Equal(new[] { austen, film, shelley, woolf }.Select(x => x.LocalReferenceID), Ids(Enums.ReferenceSortOrder.AlphabeticalAscending));
            Assert.Equal(new[] { woolf, shelley, film, austen }.Select(x => x.LocalReferenceID), Ids(Enums.ReferenceSortOrder.AlphabeticalDescending));
            Assert.Equal(shelley.LocalReferenceID, Ids(Enums.ReferenceSortOrder.DateAscending)[0]);
            // With APA hidden and MLA shown, only the film and Woolf pass; hiding both formats
            // leaves nothing.
            Assert.Equal(new[] { film.LocalReferenceID, woolf.LocalReferenceID }, Ids(Enums.ReferenceSortOrder.AToZ, new ReferenceFilter { ShowAPA = false, ShowMLA = true }));
            Assert.Empty(Ids(Enums.ReferenceSortOrder.AToZ, new ReferenceFilter { ShowAPA = false, ShowMLA = false }));
            // A limit of 2 caps the result at two of the four references.
            Assert.Equal(2, Ids(Enums.ReferenceSortOrder.AToZ, null, 2).Length);
        }

        [Fact]
        public void LibraryEditUpdatesAReferenceAndDeleteAsksFirst()
        {
            Austen();
            var pane = Select(MyReferences(), 0);
            Click(pane, "btnEdit");
            var process = Shown<HomeReferenceProcessViewController>(Main.Window.ContentViewController, "vwRefHolder");
            Assert.Equal("Edit Reference", Outlet<NSTextField>(process, "lblReferenceHeader").StringValue);
            var items = Items(Shown<HomeReferenceWizardViewController>(process, "vwRefContentHolder"));
            // Item 2 of the wizard holds the title, and its capitalization change must carry into
            // the rebuilt value.
            Type(items[2], "txtRefItemValue", "Pride and Prejudice");
            Click(items.Last(), "btnNext");
            var confirm = Shown<HomeReferenceConfirmViewController>(Shown<HomeReferenceProcessViewController>(Main.Window.ContentViewController, "vwRefHolder"), "vwRefContentHolder");
            Assert.Equal("Update", Outlet<NSButton>(confirm, "btnCreate").Title);
            // The nickname typed on the confirm step is saved as the reference's Name.
            Outlet<NSTextField>(confirm, "txtNickname").StringValue = "Austen novel";
            Click(confirm, "btnCreate");
            Assert.Equal(("Austen, J. (1813). <i>Pride and Prejudice</i>. London: Egerton.", "Austen novel"), (References().Single().Value, References().Single().Name));

            Click(Select(MyReferences(), 0), "btnDelete");
            // Deleting from the library asks first, then soft-deletes the reference, and the list
            // shows no rows.
            Assert.Contains("Are you sure? You will not be able to recover this reference.", Output.ToString());
            Assert.True(References().Single().IsDeleted);
            Assert.Equal(0, (int)Outlet<NSTableView>(Shown<MyReferencesViewController>(Main.Window.ContentViewController, "ReferenceViewHolder"), "tblReferences").RowCount);
        }

        [Fact]
        public void RefreshReferencePageMenuRefreshesAfterTheWarning()
        {
            Paper paper = NewPaper();
            Reference austen = InPaper(paper, Austen());
            OpenReferences(paper);
            // Even without manual edits, the refresh menu puts up the manual-edit warning before
            // anything is sent.
            PlatformExtensions.App.RefreshReferenceMenu.PerformClick();
            var warning = Shown<ManualEditReferenceWarningViewController>(Main.Window.ContentView);

            string sent = Sent(() => Click(warning, "btnEraseChanges"));
            Assert.Contains("set referenceList to {\"" + austen.Value + "\"}", sent);
            // Erasing changes resends the full reference list and takes the warning's view out of
            // the window.
            Assert.Null(warning.View.Superview);
        }

        [Fact]
        public void AddingOrCreatingOverAManuallyEditedReferencePageWarnsFirst()
        {
            Paper paper = NewPaper();
            InPaper(paper, Austen());
            OpenReferences(paper);
            // Once ManualEdits is set, both the add and the create buttons go through the warning
            // first.
            ManualEdits = true;

            Click(ReferencesTab, "btnAddRef");
            Click(Shown<ManualEditReferenceWarningViewController>(Main.Window.ContentView), "btnEraseChanges");
            Assert.NotNull(Shown<AddReferenceFromLibraryViewController>(ReferencesTab, "RefProcessHolder"));

            Click(ReferencesTab, "btnCreateRef");
            var warning = Shown<ManualEditReferenceWarningViewController>(Main.Window.ContentView);
            // Cancelling dismisses the warning and does not open the create flow, so the library
            // picker stays shown.
            Click(warning, "btnCancel");
            Assert.Null(warning.View.Superview);
            Assert.NotNull(Shown<AddReferenceFromLibraryViewController>(ReferencesTab, "RefProcessHolder"));
        }

        [Fact]
        public void RefreshWarnsThatItDeletesAnnotations()
        {
            Paper paper = NewPaper();
            Reference austen = InPaper(paper, Austen());
            OpenReferences(paper);
            // With annotations present, refresh shows a different warning, whose btnRefresh
            // continues with the refresh.
            Annotations = true;
            PlatformExtensions.App.RefreshReferenceMenu.PerformClick();
            var warning = Shown<RefSectionManualEditWarningViewController>(Main.Window.ContentView);
            Assert.Equal("Refreshing Reference Page will delete your Annotations", Outlet<NSTextField>(warning, "txtHeader").StringValue);

            Assert.Contains("set referenceList to {\"" + austen.Value + "\"}", Sent(() => Click(warning, "btnRefresh")));
        }

        [Fact]
        public void RefreshOverManuallyEnteredReferencesKeepsABackupAndOffersUndo()
        {
            Paper paper = NewPaper();
            InPaper(paper, Austen());
            // Known file content lets the test check the backup copy byte for byte.
            File.WriteAllText(paper.FullFilePath, "the paper as Word saved it");
            OpenReferences(paper);
            ManualReferences = true;
            PlatformExtensions.App.RefreshReferenceMenu.PerformClick();
            Click(Shown<ManualEditReferenceWarningViewController>(Main.Window.ContentView), "btnEraseChanges");
            // The backup sits in a "My CALDATRO Backups" folder next to the paper and keeps the
            // paper's file name.
            string backup = Path.Combine(paper.FilePath, "My CALDATRO Backups", paper.FileName);
            Assert.Equal("the paper as Word saved it", File.ReadAllText(backup));
            // The file is overwritten to stand for the refreshed paper, so the undo below has
            // something to restore over.
            File.WriteAllText(paper.FullFilePath, "the paper refreshed");

            var warning = Shown<ManualEnteredReferenceWarningViewController>(Main.Window.ContentView);
            Click(warning, "btnUndo");
            // Undo copies the backup back over the paper.
            Assert.Equal("the paper as Word saved it", File.ReadAllText(paper.FullFilePath));
        }
    }
}
