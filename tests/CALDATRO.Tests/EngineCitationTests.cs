using System.Collections.Generic;
using CALDATRO.Engine;
using CALDATRO.Model;
using Xunit;

namespace CALDATRO.Tests
{
    public class EngineCitationTests
    {
        private static Citation Cite(Reference reference, Enums.CitationType family)
        {
            reference.CitationType = family;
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
            return new CitationEngine("").GetCitation(citation);
        }

        [Theory]
        [InlineData(false, Enums.CitationType.Standard, "(Smith & Doe, 2010, p. 5)")]
        [InlineData(false, Enums.CitationType.APAChapterVerse, "Gen. 1:3 Smith & Doe")]
        [InlineData(false, Enums.CitationType.APANoPageOrVerse, "(Smith & Doe, 2010)")]
        [InlineData(false, Enums.CitationType.APAClassical, "line 5 Smith & Doe, 2010")]
        [InlineData(false, Enums.CitationType.APALetterCollection, "(Smith & Doe, 2010, to J. Adams, May 3)")]
        [InlineData(true, Enums.CitationType.Standard, "(Smith and Doe 5)")]
        [InlineData(true, Enums.CitationType.MLAVersePlaysPoems, "(Smith and Doe 1.2.3)")]
        [InlineData(true, Enums.CitationType.MLAClassical, "(Smith and Doe 5; book 2)")]
        [InlineData(true, Enums.CitationType.MLASacredText, "(Smith and Doe, Gen. 1.3)")]
        [InlineData(true, Enums.CitationType.MLAMultiVolume, "(Smith and Doe 2: 45)")]
        [InlineData(true, Enums.CitationType.MLAInterview, "(Smith and Doe)")]
        [InlineData(true, Enums.CitationType.MLAGreekRoman, "(Smith and Doe, 5.b.3)")]
        [InlineData(true, Enums.CitationType.MLATimeBasedMedia, "(Smith and Doe 00:01:02-09)")]
        public void Citation_OfEachFamily(bool mla, Enums.CitationType family, string expected)
        {
            Reference reference = mla ? EngineTestData.MlaBook(EngineTestData.TwoAuthors) : EngineTestData.ApaBook(EngineTestData.TwoAuthors);

            Assert.Equal(expected, Cite(reference, family).Value);
        }

        [Fact]
        public void MlaCitation_GivesTitleForSeveralWorksAndInitialsForSharedNames()
        {
            Citation citation = Cite(EngineTestData.MlaBook(EngineTestData.TwoAuthors), Enums.CitationType.Standard);

            Assert.Equal("(Smith and Doe, <i>The Art of Testing</i> 5)", citation.MultiWorkValue);
            Assert.Equal("(J. Smith and J. Doe 5)", citation.MultiAuthorValue);
        }

        [Fact]
        public void ApaCitation_OfThreeAuthors_ShortensLaterCitations()
        {
            string[][] three = { EngineTestData.TwoAuthors[0], EngineTestData.TwoAuthors[1], new[] { "Ann", "", "Roe" } };

            Citation citation = Cite(EngineTestData.ApaBook(three), Enums.CitationType.Standard);

            Assert.Equal("(Smith, Doe, & Roe, 2010, p. 5)", citation.Value);
            Assert.Equal("(Smith et al., 2010, p. 5)", citation.SubsequentValue);
        }

        [Fact]
        public void ApaCitation_OfUndatedWebPage_UsesNd()
        {
            Reference page = EngineTestData.Fill(262, EngineTestData.TwoAuthors,
                new Dictionary<int, string> { { 4, "Stress in America" }, { 14, "http://www.apa.org/stress" } }, false).Reference;

            Assert.Equal("(Smith & Doe, n.d., p. 5)", Cite(page, Enums.CitationType.Standard).Value);
        }
    }
}
