/*
 * Holds fixed reference catalogs as code: reference types, literal text fragments and entry items.
 * Each method builds a fresh list on every call, so a caller may change its copy without affecting
 * later calls. Every row carries a FormatVersionId, and only the values 2 and 6 occur. Literal and
 * item ids repeat across the two versions, so those rows are identified by id together with
 * FormatVersionId, while type ids are unique on their own. Types form a tree through Mother;
 * literals and items are flat lists.
 */
using System.Collections.Generic;
using CALDATRO.Model;

namespace CALDATRO.Engine
{
    public partial class ExternalReferenceData : IReferenceData
    {
        /// <summary>
        /// Returns 26 rows, 13 per format version, forming a two-level tree: category rows have
        /// Mother 0 and IsTerminal false, and each terminal row's Mother is the ReferenceTypeId of
        /// a category in the same version.
        /// </summary>
        public List<ReferenceType> ReferenceTypes()
        {
            // ReferenceTypeId is unique across the whole list, both versions included, so unlike
            // literals and items a type can be found by its id alone.
            List<ReferenceType> referencetypes = new List<ReferenceType>();
            // Category rows set DisplayHelp and LookupWords to empty strings and all use
            // CitationType Standard; only terminal rows carry help text, lookup words and, on
            // some, a special citation type.
            referencetypes.Add(new ReferenceType {  ReferenceTypeId=1, FormatVersionId=2, Mother=0, SortOrder=1, IsTerminal=false, DisplayName="Books", DisplayHelp="", LookupWords="", CitationType=Enums.CitationType.Standard});
            referencetypes.Add(new ReferenceType {  ReferenceTypeId=2, FormatVersionId=2, Mother=0, SortOrder=2, IsTerminal=false, DisplayName="Periodicals", DisplayHelp="", LookupWords="", CitationType=Enums.CitationType.Standard});
            referencetypes.Add(new ReferenceType {  ReferenceTypeId=3, FormatVersionId=2, Mother=0, SortOrder=3, IsTerminal=false, DisplayName="Web and Media", DisplayHelp="", LookupWords="", CitationType=Enums.CitationType.Standard});
            // The version 2 categories have ids 1, 2, 3 and 7 with SortOrder 1 to 4; the two
            // orders agree here, but SortOrder is the field that states display order.
            referencetypes.Add(new ReferenceType {  ReferenceTypeId=7, FormatVersionId=2, Mother=0, SortOrder=4, IsTerminal=false, DisplayName="Other Works", DisplayHelp="", LookupWords="", CitationType=Enums.CitationType.Standard});
            // SortOrder restarts at 1 under each Mother: the six children of category 1 run from 1
            // to 6, while the single children of categories 2, 3 and 7 each have 1.
            referencetypes.Add(new ReferenceType {  ReferenceTypeId=597, FormatVersionId=2, Mother=1, SortOrder=1, IsTerminal=true, DisplayName="Book", DisplayHelp="A printed book written by one or more authors.", LookupWords="/book/books/print/novel/textbook/", CitationType=Enums.CitationType.Standard});
            // LookupWords is slash-separated with a slash at both ends, so every word, first and
            // last included, sits between two slashes; one word can appear under several types, as
            // book does for 597, 189 and 610.
            referencetypes.Add(new ReferenceType {  ReferenceTypeId=189, FormatVersionId=2, Mother=1, SortOrder=2, IsTerminal=true, DisplayName="Edited Book", DisplayHelp="A whole book put together by one or more editors.", LookupWords="/book/books/edited/editor/editors/anthology/", CitationType=Enums.CitationType.Standard});
            referencetypes.Add(new ReferenceType {  ReferenceTypeId=610, FormatVersionId=2, Mother=1, SortOrder=3, IsTerminal=true, DisplayName="Chapter in an Edited Book", DisplayHelp="A chapter written by one author in a book put together by an editor.", LookupWords="/chapter/book/books/edited/essay/anthology/", CitationType=Enums.CitationType.Standard});
            // Non-Standard citation types appear only on terminal rows; in version 2 every one of
            // them is an APA-prefixed value, on 221, 774, 634 and 370.
            referencetypes.Add(new ReferenceType {  ReferenceTypeId=221, FormatVersionId=2, Mother=1, SortOrder=4, IsTerminal=true, DisplayName="Bible or Religious Work", DisplayHelp="A version of the Bible, the Qur'an, or another religious work, cited by book, chapter, and verse.", LookupWords="/bible/religious/religion/scripture/quran/koran/torah/sacred/holy/", CitationType=Enums.CitationType.APAChapterVerse});
            referencetypes.Add(new ReferenceType {  ReferenceTypeId=774, FormatVersionId=2, Mother=1, SortOrder=5, IsTerminal=true, DisplayName="Classical Work", DisplayHelp="An ancient Greek or Roman work, such as one by Aristotle or Plato, read in translation.", LookupWords="/classical/classic/ancient/greek/roman/translation/translated/philosophy/", CitationType=Enums.CitationType.APAClassical});
            referencetypes.Add(new ReferenceType {  ReferenceTypeId=634, FormatVersionId=2, Mother=1, SortOrder=6, IsTerminal=true, DisplayName="Letter in a Published Collection", DisplayHelp="A letter printed in a published collection of letters.", LookupWords="/letter/letters/correspondence/collection/", CitationType=Enums.CitationType.APALetterCollection});
            // This Journal Article lists doi among its lookup words; the version 6 Journal
            // Article, 423, does not.
            referencetypes.Add(new ReferenceType {  ReferenceTypeId=60, FormatVersionId=2, Mother=2, SortOrder=1, IsTerminal=true, DisplayName="Journal Article", DisplayHelp="An article in a scholarly journal, in print or from a database.", LookupWords="/journal/article/periodical/scholarly/doi/", CitationType=Enums.CitationType.Standard});
            referencetypes.Add(new ReferenceType {  ReferenceTypeId=262, FormatVersionId=2, Mother=3, SortOrder=1, IsTerminal=true, DisplayName="Web Page", DisplayHelp="A page or document on a web site.", LookupWords="/web/webpage/page/website/internet/online/", CitationType=Enums.CitationType.Standard});
            // Mother 7 points at Other Works, a category only version 2 has; version 6 has three
            // categories, 4, 5 and 6.
            referencetypes.Add(new ReferenceType {  ReferenceTypeId=370, FormatVersionId=2, Mother=7, SortOrder=1, IsTerminal=true, DisplayName="Unpublished Manuscript", DisplayHelp="A manuscript that has not been published, or has been submitted for publication.", LookupWords="/manuscript/unpublished/paper/draft/submitted/", CitationType=Enums.CitationType.APA_Manuscript});
            // Version 6 categories start here; their ids 4, 5 and 6 fall between version 2 ids, so
            // a row's version cannot be told from its id range.
            referencetypes.Add(new ReferenceType {  ReferenceTypeId=4, FormatVersionId=6, Mother=0, SortOrder=1, IsTerminal=false, DisplayName="Books", DisplayHelp="", LookupWords="", CitationType=Enums.CitationType.Standard});
            referencetypes.Add(new ReferenceType {  ReferenceTypeId=5, FormatVersionId=6, Mother=0, SortOrder=2, IsTerminal=false, DisplayName="Periodicals", DisplayHelp="", LookupWords="", CitationType=Enums.CitationType.Standard});
            referencetypes.Add(new ReferenceType {  ReferenceTypeId=6, FormatVersionId=6, Mother=0, SortOrder=3, IsTerminal=false, DisplayName="Web and Media", DisplayHelp="", LookupWords="", CitationType=Enums.CitationType.Standard});
            // The same DisplayName recurs across versions under different ids, for example Book is
            // 597 in version 2 and 356 here, so names are not keys.
            referencetypes.Add(new ReferenceType {  ReferenceTypeId=356, FormatVersionId=6, Mother=4, SortOrder=1, IsTerminal=true, DisplayName="Book", DisplayHelp="A printed book written by one or more authors.", LookupWords="/book/books/print/novel/textbook/", CitationType=Enums.CitationType.Standard});
            referencetypes.Add(new ReferenceType {  ReferenceTypeId=422, FormatVersionId=6, Mother=4, SortOrder=2, IsTerminal=true, DisplayName="Edited Book", DisplayHelp="A whole book put together by one or more editors.", LookupWords="/book/books/edited/editor/editors/anthology/", CitationType=Enums.CitationType.Standard});
            referencetypes.Add(new ReferenceType {  ReferenceTypeId=630, FormatVersionId=6, Mother=4, SortOrder=3, IsTerminal=true, DisplayName="Work in an Anthology", DisplayHelp="An essay, story, poem, or chapter in a collection put together by an editor.", LookupWords="/chapter/anthology/essay/story/poem/book/books/", CitationType=Enums.CitationType.Standard});
            // In version 6 every non-Standard citation type is MLA-prefixed, on 686, 633, 362, 687
            // and 517.
            referencetypes.Add(new ReferenceType {  ReferenceTypeId=686, FormatVersionId=6, Mother=4, SortOrder=4, IsTerminal=true, DisplayName="Play or Long Poem", DisplayHelp="A play, or a poem published as a book, cited by act, scene, and line or by line.", LookupWords="/play/drama/poem/poetry/verse/literature/", CitationType=Enums.CitationType.MLAVersePlaysPoems});
            referencetypes.Add(new ReferenceType {  ReferenceTypeId=633, FormatVersionId=6, Mother=4, SortOrder=5, IsTerminal=true, DisplayName="Classic Prose Work", DisplayHelp="A commonly studied novel or other prose work printed in many editions, cited by page and by part or chapter.", LookupWords="/classic/classical/novel/prose/literature/translation/translated/", CitationType=Enums.CitationType.MLAClassical});
            referencetypes.Add(new ReferenceType {  ReferenceTypeId=362, FormatVersionId=6, Mother=4, SortOrder=6, IsTerminal=true, DisplayName="Multivolume Work", DisplayHelp="A work published in two or more volumes, cited by volume and page.", LookupWords="/multivolume/volume/volumes/set/", CitationType=Enums.CitationType.MLAMultiVolume});
            referencetypes.Add(new ReferenceType {  ReferenceTypeId=687, FormatVersionId=6, Mother=4, SortOrder=7, IsTerminal=true, DisplayName="Greek or Roman Work", DisplayHelp="An ancient Greek or Roman work, such as one by Plato or Aristotle, cited by its standard page, section, and line numbers.", LookupWords="/greek/roman/ancient/classical/classic/translation/translated/", CitationType=Enums.CitationType.MLAGreekRoman});
            referencetypes.Add(new ReferenceType {  ReferenceTypeId=423, FormatVersionId=6, Mother=5, SortOrder=1, IsTerminal=true, DisplayName="Journal Article", DisplayHelp="An article in a scholarly journal.", LookupWords="/journal/article/periodical/scholarly/", CitationType=Enums.CitationType.Standard});
            referencetypes.Add(new ReferenceType {  ReferenceTypeId=417, FormatVersionId=6, Mother=6, SortOrder=1, IsTerminal=true, DisplayName="Web Page", DisplayHelp="A page or document on a web site.", LookupWords="/web/webpage/page/website/internet/online/", CitationType=Enums.CitationType.Standard});
            // Children of category 6 sorted by SortOrder give Web Page (1) then Film (3), so
            // sorting must compare the values rather than assume they run 1, 2, 3.
            referencetypes.Add(new ReferenceType {  ReferenceTypeId=517, FormatVersionId=6, Mother=6, SortOrder=3, IsTerminal=true, DisplayName="Film", DisplayHelp="A film, seen in a theater or on DVD.", LookupWords="/film/movie/dvd/video/", CitationType=Enums.CitationType.MLATimeBasedMedia});
            // The list is in declaration order: a version's categories first, then their children
            // grouped by Mother; tree or display order has to be built from Mother and SortOrder.
            return referencetypes;
        }

        /// <summary>
        /// Returns 48 text fragments, 29 for version 2 and 19 for version 6.
        /// </summary>
        public List<ReferenceLiteral> ReferenceLiterals()
        {
            // LiteralId alone is not unique: 4, 5, 15 and 20 appear in both versions, here with
            // identical text, so a lookup that ignores FormatVersionId gets two rows for them.
            List<ReferenceLiteral> referenceliterals = new List<ReferenceLiteral>();
            // Leading and trailing spaces are part of each Text value, for example literal 1
            // begins with a space and literal 2 ends with one, so trimming these strings changes
            // them.
            referenceliterals.Add(new ReferenceLiteral {  LiteralId=1, FormatVersionId=2, Text=" ("});
            // Single punctuation marks get their own rows too, such as 16 holding an opening
            // parenthesis and 17 a closing one.
            referenceliterals.Add(new ReferenceLiteral {  LiteralId=2, FormatVersionId=2, Text="). "});
            referenceliterals.Add(new ReferenceLiteral {  LiteralId=3, FormatVersionId=2, Text=" ed.)"});
            referenceliterals.Add(new ReferenceLiteral {  LiteralId=4, FormatVersionId=2, Text="."});
            referenceliterals.Add(new ReferenceLiteral {  LiteralId=5, FormatVersionId=2, Text=" "});
            referenceliterals.Add(new ReferenceLiteral {  LiteralId=6, FormatVersionId=2, Text=": "});
            referenceliterals.Add(new ReferenceLiteral {  LiteralId=7, FormatVersionId=2, Text=" (Eds.)."});
            referenceliterals.Add(new ReferenceLiteral {  LiteralId=8, FormatVersionId=2, Text=" (Ed.)."});
            referenceliterals.Add(new ReferenceLiteral {  LiteralId=9, FormatVersionId=2, Text=" In "});
            referenceliterals.Add(new ReferenceLiteral {  LiteralId=10, FormatVersionId=2, Text=" (Eds.), "});
            referenceliterals.Add(new ReferenceLiteral {  LiteralId=11, FormatVersionId=2, Text=" (Ed.), "});
            referenceliterals.Add(new ReferenceLiteral {  LiteralId=12, FormatVersionId=2, Text=" (pp. "});
            referenceliterals.Add(new ReferenceLiteral {  LiteralId=13, FormatVersionId=2, Text=")."});
            referenceliterals.Add(new ReferenceLiteral {  LiteralId=14, FormatVersionId=2, Text=" Retrieved from "});
            referenceliterals.Add(new ReferenceLiteral {  LiteralId=15, FormatVersionId=2, Text=", "});
            referenceliterals.Add(new ReferenceLiteral {  LiteralId=16, FormatVersionId=2, Text="("});
            referenceliterals.Add(new ReferenceLiteral {  LiteralId=17, FormatVersionId=2, Text=")"});
            referenceliterals.Add(new ReferenceLiteral {  LiteralId=18, FormatVersionId=2, Text=" doi:"});
            referenceliterals.Add(new ReferenceLiteral {  LiteralId=19, FormatVersionId=2, Text=""});
            // Literals 20 and 21 differ only in pp. versus p.; version 6 holds that pair without
            // the leading comma as 33 and 34.
            referenceliterals.Add(new ReferenceLiteral {  LiteralId=20, FormatVersionId=2, Text=", pp. "});
            referenceliterals.Add(new ReferenceLiteral {  LiteralId=21, FormatVersionId=2, Text=", p. "});
            referenceliterals.Add(new ReferenceLiteral {  LiteralId=22, FormatVersionId=2, Text="n.d."});
            referenceliterals.Add(new ReferenceLiteral {  LiteralId=23, FormatVersionId=2, Text=" [Video file]."});
            // Version 2 ids jump from 23 to 36 because ids 24 to 35 belong to version 6 rows only,
            // so the id ranges of the two versions interleave.
            referenceliterals.Add(new ReferenceLiteral {  LiteralId=36, FormatVersionId=2, Text="trans. "});
            referenceliterals.Add(new ReferenceLiteral {  LiteralId=37, FormatVersionId=2, Text=", Trans.). "});
            referenceliterals.Add(new ReferenceLiteral {  LiteralId=38, FormatVersionId=2, Text="Manuscript submitted for publication"});
            referenceliterals.Add(new ReferenceLiteral {  LiteralId=39, FormatVersionId=2, Text="Unpublished manuscript, "});
            referenceliterals.Add(new ReferenceLiteral {  LiteralId=40, FormatVersionId=2, Text=", Eds.)."});
            referenceliterals.Add(new ReferenceLiteral {  LiteralId=41, FormatVersionId=2, Text=", Ed.)."});
            // Version 6 rows start here, reusing ids 4, 5, 15 and 20 from version 2 before moving
            // on to ids of its own.
            referenceliterals.Add(new ReferenceLiteral {  LiteralId=4, FormatVersionId=6, Text="."});
            referenceliterals.Add(new ReferenceLiteral {  LiteralId=5, FormatVersionId=6, Text=" "});
            referenceliterals.Add(new ReferenceLiteral {  LiteralId=15, FormatVersionId=6, Text=", "});
            referenceliterals.Add(new ReferenceLiteral {  LiteralId=20, FormatVersionId=6, Text=", pp. "});
            referenceliterals.Add(new ReferenceLiteral {  LiteralId=24, FormatVersionId=6, Text=" ed.,"});
            referenceliterals.Add(new ReferenceLiteral {  LiteralId=25, FormatVersionId=6, Text=", editors."});
            referenceliterals.Add(new ReferenceLiteral {  LiteralId=26, FormatVersionId=6, Text=", editor."});
            // Literals 27 and 28 are Unicode escapes for the left and right curly double quotes,
            // and 27 also carries a leading space.
            referenceliterals.Add(new ReferenceLiteral {  LiteralId=27, FormatVersionId=6, Text=" \u201C"});
            referenceliterals.Add(new ReferenceLiteral {  LiteralId=28, FormatVersionId=6, Text="\u201D"});
            referenceliterals.Add(new ReferenceLiteral {  LiteralId=29, FormatVersionId=6, Text=", edited by "});
            referenceliterals.Add(new ReferenceLiteral {  LiteralId=30, FormatVersionId=6, Text=" E-book ed., "});
            referenceliterals.Add(new ReferenceLiteral {  LiteralId=31, FormatVersionId=6, Text=", vol. "});
            referenceliterals.Add(new ReferenceLiteral {  LiteralId=32, FormatVersionId=6, Text=", no. "});
            referenceliterals.Add(new ReferenceLiteral {  LiteralId=33, FormatVersionId=6, Text="pp. "});
            referenceliterals.Add(new ReferenceLiteral {  LiteralId=34, FormatVersionId=6, Text="p. "});
            referenceliterals.Add(new ReferenceLiteral {  LiteralId=35, FormatVersionId=6, Text=" Directed by "});
            referenceliterals.Add(new ReferenceLiteral {  LiteralId=42, FormatVersionId=6, Text=" Edited by "});
            referenceliterals.Add(new ReferenceLiteral {  LiteralId=43, FormatVersionId=6, Text=" Translated by "});
            referenceliterals.Add(new ReferenceLiteral {  LiteralId=44, FormatVersionId=6, Text=" vols."});
            // Version 2 rows come first, and within each version the ids ascend in this list.
            return referenceliterals;
        }

        /// <summary>
        /// Returns 38 entry-field rows, 22 for version 2 and 16 for version 6, each with a Prompt
        /// and a Help text.
        /// </summary>
        public List<ReferenceItem> ReferenceItems()
        {
            // ReferenceItemId is shared across versions: 1, 2, 3, 5, 7, 9, 10, 11, 12, 14, 15 and
            // 18 occur in both, and Prompt or Help may differ between the two, so items are looked
            // up by id and FormatVersionId together.
            List<ReferenceItem> referenceitems = new List<ReferenceItem>();
            // ReferenceButtonId is 1 only on the rows for people, Author(s), Editor(s),
            // Translator(s) and Director(s), and 0 on every other row.
            referenceitems.Add(new ReferenceItem {  ReferenceItemId=1, FormatVersionId=2, ReferenceButtonId=1, AdditionalInfoId=196, Prompt="Author(s)", Help="Enter each author in the order given on the work."});
            referenceitems.Add(new ReferenceItem {  ReferenceItemId=2, FormatVersionId=2, ReferenceButtonId=1, AdditionalInfoId=0, Prompt="Editor(s)", Help="Enter each editor in the order given on the title page."});
            // AdditionalInfoId is 0 on most rows and set on a few; item 1 has 196 here but 250 in
            // version 6, so this value also depends on the version.
            referenceitems.Add(new ReferenceItem {  ReferenceItemId=3, FormatVersionId=2, ReferenceButtonId=0, AdditionalInfoId=0, Prompt="Year of publication", Help="Enter the year the work was published.<br/><br/>Ex.: 2010"});
            // Help strings are HTML fragments: an instruction, then two line-break tags, then an
            // example after Ex.:; rows such as 1, 2 and 8 have the instruction only, so the
            // example part is optional.
            referenceitems.Add(new ReferenceItem {  ReferenceItemId=4, FormatVersionId=2, ReferenceButtonId=0, AdditionalInfoId=77, Prompt="Title of the work", Help="Capitalize only the first word of the title and of the subtitle, and proper nouns.<br/><br/>Ex.: The psychology of learning: A new approach"});
            referenceitems.Add(new ReferenceItem {  ReferenceItemId=5, FormatVersionId=2, ReferenceButtonId=0, AdditionalInfoId=1, Prompt="Edition", Help="Enter the edition only.<br/><br/>Ex.: 2nd or Rev."});
            referenceitems.Add(new ReferenceItem {  ReferenceItemId=6, FormatVersionId=2, ReferenceButtonId=0, AdditionalInfoId=2, Prompt="Publisher location", Help="Enter the city and the state abbreviation, or the city and the country.<br/><br/>Ex.: Boston, MA"});
            referenceitems.Add(new ReferenceItem {  ReferenceItemId=7, FormatVersionId=2, ReferenceButtonId=0, AdditionalInfoId=0, Prompt="Publisher", Help="Enter the name of the publisher without words such as Inc. or Co.<br/><br/>Ex.: Penguin"});
            referenceitems.Add(new ReferenceItem {  ReferenceItemId=8, FormatVersionId=2, ReferenceButtonId=0, AdditionalInfoId=0, Prompt="Title of the article or chapter", Help="Capitalize only the first word of the title and of the subtitle, and proper nouns."});
            // Item 9 is Title of the periodical here but Title of the container in version 6, so
            // one id carries a different prompt in each version.
            referenceitems.Add(new ReferenceItem {  ReferenceItemId=9, FormatVersionId=2, ReferenceButtonId=0, AdditionalInfoId=0, Prompt="Title of the periodical", Help="Enter the full title of the journal, magazine, or newspaper, capitalizing all major words.<br/><br/>Ex.: Journal of Applied Psychology"});
            referenceitems.Add(new ReferenceItem {  ReferenceItemId=10, FormatVersionId=2, ReferenceButtonId=0, AdditionalInfoId=0, Prompt="Volume number", Help="Enter the volume number.<br/><br/>Ex.: 12"});
            referenceitems.Add(new ReferenceItem {  ReferenceItemId=11, FormatVersionId=2, ReferenceButtonId=0, AdditionalInfoId=0, Prompt="Issue number", Help="Enter the issue number.<br/><br/>Ex.: 3"});
            referenceitems.Add(new ReferenceItem {  ReferenceItemId=12, FormatVersionId=2, ReferenceButtonId=0, AdditionalInfoId=0, Prompt="Page number(s)", Help="Enter the page or the page range, with a hyphen and no spaces.<br/><br/>Ex.: 45-67"});
            // Items 13, 19 to 23 and 25 exist only in version 2, and 16, 17, 24 and 500 only in
            // version 6.
            referenceitems.Add(new ReferenceItem {  ReferenceItemId=13, FormatVersionId=2, ReferenceButtonId=0, AdditionalInfoId=0, Prompt="DOI", Help="Enter the DOI exactly as it appears, without doi: in front of it.<br/><br/>Ex.: 10.1037/0278-6133.27.3.379"});
            // Item 14's help asks for the full address here but for the address without its scheme
            // in version 6, so the same id expects different input per version.
            referenceitems.Add(new ReferenceItem {  ReferenceItemId=14, FormatVersionId=2, ReferenceButtonId=0, AdditionalInfoId=0, Prompt="URL", Help="Enter the full address of the page.<br/><br/>Ex.: http://www.example.com/page"});
            referenceitems.Add(new ReferenceItem {  ReferenceItemId=15, FormatVersionId=2, ReferenceButtonId=0, AdditionalInfoId=0, Prompt="Month and day of publication", Help="Enter the month, and the day if there is one.<br/><br/>Ex.: May 3"});
            referenceitems.Add(new ReferenceItem {  ReferenceItemId=18, FormatVersionId=2, ReferenceButtonId=1, AdditionalInfoId=0, Prompt="Translator(s)", Help="Enter each translator in the order given on the title page."});
            referenceitems.Add(new ReferenceItem {  ReferenceItemId=19, FormatVersionId=2, ReferenceButtonId=0, AdditionalInfoId=0, Prompt="Title of the religious work", Help="Enter the title without the version, capitalizing all major words.<br/><br/>Ex.: The Holy Bible"});
            referenceitems.Add(new ReferenceItem {  ReferenceItemId=20, FormatVersionId=2, ReferenceButtonId=0, AdditionalInfoId=0, Prompt="Version", Help="Enter the name of the version or translation, capitalizing all major words.<br/><br/>Ex.: English Standard Version"});
            referenceitems.Add(new ReferenceItem {  ReferenceItemId=21, FormatVersionId=2, ReferenceButtonId=0, AdditionalInfoId=0, Prompt="Department and university", Help="Enter the department and the university where the manuscript was written.<br/><br/>Ex.: Department of Psychology, University of British Columbia"});
            referenceitems.Add(new ReferenceItem {  ReferenceItemId=22, FormatVersionId=2, ReferenceButtonId=0, AdditionalInfoId=130, Prompt="Year of the translation", Help="Enter the year the translation you used was published.<br/><br/>Ex.: 1931"});
            referenceitems.Add(new ReferenceItem {  ReferenceItemId=23, FormatVersionId=2, ReferenceButtonId=0, AdditionalInfoId=203, Prompt="Title of the collection", Help="Capitalize only the first word of the title and of the subtitle, and proper nouns.<br/><br/>Ex.: Letters of a woman homesteader"});
            referenceitems.Add(new ReferenceItem {  ReferenceItemId=25, FormatVersionId=2, ReferenceButtonId=0, AdditionalInfoId=0, Prompt="Year written", Help="Enter the year the manuscript was written.<br/><br/>Ex.: 2003"});
            // Version 6 rows start here and are not in id order, with 16 before 3 and 500 before
            // 9; list order is insertion order, and id order has to come from sorting.
            referenceitems.Add(new ReferenceItem {  ReferenceItemId=1, FormatVersionId=6, ReferenceButtonId=1, AdditionalInfoId=250, Prompt="Author(s)", Help="Enter each author in the order given on the source."});
            referenceitems.Add(new ReferenceItem {  ReferenceItemId=2, FormatVersionId=6, ReferenceButtonId=1, AdditionalInfoId=0, Prompt="Editor(s)", Help="Enter each editor in the order given on the title page."});
            referenceitems.Add(new ReferenceItem {  ReferenceItemId=16, FormatVersionId=6, ReferenceButtonId=1, AdditionalInfoId=0, Prompt="Director(s)", Help="Enter each director in the order given in the credits."});
            referenceitems.Add(new ReferenceItem {  ReferenceItemId=3, FormatVersionId=6, ReferenceButtonId=0, AdditionalInfoId=0, Prompt="Year of publication", Help="Enter the year the source was published.<br/><br/>Ex.: 2010"});
            // Ids are not dense: version 6 uses 500 for the source title, so an array indexed by
            // id would need 501 slots for 16 rows.
            referenceitems.Add(new ReferenceItem {  ReferenceItemId=500, FormatVersionId=6, ReferenceButtonId=0, AdditionalInfoId=223, Prompt="Title of the source", Help="Enter the title as it appears on the source, capitalizing the first, the last, and all principal words."});
            referenceitems.Add(new ReferenceItem {  ReferenceItemId=9, FormatVersionId=6, ReferenceButtonId=0, AdditionalInfoId=223, Prompt="Title of the container", Help="Enter the title of the larger work that holds the source: the book, journal, magazine, newspaper, or web site.<br/><br/>Ex.: The New York Times"});
            referenceitems.Add(new ReferenceItem {  ReferenceItemId=5, FormatVersionId=6, ReferenceButtonId=0, AdditionalInfoId=0, Prompt="Edition", Help="Enter the edition only.<br/><br/>Ex.: 2nd or Revised"});
            referenceitems.Add(new ReferenceItem {  ReferenceItemId=7, FormatVersionId=6, ReferenceButtonId=0, AdditionalInfoId=227, Prompt="Publisher", Help="Enter the name of the publisher without words such as Inc. or Co.<br/><br/>Ex.: Penguin"});
            referenceitems.Add(new ReferenceItem {  ReferenceItemId=17, FormatVersionId=6, ReferenceButtonId=0, AdditionalInfoId=0, Prompt="Production company", Help="Enter the studio or company that produced or distributed the film.<br/><br/>Ex.: Warner Bros."});
            referenceitems.Add(new ReferenceItem {  ReferenceItemId=18, FormatVersionId=6, ReferenceButtonId=1, AdditionalInfoId=0, Prompt="Translator(s)", Help="Enter each translator in the order given on the title page."});
            referenceitems.Add(new ReferenceItem {  ReferenceItemId=10, FormatVersionId=6, ReferenceButtonId=0, AdditionalInfoId=0, Prompt="Volume number", Help="Enter the volume number.<br/><br/>Ex.: 12"});
            referenceitems.Add(new ReferenceItem {  ReferenceItemId=11, FormatVersionId=6, ReferenceButtonId=0, AdditionalInfoId=0, Prompt="Issue number", Help="Enter the issue number.<br/><br/>Ex.: 3"});
            referenceitems.Add(new ReferenceItem {  ReferenceItemId=24, FormatVersionId=6, ReferenceButtonId=0, AdditionalInfoId=222, Prompt="Number of volumes", Help="Enter the number of volumes in the whole work.<br/><br/>Ex.: 4"});
            referenceitems.Add(new ReferenceItem {  ReferenceItemId=12, FormatVersionId=6, ReferenceButtonId=0, AdditionalInfoId=0, Prompt="Page number(s)", Help="Enter the page or the page range, with a hyphen and no spaces.<br/><br/>Ex.: 45-67"});
            referenceitems.Add(new ReferenceItem {  ReferenceItemId=14, FormatVersionId=6, ReferenceButtonId=0, AdditionalInfoId=0, Prompt="URL", Help="Enter the address of the page without http:// or https://.<br/><br/>Ex.: www.example.com/page"});
            // Item 15 asks for month and day in version 2 but for day, month and year here.
            referenceitems.Add(new ReferenceItem {  ReferenceItemId=15, FormatVersionId=6, ReferenceButtonId=0, AdditionalInfoId=0, Prompt="Date of publication", Help="Enter the day, the month, and the year. Abbreviate months longer than four letters.<br/><br/>Ex.: 3 May 2010"});
            // All version 2 rows come before version 6 rows, and no row here sets a reference
            // type, so this list alone does not tie an item to a type.
            return referenceitems;
        }
    }
}
