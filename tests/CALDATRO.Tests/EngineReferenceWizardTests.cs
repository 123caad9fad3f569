/*
 * Steps ReferenceWizard through the rules of one type. VisibleRules grows or shrinks with each
 * question's answer, CanCreate follows it, and a stored reference reopened in the wizard keeps its
 * answers. Prompts reduces the visible rules to their prompt texts for comparison.
 */
using System.Collections.Generic;
using System.Linq;
using CALDATRO.Engine;
using CALDATRO.Model;
using Xunit;

namespace CALDATRO.Tests
{
    public class EngineReferenceWizardTests
    {
        private static List<string> Prompts(ReferenceWizard wizard)
        {
            return wizard.VisibleRules.Select(r => r.PromptText).ToList();
        }

        /// <summary>
        /// Before the edition question is answered, the wizard shows the four rules up to it and
        /// cannot create. Yes adds Edition, with its help text, ahead of the publisher items;
        /// CanCreate then holds even though no item is filled. Answering no afterwards replaces
        /// that branch rather than adding to it.
        /// </summary>
        [Fact]
        public void Wizard_ShowsItemsUpToTheQuestion_ThenThePathOfTheAnswer()
        {
            ReferenceWizard wizard = new ReferenceWizard(597);

            Assert.Equal(new[] { "Author(s)", "Year of publication", "Title of the work", "Is this book an edition?" }, Prompts(wizard));
            Assert.False(wizard.CanCreate);

            int question = wizard.VisibleRules.Last().SortOrder;
            wizard.UpdateQuestion(question, true);
            Assert.Equal(new[] { "Edition", "Publisher location", "Publisher" }, Prompts(wizard).Skip(4));
            Assert.Contains("acceptable abbreviations", wizard.VisibleRules[4].HelpText);
            Assert.True(wizard.CanCreate);

            wizard.UpdateQuestion(question, false);
            Assert.Equal(new[] { "Publisher location", "Publisher" }, Prompts(wizard).Skip(4));
        }

        /// <summary>
        /// Type 189 marks its names "(Ed.)" for one name and "(Eds.)" for two.
        /// </summary>
        [Fact]
        public void NumberOfEditors_ChoosesEdOrEds()
        {
            string[][] oneEditor = { EngineTestData.TwoAuthors[1] };
            var items = new Dictionary<int, string> { { 3, "1997" }, { 4, "Consequences of growing up poor" }, { 6, "New York, NY" }, { 7, "Russell Sage" } };

            Assert.Equal("Doe, J. (Ed.). (1997). <i>Consequences of growing up poor</i>. New York, NY: Russell Sage.",
                EngineTestData.Fill(189, oneEditor, items).Reference.Value);
            Assert.StartsWith("Smith, J. A., & Doe, J. (Eds.). (1997).", EngineTestData.Fill(189, EngineTestData.TwoAuthors, items).Reference.Value);
        }

        /// <summary>
        /// Rebuilt from a stored reference whose Rules are set, the wizard keeps the edition
        /// answered yes: Edition is visible again and the value reads "(2nd ed.)".
        /// </summary>
        [Fact]
        public void StoredReference_ReopensInTheWizardWithItsAnswers()
        {
            Reference stored = EngineTestData.Fill(597, EngineTestData.TwoAuthors,
                new Dictionary<int, string> { { 3, "2010" }, { 4, "The art of testing" }, { 5, "2nd" }, { 6, "Boston, MA" }, { 7, "Penguin" } }, true).Reference;
            stored.Rules = new ReferenceTypeEngine("").GetRulesForReferenceType(597);

            ReferenceWizard wizard = new ReferenceWizard(stored);

            Assert.Equal("Smith, J. A., & Doe, J. (2010). <i>The art of testing</i> (2nd ed.). Boston, MA: Penguin.", wizard.Reference.Value);
            Assert.Contains("Edition", Prompts(wizard));
        }
    }
}
