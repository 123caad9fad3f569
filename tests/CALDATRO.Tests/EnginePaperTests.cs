/*
 * Checks PaperEngine's defaults for a new paper of a given type, and its helpers for the running
 * head and file name. Every test shares one engine and a customer named Jane Doe.
 */
using System.Linq;
using CALDATRO.Engine;
using CALDATRO.Model;
using Xunit;

namespace CALDATRO.Tests
{
    public class EnginePaperTests
    {
        private readonly PaperEngine _engine = new PaperEngine();
        /// <summary>
        /// The last name "Doe" is what the MLA discussion post expects as its running head.
        /// </summary>
        private readonly Customer _customer = new Customer { FirstName = "Jane", LastName = "Doe" };

        /// <summary>
        /// An APA paper's title starts with its type name, and its running head is that title in
        /// capitals. Its template includes a title page and an "APA Reference" style with a
        /// first-line indent of -36.
        /// </summary>
        [Fact]
        public void Defaults_ForApaPaper_UseApa6WithTitlePageAndStyles()
        {
            Paper paper = _engine.GetDefaultsForPaperType(Enums.PaperType.APAResearch, _customer);

            Assert.StartsWith("APA Research Paper ", paper.Title);
            Assert.Equal(paper.Title.ToUpper(), paper.RunningHead);
            Assert.Equal((int)Enums.PaperFormatType.APA, paper.PaperFormatID);
            Assert.Equal((int)Enums.PaperFormatVersion.APA6, paper.PaperFormatVersionID);
            Assert.True(paper.PaperTemplate.IncludeTitlePage);
            Assert.Equal("References", paper.PaperTemplate.ReferenceSectionHeader);
            Assert.Contains(paper.PaperTemplate.Styles, s => s.Name == "APA Reference" && s.ParagraphFirstLineIndent == -36);
        }

        [Fact]
        public void Defaults_ForMlaDiscussionPost_UseMla8AndTheStudentsLastName()
        {
            Paper paper = _engine.GetDefaultsForPaperType(Enums.PaperType.MLADiscussion, _customer);

            Assert.Equal("Doe", paper.RunningHead);
            Assert.Equal((int)Enums.PaperFormatVersion.MLA8, paper.PaperFormatVersionID);
            Assert.False(paper.PaperTemplate.IncludeTitlePage);
            Assert.Equal("Works Cited", paper.PaperTemplate.ReferenceSectionHeader);
            Assert.Contains(paper.PaperTemplate.Styles, s => s.Name == paper.PaperTemplate.DefaultStyleName);
            Assert.All(paper.PaperTemplate.Styles, s => Assert.Equal(Enums.PaperFormatType.MLA, s.Format));
        }

        /// <summary>
        /// The title is trimmed, put in capitals and cut after the last word that ends within 50
        /// characters. In the second case "OF" ends at character 49, and " COLLEGE" would pass 50.
        /// The third has no space, so it is cut at exactly 50 characters, mid-word.
        /// </summary>
        [Theory]
        [InlineData("  Effects of sleep  ", "EFFECTS OF SLEEP")]
        [InlineData("The effects of sleep deprivation on the memory of college students", "THE EFFECTS OF SLEEP DEPRIVATION ON THE MEMORY OF")]
        [InlineData("Antidisestablishmentarianism-and-its-discontents-across-the-centuries", "ANTIDISESTABLISHMENTARIANISM-AND-ITS-DISCONTENTS-A")]
        public void RunningHead_IsTheTitleCutAtAWordWithin50Characters(string title, string expected)
        {
            Assert.Equal(expected, _engine.GetDefaultRunningHead(title));
        }

        /// <summary>
        /// Dots and colons become underscores, spaces stay, and ".docx" is added.
        /// </summary>
        [Fact]
        public void FileName_DropsCharactersAFileCannotHave()
        {
            Assert.Equal("APA Research Paper 5_3_26 1_02_03 PM.docx", _engine.GetDefaultFileName("APA Research Paper 5.3.26 1:02:03 PM"));
        }
    }
}
