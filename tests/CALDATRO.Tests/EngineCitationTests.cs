/*
 * Runs CitationEngine directly on references that EngineTestData builds through the wizard, with
 * no view or database involved. Cite fills one citation with a value for every kind of location at
 * once, so each reference type shows which fields its kind reads, and a test changes only the
 * fields it studies. The expected strings pin Value, the first-citation text, and SubsequentValue,
 * which most rows expect to be empty.
 */
using System;
using System.Collections.Generic;
using CALDATRO.Engine;
using CALDATRO.Model;
using Xunit;

namespace CALDATRO.Tests
{
    public class EngineCitationTests
    {
        /// <summary>
        /// A given family overwrites the reference's own CitationType before the citation is built,
        /// so one book can stand in for another kind. The change callback runs after the defaults,
        /// so its values win. The engine is constructed with an empty string.
        /// </summary>
        private static Citation Cite(Reference reference, Enums.CitationType? family = null, Action<Citation> change = null)
        {
            reference.CitationType = family ?? reference.CitationType;
            Citation citation = new Citation
            {
                Reference = reference,
                QuotationLocationType = Enums.CitationQuotationLocationType.Page,
                QuotationLocationValue = "5",
                ChapterVerseAbbreviation = "Gen.", ChapterVerseChapter = "1", ChapterVerseVerse = "3",
                ClassicalWorkLocation = "line 5", ClassicalPage = "5", ClassicalBook = "2",
                LetterSpecific = true, LetterFromTo = "to J. Adams", LetterDate = "May 3",
                VersePlayPoemAct = "1", VersePlayPoemScene = "2", VersePlayPoemLine = "3",
                MultiVolumeLetterNumber = "2", MultiVolumePages = "45",
                GreekRomanPageNumber = "5", GreekRomanColumn = "b", GreekRomanLine = "3",
                TimeBasedMediaMinutesStart = "1", TimeBasedMediaSecondsStart = "2", TimeBasedMediaMinutesEnd = "1", TimeBasedMediaSecondsEnd = "9"
            };
            change?.Invoke(citation);
            return new CitationEngine("").GetCitation(citation);
        }

        /// <summary>
        /// Each row names a Sample type, and the fields of other kinds are ignored; for example,
        /// the Bible (221) reads the abbreviation, chapter and verse and gives "(Gen. 1:3)" later.
        /// The film's end shares its hours and minutes with the start and is shown as "09" alone.
        /// </summary>
        [Theory]
        [InlineData(597, "(Smith & Doe, 2010, p. 5)", "")]
        [InlineData(221, "Gen. 1:3 (<i>English Standard Version</i>)", "(Gen. 1:3)")]
        [InlineData(774, "line 5 (Aristotle, trans. 1931)", "")]
        [InlineData(634, "(Adams, 1876, to J. Adams, May 3)", "")]
        [InlineData(356, "(Smith and Doe 5)", "")]
        [InlineData(686, "(Shakespeare 1.2.3)", "")]
        [InlineData(633, "(Dostoevsky 5; book 2)", "")]
        [InlineData(362, "(Sandburg 2: 45)", "")]
        [InlineData(687, "(Plato, 5.b.3)", "")]
        [InlineData(517, "(<i>Casablanca</i> 00:01:02-09)", "")]
        public void Citation_OfEachKindOfSource(int referenceTypeId, string expected, string subsequent)
        {
            Citation citation = Cite(EngineTestData.Sample(referenceTypeId));

            Assert.Equal((expected, subsequent), (citation.Value, citation.SubsequentValue));
        }

        /// <summary>
        /// The family, not the reference type, decides the form. An APA book cited as
        /// APANoPageOrVerse drops the page. Cited as MLASacredText it gives "Gen. 1.3", with a dot
        /// where the APA Bible used a colon. Cited as MLAInterview, only the authors remain.
        /// </summary>
        [Theory]
        [InlineData(false, Enums.CitationType.APANoPageOrVerse, "(Smith & Doe, 2010)")]
        [InlineData(true, Enums.CitationType.MLASacredText, "(Smith and Doe, Gen. 1.3)")]
        [InlineData(true, Enums.CitationType.MLAInterview, "(Smith and Doe)")]
        public void Citation_OfAFamilyNoReferenceTypeGives(bool mla, Enums.CitationType family, string expected)
        {
            Reference reference = mla ? EngineTestData.MlaBook(EngineTestData.TwoAuthors) : EngineTestData.ApaBook(EngineTestData.TwoAuthors);

            Assert.Equal(expected, Cite(reference, family).Value);
        }

        [Fact]
        public void Citation_OfALetterNotNamed_AndOfLinesOnly_LeavesThemOut()
        {
            Citation letter = Cite(EngineTestData.Sample(634), change: c => c.LetterSpecific = false);
            Citation lines = Cite(EngineTestData.Sample(686), change: c => { c.VersePlayPoemAct = c.VersePlayPoemScene = ""; c.VersePlayPoemLine = "56-58"; });
            Citation pageOnly = Cite(EngineTestData.Sample(633), change: c => c.ClassicalBook = "");

            Assert.Equal("(Adams, 1876)", letter.Value);
            Assert.Equal(("(Shakespeare lines 56-58)", "(Shakespeare 56-58)"), (lines.Value, lines.SubsequentValue));
            Assert.Equal("(Dostoevsky 5)", pageOnly.Value);
        }

        /// <summary>
        /// Besides Value, an MLA citation carries MultiWorkValue, which adds the italic title, and
        /// MultiAuthorValue, which puts first initials before each name.
        /// </summary>
        [Fact]
        public void MlaCitation_GivesTitleForSeveralWorksAndInitialsForSharedNames()
        {
            Citation citation = Cite(EngineTestData.MlaBook(EngineTestData.TwoAuthors));

            Assert.Equal("(Smith and Doe, <i>The Art of Testing</i> 5)", citation.MultiWorkValue);
            Assert.Equal("(J. Smith and J. Doe 5)", citation.MultiAuthorValue);
        }

        [Fact]
        public void ApaCitation_OfThreeAuthors_ShortensLaterCitations()
        {
            string[][] three = { EngineTestData.TwoAuthors[0], EngineTestData.TwoAuthors[1], new[] { "Ann", "", "Roe" } };

            Citation citation = Cite(EngineTestData.ApaBook(three));

            Assert.Equal("(Smith, Doe, & Roe, 2010, p. 5)", citation.Value);
            Assert.Equal("(Smith et al., 2010, p. 5)", citation.SubsequentValue);
        }

        /// <summary>
        /// Type 262, filled with only a title and an address and no year, cites "n.d." in the
        /// year's place.
        /// </summary>
        [Fact]
        public void ApaCitation_OfUndatedWebPage_UsesNd()
        {
            Reference page = EngineTestData.Fill(262, EngineTestData.TwoAuthors,
                new Dictionary<int, string> { { 4, "Stress in America" }, { 14, "http://www.apa.org/stress" } }, false).Reference;

            Assert.Equal("(Smith & Doe, n.d., p. 5)", Cite(page).Value);
        }
    }
}
