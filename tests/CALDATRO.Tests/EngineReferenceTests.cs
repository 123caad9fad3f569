using System;
using System.Collections.Generic;
using CALDATRO.Engine;
using CALDATRO.Model;
using Xunit;

namespace CALDATRO.Tests
{
    public class EngineReferenceTests
    {
        [Fact]
        public void Book_WithTwoAuthors_InApaAndMla()
        {
            Reference apa = EngineTestData.ApaBook(EngineTestData.TwoAuthors);
            Reference mla = EngineTestData.MlaBook(EngineTestData.TwoAuthors);

            Assert.Equal("Smith, J. A., & Doe, J. (2010). <i>The art of testing</i>. New York, NY: Penguin.", apa.Value);
            Assert.Equal("Smith, John A., and Jane Doe. <i>The Art of Testing</i>. Penguin, 2010.", mla.Value);
            Assert.Equal((int)Enums.PaperFormatType.APA, apa.FormatID);
            Assert.Equal((int)Enums.PaperFormatType.MLA, mla.FormatID);
            Assert.Equal("Smith, J. A., & Doe, J. (2010). The art of testing. New York, NY: Penguin.", apa.DefaultName);
        }

        [Fact]
        public void JournalArticle_WithTwoAuthors_InApaAndMla()
        {
            var apaItems = new Dictionary<int, string> { { 3, "2010" }, { 8, "Testing the tests" }, { 9, "Journal of Testing" }, { 10, "12" }, { 11, "3" }, { 12, "45-67" }, { 13, "10.1000/jt.12.3" } };
            var mlaItems = new Dictionary<int, string> { { 500, "Testing the Tests" }, { 9, "Journal of Testing" }, { 10, "12" }, { 11, "3" }, { 3, "2010" }, { 12, "45-67" } };

            Assert.Equal("Smith, J. A., & Doe, J. (2010). Testing the tests. <i>Journal of Testing, 12</i>(3), 45-67. doi:10.1000/jt.12.3",
                EngineTestData.Fill(60, EngineTestData.TwoAuthors, apaItems, true, true).Reference.Value);
            Assert.Equal("Smith, John A., and Jane Doe. \u201CTesting the Tests.\u201D <i>Journal of Testing</i>, vol. 12, no. 3, 2010, pp. 45-67.",
                EngineTestData.Fill(423, EngineTestData.TwoAuthors, mlaItems, true).Reference.Value);
        }

        [Fact]
        public void StoredText_ReadsBackToTheSameReference()
        {
            Reference stored = EngineTestData.Fill(634, EngineTestData.TwoAuthors,
                new Dictionary<int, string> { { 3, "1993" }, { 15, "September 30" }, { 8, "Obesity affects status" }, { 9, "The Washington Post" }, { 12, "A1, A4" } }, true).Reference;

            Reference read = new ReferenceEngine("").GetReference(stored.LegacyReferenceData);

            Assert.Equal("Smith, J. A., & Doe, J. (1993, September 30). Obesity affects status. <i>The Washington Post</i>, pp. A1, A4.", read.Value);
            Assert.Equal(stored.Value, read.Value);
            Assert.Equal(634, read.ReferenceTypeID);
            Assert.Equal(stored.LegacyReferenceData, read.LegacyReferenceData);
            Assert.Equal(2, read.RuleDataName.Count);
        }

        [Fact]
        public void StoredText_MissingOrDamaged_IsRefused()
        {
            ReferenceEngine engine = new ReferenceEngine("");
            string stored = EngineTestData.ApaBook(EngineTestData.TwoAuthors).LegacyReferenceData;

            Assert.Equal("", engine.GetReference((string)null).Value);
            Assert.Equal("Incomplete Reference Data", Assert.Throws<Exception>(() => engine.GetReference(stored.Replace("CALDATRO_REC_SEP1CALDATRO_DOC_SEP3", "CALDATRO_REC_SEP1_DOC_SEP3"))).Message);
            Assert.Equal("Invalid Reference Type", Assert.Throws<Exception>(() => engine.GetReference(stored.Replace("*1,597", "*1,9999"))).Message);
        }

        [Fact]
        public void EmptyName_IsLeftOutOfTheReference()
        {
            string[][] names = { EngineTestData.TwoAuthors[0], new[] { "", "", "" } };

            Assert.Equal("Smith, J. A. (2010). <i>The art of testing</i>. New York, NY: Penguin.", EngineTestData.ApaBook(names).Value);
        }
    }
}
