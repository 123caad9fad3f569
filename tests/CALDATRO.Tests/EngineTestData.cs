/*
 * Builds references through ReferenceWizard for the engine tests. Fill walks every rule in turn:
 * names go to Names rules, item texts are matched by item type id, and question answers are taken
 * in order. Answer instead addresses each value by sort order. ApaBook, MlaBook and Sample are
 * built on these two, and tests read the finished Reference from the wizard.
 */
using System.Collections.Generic;
using CALDATRO.Engine;
using CALDATRO.Model;

namespace CALDATRO.Tests
{
    // Fills the reference wizard for a type as a user would: names, answers in order, items.
    internal static class EngineTestData
    {
        /// <summary>
        /// Each name is first, middle and last, and the second author has no middle part. Fill
        /// reads exactly three parts per name.
        /// </summary>
        public static readonly string[][] TwoAuthors = { new[] { "John", "A.", "Smith" }, new[] { "Jane", "", "Doe" } };

        public static ReferenceWizard Fill(int referenceTypeId, string[][] names, Dictionary<int, string> items, params bool[] answers)
        {
            ReferenceWizard wizard = new ReferenceWizard(referenceTypeId);
            int answer = 0;
            // Walks all of wizard.Rules, not only VisibleRules, so the answers array must list the
            // questions in rule order.
            foreach (ReferenceRule rule in wizard.Rules)
            {
                switch (rule.ItemType)
                {
                    case (int)Enums.ReferenceItemType.Names:
                        // Every name goes into the one Names rule with its three parts; an array
                        // shorter than three throws IndexOutOfRangeException.
                        for (int i = 0; i < names.Length; i++)
                        {
                            for (int part = 0; part < 3; part++)
                            {
                                wizard.UpdateName(rule.SortOrder, i, part, names[i][part]);
                            }
                        }
                        break;
                    case (int)Enums.ReferenceItemType.Question:
                        // Each question takes the next answer. Too few answers throw
                        // IndexOutOfRangeException, and extra ones are ignored; ApaBook and
                        // MlaBook each pass a single false.
                        wizard.UpdateQuestion(rule.SortOrder, answers[answer++]);
                        break;
                    case (int)Enums.ReferenceItemType.Blank:
                        // Blanks are looked up by ItemTypeId, not sort order, so one key means the
                        // same item in every type that uses it, e.g. 3 for the year. Blanks with
                        // no entry are left unset.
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

        // Answers the wizard's items by their place: names "First|Middle|Last" joined by ";", "yes" or "no", or the text.
        public static Reference Answer(int referenceTypeId, params (int Item, string Answer)[] answers)
        {
            ReferenceWizard wizard = new ReferenceWizard(referenceTypeId);
            foreach ((int item, string answer) in answers)
            {
                // "yes" and "no" are always read as answers, so neither can be entered as text.
                if (answer == "yes" || answer == "no")
                {
                    wizard.UpdateQuestion(item, answer == "yes");
                    continue;
                }
                // Text without a "|" is an item; any "|" makes the whole text names.
                if (!answer.Contains("|"))
                {
                    wizard.UpdateItem(item, answer);
                    continue;
                }
                // ";" separates names and "|" their parts, so every name needs two bars.
                // "Erin||Blackwell;Patricia|J.|Conrod" gives two names, the first with an empty
                // middle part, while a name with fewer bars throws at its missing part.
                string[] names = answer.Split(';');
                for (int i = 0; i < names.Length; i++)
                {
                    for (int part = 0; part < 3; part++)
                    {
                        wizard.UpdateName(item, i, part, names[i].Split('|')[part]);
                    }
                }
            }
            return wizard.Reference;
        }

        // A source of each kind of citation the reference types give.
        public static Reference Sample(int referenceTypeId)
        {
            // Any id not listed, 517 included, returns the Casablanca film. Item numbers here are
            // sort orders and differ by type: the year is 7 for 221 but 3 for 634.
            switch (referenceTypeId)
            {
                case 597: return ApaBook(TwoAuthors);
                case 356: return MlaBook(TwoAuthors);
                case 221: return Answer(221, (2, "The Holy Bible"), (4, "English Standard Version"), (7, "2001"), (9, "Wheaton, IL"), (11, "Crossway Bibles"));
                case 774: return Answer(774, (2, "||Aristotle"), (6, "1931"), (9, "Metaphysics"), (11, "W.|D.|Ross"), (13, "Oxford, England"), (15, "Clarendon Press"));
                case 634: return Answer(634, (1, "Abigail||Adams"), (3, "1876"), (5, "Familiar letters of John Adams and his wife Abigail Adams"), (6, "yes"), (8, "Charles|Francis|Adams"), (13, "New York, NY"), (15, "Hurd and Houghton"));
                case 370: return Answer(370, (1, "Erin||Blackwell;Patricia|J.|Conrod"), (3, "2003"), (5, "A five-dimensional measure of drinking motives"), (8, "no"), (11, "Department of Psychology, University of British Columbia"), (13, "Vancouver, Canada"));
                case 686: return Answer(686, (1, "William||Shakespeare"), (4, "Hamlet"), (6, "yes"), (8, "Barbara|A.|Mowat;Paul||Werstine"), (11, "Simon and Schuster"), (13, "1992"));
                case 633: return Answer(633, (1, "Fyodor||Dostoevsky"), (4, "Crime and Punishment"), (6, "yes"), (8, "Jessie||Coulson"), (11, "Oxford UP"), (13, "2008"));
                case 362: return Answer(362, (1, "Carl||Sandburg"), (4, "Abraham Lincoln: The War Years"), (7, "Harcourt, Brace"), (9, "1939"), (12, "4"));
                case 687: return Answer(687, (1, "||Plato"), (4, "The Republic"), (7, "Desmond||Lee"), (9, "Penguin Books"), (11, "2003"));
                default: return Answer(517, (1, "Casablanca"), (4, "Michael||Curtiz"), (6, "Warner Bros."), (8, "1942"));
            }
        }
    }
}
