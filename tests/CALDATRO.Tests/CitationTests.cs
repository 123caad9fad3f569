/*
 * Drives the Mac citation views end to end. Each test builds a paper with references through the
 * inherited helpers, opens its reference list and clicks a row's button to bring up a citation
 * view. It then fills the view's outlets and presses Insert or Update. Results are checked twice:
 * in the Citation rows that Citations() returns, and in the script text that Sent captures while
 * the click runs. The reference list interleaves references with the citations beneath them, so
 * row numbers shift as citations are added.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using AppKit;
using CALDATRO.Client;
using CALDATRO.Mac;
using CALDATRO.Model;
using Xunit;

namespace CALDATRO.Tests
{
    // Citations of each kind the reference data offers, editing and deleting one, annotations.
    public class CitationTests : ReferenceTest
    {
        // Clicks the create-citation button of a reference in the paper's list and gives the citation view shown.
        private T CreateCitation<T>(Paper paper, int row)
        {
            // The list is opened afresh before the click. In column 1, button 0 creates a citation
            // on a reference row and reopens the citation on a citation row, as the Update title
            // in EditingAndDeletingACitation shows.
            OpenReferences(paper);
            CellButton(PaperReferences(), 1, row, 0).PerformClick(null);
            // The citation view sits two levels down. First comes the CreateCitationViewController
            // shown in the edit-paper view of the window's toolbar controller, then the view named
            // vwCitationDetail inside it. The explicit cast throws if the window holds another
            // kind of content controller.
            return Shown<T>(Shown<CreateCitationViewController>(((DocumentToolbarViewController)Main.Window.ContentViewController).EditPaperVC.View), "vwCitationDetail");
        }

        /// <summary>
        /// Selects a location radio as a click would: the state is set On before the action is sent
        /// with the radio as sender. A handler that reads the sender's state therefore sees it on;
        /// for example, btnPage with ClickPage: is what reveals txtPageNum below.
        /// </summary>
        private static void Choose(object citation, string button, string action)
        {
            NSButton radio = Outlet<NSButton>(citation, button);
            radio.State = NSCellStateValue.On;
            Send(citation, action, radio);
        }

        /// <summary>
        /// Austen() cited at page 12 gives "(Austen, 1813, p. 12)". The script sets the new row's
        /// bookmark name and then its value on the next, tab-indented line. Carriage returns are
        /// stripped so that the "\n\t" in the expected text matches either line ending.
        /// </summary>
        [Fact]
        public void ApaCitationWithAPageNumberGoesIntoThePaper()
        {
            Paper paper = NewPaper();
            InPaper(paper, Austen());
            var citation = CreateCitation<Citation_APA_StandardViewController>(paper, 0);
            Choose(citation, "btnPage", "ClickPage:");
            Assert.False(Outlet<NSTextField>(citation, "txtPageNum").Hidden);
            Outlet<NSTextField>(citation, "txtPageNum").StringValue = "12";
            string sent = Sent(() => Click(citation, "btnInsert"));

            Citation row = Citations().Single();
            Assert.Equal("(Austen, 1813, p. 12)", row.Value);
            Assert.Contains("set bookmarkName to \"" + row.BookmarkName + "\"\n\tset bookmarkValue to \"(Austen, 1813, p. 12)\"", sent.Replace("\r", ""));
        }

        /// <summary>
        /// The first citation, inserted with no location chosen, has no location part: "(Austen,
        /// 1813)". Choosing Other puts its label before its number, giving "(Austen, 1813, Slide
        /// 4)", and Citations() lists them in insertion order.
        /// </summary>
        [Fact]
        public void ApaCitationIsNotAQuoteUnlessALocationIsChosenAndOtherTakesItsLabel()
        {
            Paper paper = NewPaper();
            InPaper(paper, Austen());
            Click(CreateCitation<Citation_APA_StandardViewController>(paper, 0), "btnInsert");
            var other = CreateCitation<Citation_APA_StandardViewController>(paper, 0);
            Choose(other, "btnOther", "ClickOther:");
            Outlet<NSTextField>(other, "txtOtherLabel").StringValue = "Slide";
            Outlet<NSTextField>(other, "txtOtherNum").StringValue = "4";
            Click(other, "btnInsert");

            Assert.Equal(new[] { "(Austen, 1813)", "(Austen, 1813, Slide 4)" }, Citations().Select(x => x.Value));
        }

        /// <summary>
        /// Row 0 is Emma; once its citation appears as row 1, the film moves to row 2. Later, row 1
        /// reopens the book citation and row 3 the film citation. Each time part is written as two
        /// digits, so an hour of "1" appears as "01". An edit sends citationValues instead of
        /// bookmarkValue, and the end minutes are stored on the row as typed.
        /// </summary>
        [Fact]
        public void MlaCitationsOfABookAndOfAFilmWithItsTimesAreInsertedAndEdited()
        {
            Paper paper = NewPaper(Enums.PaperType.MLA8_Paper);
            InPaper(paper, Library(356, (1, "Jane|Austen"), (4, "Emma"), (6, "no"), (11, "John Murray"), (13, "1815")));
            InPaper(paper, Library(517, (1, "Casablanca"), (4, "Michael|Curtiz"), (6, "Warner Bros."), (8, "1942")));
            var book = CreateCitation<Citation_APA_StandardViewController>(paper, 0);
            Choose(book, "btnPage", "ClickPage:");
            Outlet<NSTextField>(book, "txtPageNum").StringValue = "12";
            Click(book, "btnInsert");
            var film = CreateCitation<Citation_MLA_TimeBased_ViewController>(paper, 2);
            Outlet<NSTextField>(film, "txtHoursStart").StringValue = "1";
            Outlet<NSTextField>(film, "txtMinutesStart").StringValue = "02";
            Outlet<NSTextField>(film, "txtSecondsStart").StringValue = "03";
            Outlet<NSTextField>(film, "txtHoursEnd").StringValue = "1";
            Outlet<NSTextField>(film, "txtMinutesEnd").StringValue = "04";
            Outlet<NSTextField>(film, "txtSecondsEnd").StringValue = "05";
            string sent = Sent(() => Click(film, "btnInsert"));

            Assert.Equal(new[] { "(Austen 12)", "(<i>Casablanca</i> 01:02:03-01:04:05)" }, Citations().Select(x => x.Value));
            Assert.Contains("set bookmarkValue to \"(<i>Casablanca</i> 01:02:03-01:04:05)\"", sent);

            var edit = CreateCitation<Citation_APA_StandardViewController>(paper, 1);
            Outlet<NSTextField>(edit, "txtPageNum").StringValue = "14";
            sent = Sent(() => Click(edit, "btnInsert"));
            Assert.Equal("(Austen 14)", Citations().First().Value);
            Assert.Contains("set citationValues to {\"(Austen 14)\"}", sent);

            film = CreateCitation<Citation_MLA_TimeBased_ViewController>(paper, 3);
            Outlet<NSTextField>(film, "txtMinutesEnd").StringValue = "06";
            Click(film, "btnInsert");
            Assert.Equal(("(<i>Casablanca</i> 01:02:03-01:06:05)", "06"), (Citations().Last().Value, Citations().Last().TimeBasedMediaMinutesEnd));
        }

        /// <summary>
        /// Each paper holds two works by one author. In APA the first Okafor citation stays
        /// "(Okafor, 2018, p. 40)", while MLA adds the italic title: "(Adeyemi,
        /// &lt;i&gt;Ancestors&lt;/i&gt; 22)". The lambda always cites row 0 at the given page and
        /// returns the script sent by Insert.
        /// </summary>
        [Fact]
        public void WorksByTheSameAuthorAreToldApartInMlaOnly()
        {
            Func<Paper, string, string> citeFirstAt = (paper, page) =>
            {
                var citation = CreateCitation<Citation_APA_StandardViewController>(paper, 0);
                Choose(citation, "btnPage", "ClickPage:");
                Outlet<NSTextField>(citation, "txtPageNum").StringValue = page;
                return Sent(() => Click(citation, "btnInsert"));
            };
            Paper apa = NewPaper();
            InPaper(apa, Library(597, (1, "Chidi|Okafor"), (3, "2018"), (5, "Rivers of the delta"), (6, "no"), (12, "Lagos"), (14, "Cassava")));
            InPaper(apa, Library(597, (1, "Chidi|Okafor"), (3, "2020"), (5, "Harmattan"), (6, "no"), (12, "Lagos"), (14, "Cassava")));
            Assert.Contains("set bookmarkValue to \"(Okafor, 2018, p. 40)\"", citeFirstAt(apa, "40"));

            Paper mla = NewPaper(Enums.PaperType.MLA8_Paper);
            InPaper(mla, Library(356, (1, "Tunde|Adeyemi"), (4, "Ancestors"), (6, "no"), (11, "Heinemann"), (13, "2015")));
            InPaper(mla, Library(356, (1, "Tunde|Adeyemi"), (4, "Rivers"), (6, "no"), (11, "Heinemann"), (13, "2017")));
            Assert.Contains("set bookmarkValue to \"(Adeyemi, <i>Ancestors</i> 22)\"", citeFirstAt(mla, "22"));
        }

        /// <summary>
        /// A film reference with no items gives an empty citation, so the Insert click saves no row
        /// and sends no bookmark value. Calling AddCitationToPaper directly with only the two ids
        /// shows the service's own check, reported through ErrorListMessage.
        /// </summary>
        [Fact]
        public void ACitationThatComesOutEmptyIsNotInserted()
        {
            Paper paper = NewPaper(Enums.PaperType.MLA8_Paper);
            Reference film = InPaper(paper, Library(517));
            string sent = Sent(() => Click(CreateCitation<Citation_MLA_TimeBased_ViewController>(paper, 0), "btnInsert"));

            Assert.Empty(Citations());
            Assert.DoesNotContain("set bookmarkValue", sent);
            PaperService service = new PaperService(Context);
            service.AddCitationToPaper(new Citation { LocalPaperID = paper.LocalPaperID, LocalReferenceID = film.LocalReferenceID });
            Assert.Equal("The citation you entered is empty.", service.ErrorListMessage);
        }

        /// <summary>
        /// The first citation names all three authors. The second stores "(Lovelace et al., 1843)"
        /// as its SubsequentValue, and that shortened text is what the script writes into the
        /// second bookmark.
        /// </summary>
        [Fact]
        public void ALaterCitationOfAThreeAuthorWorkIsShortenedWhereWordPlacesIt()
        {
            Paper paper = NewPaper();
            InPaper(paper, ThreeAuthors());
            var first = CreateCitation<Citation_APA_StandardViewController>(paper, 0);
            Click(first, "btnInsert");
            string sent = Sent(() => Click(CreateCitation<Citation_APA_StandardViewController>(paper, 0), "btnInsert"));

            Citation[] rows = Citations().ToArray();
            Assert.Equal("(Lovelace, Babbage, & Menabrea, 1843)", rows[0].Value);
            Assert.Equal("(Lovelace et al., 1843)", rows[1].SubsequentValue);
            Assert.Contains("set bookmarkName to \"" + rows[1].BookmarkName + "\"\n\tset bookmarkValue to \"(Lovelace et al., 1843)\"", sent.Replace("\r", ""));
        }

        /// <summary>
        /// Builds a type-60 reference straight through the wizard. Names go into the rule at sort
        /// order 1, filling each author's part 0 (first) and part 2 (last) and leaving part 1
        /// unset. Items go by sort order, with 3 the year and 5 the title. The reference is then
        /// created through ReferenceService on the test's Context.
        /// </summary>
        private Reference ThreeAuthors()
        {
            Engine.ReferenceWizard wizard = new Engine.ReferenceWizard(60);
            string[] names = { "Ada|Lovelace", "Charles|Babbage", "Luigi|Menabrea" };
            for (int i = 0; i < names.Length; i++)
            {
                wizard.UpdateName(1, i, 0, names[i].Split('|')[0]);
                wizard.UpdateName(1, i, 2, names[i].Split('|')[1]);
            }
            wizard.UpdateItem(3, "1843");
            wizard.UpdateItem(5, "Sketch of the analytical engine");
            return new ReferenceService(Context).CreateReference(wizard.Reference);
        }

        /// <summary>
        /// After one citation, row 1 is that citation. Its button 0 reopens it with the Insert
        /// button titled "Update" and page "12" filled in, and saving sends citationValues. Its
        /// button 1 deletes it: the row stays, marked IsDeleted, the script names it by
        /// CitationUniqueID without hyphens, and the list is back to the single reference row.
        /// </summary>
        [Fact]
        public void EditingAndDeletingACitation()
        {
            Paper paper = NewPaper();
            InPaper(paper, Austen());
            var citation = CreateCitation<Citation_APA_StandardViewController>(paper, 0);
            Choose(citation, "btnPage", "ClickPage:");
            Outlet<NSTextField>(citation, "txtPageNum").StringValue = "12";
            Click(citation, "btnInsert");

            OpenReferences(paper);
            CellButton(PaperReferences(), 1, 1, 0).PerformClick(null);
            var edit = Shown<Citation_APA_StandardViewController>(Shown<CreateCitationViewController>(((DocumentToolbarViewController)Main.Window.ContentViewController).EditPaperVC.View), "vwCitationDetail");
            Assert.Equal(("Update", "12"), (Outlet<NSButton>(edit, "btnInsert").Title, Outlet<NSTextField>(edit, "txtPageNum").StringValue));
            Outlet<NSTextField>(edit, "txtPageNum").StringValue = "14";
            string sent = Sent(() => Click(edit, "btnInsert"));
            Assert.Equal("(Austen, 1813, p. 14)", Citations().Single().Value);
            Assert.Contains("set citationValues to {\"(Austen, 1813, p. 14)\"}", sent);

            OpenReferences(paper);
            sent = Sent(() => CellButton(PaperReferences(), 1, 1, 1).PerformClick(null));
            Citation row = Citations().Single();
            Assert.True(row.IsDeleted);
            Assert.Contains("set citId to \"" + row.CitationUniqueID.Replace("-", "") + "\"", sent);
            Assert.Equal(1, (int)PaperReferences().RowCount);
        }

        /// <summary>
        /// The script sets one "APA Annotation" style per reference, two here, each guarded by that
        /// reference's bookmark: "bmRef_" plus its ReferenceUniqueID without hyphens. The menu
        /// stays enabled afterwards, and an MLA paper uses "MLA Annotation" instead.
        /// </summary>
        [Fact]
        public void AddAnnotationsMenuAddsAnAnnotationAfterEachReferenceInThePapersStyle()
        {
            Paper paper = NewPaper();
            Reference austen = InPaper(paper, Austen());
            Reference page = InPaper(paper, Library(262, (1, "Rick|Astley"), (3, "yes"), (4, "2009")));
            OpenReferences(paper);
            string sent = Sent(() => PlatformExtensions.App.AddAnnotationsMenu.PerformClick());

            Assert.Equal(2, Regex.Matches(sent, "set style of myRange to \"APA Annotation\"").Count);
            Assert.Contains("if exists(bookmark \"bmRef_" + austen.ReferenceUniqueID.Replace("-", "") + "\" of active document)", sent);
            Assert.Contains("if exists(bookmark \"bmRef_" + page.ReferenceUniqueID.Replace("-", "") + "\" of active document)", sent);
            Assert.True(PlatformExtensions.App.AddAnnotationsMenu.Enabled);

            Paper mla = NewPaper(Enums.PaperType.MLA8_Paper);
            InPaper(mla, Library(356, (1, "Jane|Austen"), (4, "Emma")));
            OpenReferences(mla);
            Assert.Contains("set style of myRange to \"MLA Annotation\"", Sent(() => PlatformExtensions.App.AddAnnotationsMenu.PerformClick()));
        }
    }
}
