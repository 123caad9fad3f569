using System.Collections.Generic;
using CALDATRO.Engine;
using CALDATRO.Model;

namespace CALDATRO.Tests
{
    // Fills the reference wizard for a type as a user would: names, answers in order, items.
    internal static class EngineTestData
    {
        public static readonly string[][] TwoAuthors = { new[] { "John", "A.", "Smith" }, new[] { "Jane", "", "Doe" } };

        public static ReferenceWizard Fill(int referenceTypeId, string[][] names, Dictionary<int, string> items, params bool[] answers)
        {
            ReferenceWizard wizard = new ReferenceWizard(referenceTypeId);
            int answer = 0;
            foreach (ReferenceRule rule in wizard.Rules)
            {
                switch (rule.ItemType)
                {
                    case (int)Enums.ReferenceItemType.Names:
                        for (int i = 0; i < names.Length; i++)
                        {
                            for (int part = 0; part < 3; part++)
                            {
                                wizard.UpdateName(rule.SortOrder, i, part, names[i][part]);
                            }
                        }
                        break;
                    case (int)Enums.ReferenceItemType.Question:
                        wizard.UpdateQuestion(rule.SortOrder, answers[answer++]);
                        break;
                    case (int)Enums.ReferenceItemType.Blank:
                        if (items.ContainsKey(rule.ItemTypeId))
                        {
                            wizard.UpdateItem(rule.SortOrder, items[rule.ItemTypeId]);
                        }
                        break;
                }
            }
            return wizard;
        }

        public static Reference ApaBook(string[][] names)
        {
            return Fill(597, names, new Dictionary<int, string> { { 3, "2010" }, { 4, "The art of testing" }, { 6, "New York, NY" }, { 7, "Penguin" } }, false).Reference;
        }

        public static Reference MlaBook(string[][] names)
        {
            return Fill(356, names, new Dictionary<int, string> { { 500, "The Art of Testing" }, { 7, "Penguin" }, { 3, "2010" } }, false).Reference;
        }
    }
}
