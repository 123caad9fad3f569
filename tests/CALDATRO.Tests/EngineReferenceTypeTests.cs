/*
 * Queries ReferenceTypeEngine for its type lists, type tree, word search and lookups by id, and
 * checks results by type id in order. Most tests use the rules picked by an empty constructor
 * argument. The last passes rule text of its own and checks that it takes their place.
 */
using System.Linq;
using CALDATRO.Engine;
using CALDATRO.Model;
using Xunit;

namespace CALDATRO.Tests
{
    public class EngineReferenceTypeTests
    {
        private readonly ReferenceTypeEngine _engine = new ReferenceTypeEngine("");

        /// <summary>
        /// Asked with WRCUST, the engine gives nine APA6 types; asked with LCCN2006, ten MLA8
        /// types. All are terminal, in a fixed order, with Book first.
        /// </summary>
        [Fact]
        public void MostCommon_ListsTheNamedTypesOfEachPaperFormat()
        {
            var apa = _engine.GetMostCommonReferenceTypesForFormat(Enums.PaperFormatVersion.WRCUST);
            var mla = _engine.GetMostCommonReferenceTypesForFormat(Enums.PaperFormatVersion.LCCN2006);

            Assert.Equal(new[] { 597, 60, 262, 610, 370, 634, 221, 774, 189 }, apa.Select(t => t.ReferenceTypeId));
            Assert.Equal(new[] { 356, 423, 417, 630, 633, 362, 686, 687, 422, 517 }, mla.Select(t => t.ReferenceTypeId));
            Assert.All(apa, t => Assert.True(t.IsTerminal && t.FormatVersionId == (int)Enums.PaperFormatVersion.APA6));
            Assert.All(mla, t => Assert.True(t.IsTerminal && t.FormatVersionId == (int)Enums.PaperFormatVersion.MLA8));
            Assert.Equal("Book", apa[0].DisplayName);
        }

        /// <summary>
        /// MLA8 has three roots, and APA6 has a fourth, Other Works. Roots are not terminal, and
        /// the MLA8 children hold ten terminal types, as many as the MLA most-common list.
        /// </summary>
        [Fact]
        public void All_GivesRootTypesWithTheirChildren()
        {
            var all = _engine.GetAllReferenceTypesForFormat(Enums.PaperFormatVersion.MLA8);

            Assert.Equal(new[] { "Books", "Periodicals", "Web and Media" }, all.Select(t => t.DisplayName));
            Assert.All(all, root => Assert.False(root.IsTerminal));
            Assert.Equal(new[] { 356, 422, 630, 686, 633, 362, 687 }, all[0].Children.Select(t => t.ReferenceTypeId));
            Assert.Equal(10, all.SelectMany(root => root.Children).Count(t => t.IsTerminal));
            Assert.Equal(new[] { "Books", "Periodicals", "Web and Media", "Other Works" }, _engine.GetAllReferenceTypesForFormat(Enums.PaperFormatVersion.APA6).Select(t => t.DisplayName));
        }

        /// <summary>
        /// Spaces around and between the words are allowed, and a type matches if any one word
        /// matches, regardless of case: "Journal" finds 60 and "bible" finds 221. Types of another
        /// format are left out, so the MLA book 356 is absent from an APA search. No match, or a
        /// null query, gives an empty list.
        /// </summary>
        [Fact]
        public void Search_FindsTypesOfTheFormatByAnyPlainWord()
        {
            var found = _engine.SearchReferenceTypes(Enums.PaperFormatVersion.APA6, " Journal bible ");

            Assert.Equal(new[] { 60, 221 }, found.Select(t => t.ReferenceTypeId));
            Assert.Contains(597, _engine.SearchReferenceTypes(Enums.PaperFormatVersion.APA6, "book").Select(t => t.ReferenceTypeId));
            Assert.DoesNotContain(356, _engine.SearchReferenceTypes(Enums.PaperFormatVersion.APA6, "book").Select(t => t.ReferenceTypeId));
            Assert.Empty(_engine.SearchReferenceTypes(Enums.PaperFormatVersion.APA6, "zzz"));
            Assert.Empty(_engine.SearchReferenceTypes(Enums.PaperFormatVersion.APA6, null));
        }

        /// <summary>
        /// An unknown id gives null, an empty name, format 0, CitationType.Unknown and no rules,
        /// rather than an exception.
        /// </summary>
        [Fact]
        public void UnknownType_HasNoNameFormatOrCitationType()
        {
            Assert.Null(_engine.GetReferenceType(9999));
            Assert.Equal("", _engine.GetNameForReferenceType(9999));
            Assert.Equal(0, _engine.GetFormatVersionIdForReferenceType(9999));
            Assert.Equal(Enums.CitationType.Unknown, _engine.GetCitationTypeForReferenceType(9999));
            Assert.Empty(_engine.GetRulesForReferenceType(9999));
        }

        /// <summary>
        /// One comma-separated rule row, ended by a newline, replaces the rule set, so 597 has only
        /// this single Names rule prompting "Author(s)". Its name stays "Book", so type names are
        /// not read from the rule text.
        /// </summary>
        [Fact]
        public void RuleText_GivenToTheEngine_ReplacesTheBuiltInRules()
        {
            var external = new ReferenceTypeEngine("59701,597,1,1,1,0,0,0,0,0,0,1,1,1,1,1,0,0,0,0,3,0,0,0,0,0,0,0\n");

            ReferenceRule rule = Assert.Single(external.GetRulesForReferenceType(597));
            Assert.Equal((int)Enums.ReferenceItemType.Names, rule.ItemType);
            Assert.Equal("Author(s)", rule.PromptText);
            Assert.Equal("Book", external.GetNameForReferenceType(597));
        }
    }
}
