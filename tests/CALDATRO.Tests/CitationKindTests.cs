/*
 * Each test builds a paper holding one library reference of a given type, opens the citation view
 * that the reference's kind shows, and fills that view's named controls. The tests then check both
 * the single stored Citation row, as its value and subsequent value, and the bookmark text sent to
 * Word. Library takes the reference type first and then numbered field values. Cite does the
 * shared steps, and Stored reads the result. The manuscript test follows the same steps without
 * Cite, because no citation view is expected there.
 */
using System.Linq;
using AppKit;
using CALDATRO.Mac;
using CALDATRO.Model;
using Xunit;

namespace CALDATRO.Tests
{
    // A citation of each kind the reference types give, from the create-citation button of the paper's only reference.
    public class CitationKindTests : ReferenceTest
    {
        // Opens the citation view the reference's kind shows, fills its fields (and ticks its check boxes) as a user
        // would, clicks its create button and gives what was sent to Word.
        private string Cite<T>(Paper paper, Reference reference, params (string Field, string Value)[] fields)
        {
            InPaper(paper, reference);
            OpenReferences(paper);
            // This cell button of the reference list is the create-citation button of the paper's
            // only reference.
            CellButton(PaperReferences(), 1, 0, 0).PerformClick(null);
            // The detail view of type T is looked up under vwCitationDetail, inside the
            // CreateCitationViewController shown in the edit-paper view of the main window.
            T view = Shown<T>(Shown<CreateCitationViewController>(((DocumentToolbarViewController)Main.Window.ContentViewController).EditPaperVC.View), "vwCitationDetail");
            foreach ((string field, string value) in fields)
            {
                // A field that names a button is ticked and its value is ignored, as with
                // ("chkSpecificLetter", "on"). Any other field takes its value as text.
                if (Outlet<NSControl>(view, field) is NSButton check)
                {
                    check.State = NSCellStateValue.On;
                }
                else
                {
                    Outlet<NSTextField>(view, field).StringValue = value;
                }
            }
            // Sent runs the insert click and returns what was sent to Word during it.
            return Sent(() => Click(view, "btnInsert"));
        }

        private (string, string) Stored()
        {
            // Single throws if there is no citation row or more than one, so each test also checks
            // that exactly one citation was stored.
            Citation row = Citations().Single();
            return (row.Value, row.SubsequentValue);
        }

        [Fact]
        public void ApaBibleIsCitedByBookChapterAndVerseBeforeItsVersion()
        {
            string sent = Cite<Citation_APA_HolyWorksViewController>(NewPaper(), Library(221, (2, "The Holy Bible"), (4, "English Standard Version"), (7, "2001"), (9, "Wheaton, IL"), (11, "Crossway Bibles")),
                ("txtBookName", "Gen."), ("txtChapter", "1"), ("txtVerse", "1"));

            // Only this kind gets a subsequent value, the short form (Gen. 1:1). The other kinds
            // below store an empty one.
            Assert.Equal(("Gen. 1:1 (<i>English Standard Version</i>)", "(Gen. 1:1)"), Stored());
            Assert.Contains("set bookmarkValue to \"Gen. 1:1 (<i>English Standard Version</i>)\"", sent);
        }

        [Fact]
        public void ApaClassicalWorkIsCitedByItsPartAndTheYearOfTheTranslation()
        {
            string sent = Cite<Citation_APA_ClassicalViewController>(NewPaper(), Library(774, (2, "|Aristotle"), (6, "1931"), (9, "Metaphysics"), (11, "William|Ross"), (13, "Oxford, England"), (15, "Clarendon Press")),
                ("txtLocation", "book 12"));

            Assert.Equal(("book 12 (Aristotle, trans. 1931)", ""), Stored());
            Assert.Contains("set bookmarkValue to \"book 12 (Aristotle, trans. 1931)\"", sent);
        }

        [Fact]
        public void ApaLetterIsCitedByTheCollectionAndTheLetterChosen()
        {
            string sent = Cite<Citation_APA_LetterViewController>(NewPaper(), Library(634, (1, "Abigail|Adams"), (3, "1876"), (5, "Familiar letters of John Adams and his wife Abigail Adams"), (6, "no"), (13, "New York, NY"), (15, "Hurd and Houghton")),
                ("chkSpecificLetter", "on"), ("txtSenderReceiver", "to J. Adams"), ("txtDate", "March 31, 1776"));

            // Ticking the specific-letter box adds the entered recipient and date after the year:
            // (Adams, 1876, to J. Adams, March 31, 1776).
            Assert.Equal(("(Adams, 1876, to J. Adams, March 31, 1776)", ""), Stored());
            Assert.Contains("set bookmarkValue to \"(Adams, 1876, to J. Adams, March 31, 1776)\"", sent);
        }

        [Fact]
        public void ApaManuscriptHasNoCitation()
        {
            Paper paper = NewPaper();
            InPaper(paper, Library(370, (1, "Erin|Blackwell"), (3, "2003"), (5, "A measure of drinking motives"), (8, "yes")));
            OpenReferences(paper);
            // Here the click itself is wrapped in Sent, because no citation view opens for this
            // kind.
            string sent = Sent(() => CellButton(PaperReferences(), 1, 0, 0).PerformClick(null));

            Assert.Empty(Citations());
            Assert.DoesNotContain("set bookmarkValue", sent);
            // The reference stays in the list even though nothing is cited.
            Assert.Equal(1, (int)PaperReferences().RowCount);
        }

        [Fact]
        public void MlaPlayIsCitedByActSceneAndLine()
        {
            string sent = Cite<Citation_MLA_VersePlayPoemViewController>(NewPaper(Enums.PaperType.MLA8_Paper), Library(686, (1, "William|Shakespeare"), (4, "Hamlet"), (6, "yes"), (8, "Barbara|Mowat"), (11, "Simon and Schuster"), (13, "1992")),
                ("txtAct", "3"), ("txtScene", "1"), ("txtLine", "56-58"));

            Assert.Equal(("(Shakespeare 3.1.56-58)", ""), Stored());
            Assert.Contains("set bookmarkValue to \"(Shakespeare 3.1.56-58)\"", sent);
        }

        [Fact]
        public void MlaClassicProseIsCitedByPageThenPartAndChapter()
        {
            string sent = Cite<Citation_MLA_ClassicalViewController>(NewPaper(Enums.PaperType.MLA8_Paper), Library(633, (1, "Fyodor|Dostoevsky"), (4, "Crime and Punishment"), (6, "no"), (11, "Oxford UP"), (13, "2008")),
                ("txtPage", "233"), ("txtPart", "3"), ("txtChapter", "2"));

            // The page comes first, and the part and chapter follow after a semicolon: (Dostoevsky
            // 233; pt. 3, ch. 2).
            Assert.Equal(("(Dostoevsky 233; pt. 3, ch. 2)", ""), Stored());
            Assert.Contains("set bookmarkValue to \"(Dostoevsky 233; pt. 3, ch. 2)\"", sent);
        }

        [Fact]
        public void MlaMultivolumeWorkIsCitedByVolumeAndPage()
        {
            // The volume is typed into txtLetterNumber; volume 2 and page 45 give (Sandburg 2:
            // 45).
            string sent = Cite<Citation_MLA_MultiVolumeController>(NewPaper(Enums.PaperType.MLA8_Paper), Library(362, (1, "Carl|Sandburg"), (4, "Abraham Lincoln: The War Years"), (7, "Harcourt, Brace"), (9, "1939"), (12, "4")),
                ("txtLetterNumber", "2"), ("txtPages", "45"));

            Assert.Equal(("(Sandburg 2: 45)", ""), Stored());
            Assert.Contains("set bookmarkValue to \"(Sandburg 2: 45)\"", sent);
        }

        [Fact]
        public void MlaGreekWorkIsCitedByItsStandardNumbers()
        {
            string sent = Cite<Citation_MLA_Greek_ViewController>(NewPaper(Enums.PaperType.MLA8_Paper), Library(687, (1, "|Plato"), (4, "The Republic"), (7, "Desmond|Lee"), (9, "Penguin Books"), (11, "2003")),
                ("txtPageNumber", "360"), ("txtColumn", "b"), ("txtLines", "3"));

            // Unlike the play's form, a comma follows the author, and the page, column and line
            // are joined with dots: (Plato, 360.b.3).
            Assert.Equal(("(Plato, 360.b.3)", ""), Stored());
            Assert.Contains("set bookmarkValue to \"(Plato, 360.b.3)\"", sent);
        }
    }
}
