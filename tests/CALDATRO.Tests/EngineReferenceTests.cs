/*
 * Checks ReferenceEngine's formatted references and the stored text they carry. References are
 * built by EngineTestData through the wizard and compared as whole strings, with italics marked by
 * <i> tags. The round-trip tests feed LegacyReferenceData back into GetReference and expect the
 * same Value. Missing or damaged stored text is checked for its exact result or error message.
 */
using System;
using System.Collections.Generic;
using CALDATRO.Engine;
using CALDATRO.Model;
using Xunit;

namespace CALDATRO.Tests
{
    public class EngineReferenceTests
    {
        /// <summary>
        /// The same names become initials joined by "&amp;" in APA and full names joined by "and"
        /// in MLA, where the year moves to the end. DefaultName is the APA value without its
        /// &lt;i&gt; tags.
        /// </summary>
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

        /// <summary>
        /// The two styles key their items differently: APA type 60 takes the article title as item
        /// 8 and a DOI as 13, while MLA type 423 takes it as 500. APA italicises the journal with
        /// its volume; MLA puts the article title in curly quotes and uses vol., no. and pp.
        /// </summary>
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

        /// <summary>
        /// GetReference rebuilds a reference of the same type whose stored text matches the
        /// original exactly. RuleDataName comes back with two entries, as many as the authors
        /// given.
        /// </summary>
        [Fact]
        public void StoredText_ReadsBackToTheSameReference()
        {
            Reference stored = EngineTestData.Fill(60, EngineTestData.TwoAuthors,
                new Dictionary<int, string> { { 3, "1993" }, { 8, "Obesity affects status" }, { 9, "Journal of Health" }, { 10, "7" }, { 11, "2" }, { 12, "10-19" } }, true, false).Reference;

            Reference read = new ReferenceEngine("").GetReference(stored.LegacyReferenceData);

            Assert.Equal("Smith, J. A., & Doe, J. (1993). Obesity affects status. <i>Journal of Health, 7</i>(2), 10-19.", read.Value);
            Assert.Equal(stored.Value, read.Value);
            Assert.Equal(60, read.ReferenceTypeID);
            Assert.Equal(stored.LegacyReferenceData, read.LegacyReferenceData);
            Assert.Equal(2, read.RuleDataName.Count);
        }

        /// <summary>
        /// For each citation kind, the sample's value must come out the same after a trip through
        /// its own stored text.
        /// </summary>
        [Theory]
        [InlineData(221, "<i>The Holy Bible: English Standard Version</i>. (2001). Wheaton, IL: Crossway Bibles.")]
        [InlineData(774, "Aristotle. (1931). <i>Metaphysics</i> (W. D. Ross, Trans.). Oxford, England: Clarendon Press.")]
        [InlineData(634, "Adams, A. (1876). <i>Familiar letters of John Adams and his wife Abigail Adams</i> (C. F. Adams, Ed.). New York, NY: Hurd and Houghton.")]
        [InlineData(370, "Blackwell, E., & Conrod, P. J. (2003). <i>A five-dimensional measure of drinking motives</i>. Unpublished manuscript, Department of Psychology, University of British Columbia, Vancouver, Canada.")]
        [InlineData(686, "Shakespeare, William. <i>Hamlet</i>. Edited by Barbara A. Mowat and Paul Werstine, Simon and Schuster, 1992.")]
        [InlineData(633, "Dostoevsky, Fyodor. <i>Crime and Punishment</i>. Translated by Jessie Coulson, Oxford UP, 2008.")]
        [InlineData(362, "Sandburg, Carl. <i>Abraham Lincoln: The War Years</i>. Harcourt, Brace, 1939. 4 vols.")]
        [InlineData(687, "Plato. <i>The Republic</i>. Translated by Desmond Lee, Penguin Books, 2003.")]
        public void SourceOfEachCitationKind_InItsStyle(int referenceTypeId, string expected)
        {
            Reference reference = EngineTestData.Sample(referenceTypeId);

            Assert.Equal(expected, reference.Value);
            Assert.Equal(expected, new ReferenceEngine("").GetReference(reference.LegacyReferenceData).Value);
        }

        /// <summary>
        /// Answering no to item 6 drops the editor or translator, as 634 and 686 show when compared
        /// with their Sample forms. Answering yes for 370 says submitted for publication, where
        /// Sample's no gives an unpublished manuscript with the department.
        /// </summary>
        [Fact]
        public void AnswerNo_LeavesOutTheEditorOrTranslator_AndASubmittedManuscriptSaysSo()
        {
            Assert.Equal("Adams, A. (1876). <i>Familiar letters</i>. Boston, MA: Houghton.",
                EngineTestData.Answer(634, (1, "Abigail||Adams"), (3, "1876"), (5, "Familiar letters"), (6, "no"), (13, "Boston, MA"), (15, "Houghton")).Value);
            Assert.Equal("Milton, John. <i>Paradise Lost</i>. Penguin Books, 2003.",
                EngineTestData.Answer(686, (1, "John||Milton"), (4, "Paradise Lost"), (6, "no"), (11, "Penguin Books"), (13, "2003")).Value);
            Assert.Equal("Ting, J. Y. (2008). <i>Mental health help-seeking</i>. Manuscript submitted for publication.",
                EngineTestData.Answer(370, (1, "Jennifer|Y.|Ting"), (3, "2008"), (5, "Mental health help-seeking"), (8, "yes")).Value);
        }

        /// <summary>
        /// A null string gives a reference with an empty value rather than an exception. Breaking
        /// one separator marker raises "Incomplete Reference Data", and turning "*1,597" into
        /// "*1,9999" raises "Invalid Reference Type". Both must be exactly Exception for
        /// Assert.Throws to pass.
        /// </summary>
        [Fact]
        public void StoredText_MissingOrDamaged_IsRefused()
        {
            ReferenceEngine engine = new ReferenceEngine("");
            string stored = EngineTestData.ApaBook(EngineTestData.TwoAuthors).LegacyReferenceData;

            Assert.Equal("", engine.GetReference((string)null).Value);
            Assert.Equal("Incomplete Reference Data", Assert.Throws<Exception>(() => engine.GetReference(stored.Replace("CALDATRO_REC_SEP1CALDATRO_DOC_SEP3", "CALDATRO_REC_SEP1_DOC_SEP3"))).Message);
            Assert.Equal("Invalid Reference Type", Assert.Throws<Exception>(() => engine.GetReference(stored.Replace("*1,597", "*1,9999"))).Message);
        }

        /// <summary>
        /// A second author whose three parts are all empty is skipped, and with only one author
        /// left the "&amp;" goes too.
        /// </summary>
        [Fact]
        public void EmptyName_IsLeftOutOfTheReference()
        {
            string[][] names = { EngineTestData.TwoAuthors[0], new[] { "", "", "" } };

            Assert.Equal("Smith, J. A. (2010). <i>The art of testing</i>. New York, NY: Penguin.", EngineTestData.ApaBook(names).Value);
        }
    }
}
