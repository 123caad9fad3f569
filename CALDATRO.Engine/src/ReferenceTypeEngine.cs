/*
 * Serves citation reference-type metadata from a data source picked once at construction. Every
 * public method queries that source's type, rule, item, question, literal or tip sequences with
 * LINQ, matching on an id and usually a format version id. Reference types come back in one of
 * three forms: a tree built by following Mother links down from the roots, a fixed shortlist for
 * each format, or the hits of a keyword search. GetRulesForReferenceType first resolves the type's
 * format version, then fills each rule's text fields from the item, question, literal and tip
 * tables according to the rule's ItemType. The only state is the data source; every result is
 * built from the objects it returns.
 */
using CALDATRO.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CALDATRO.Engine
{
    public class ReferenceTypeEngine
    {
        /// <summary>
        /// Assigned once in the constructor and read by every query, so the source chosen there
        /// decides every result this class produces.
        /// </summary>
        private IReferenceData _referenceData;

        public ReferenceTypeEngine(string ruleData = "")
        {
            // Only the exact empty string, which is also the default, selects the built-in
            // ReferenceData. Null or whitespace-only text is not equal to "" and is passed to
            // ExternalReferenceData.
            if (ruleData == "")
            {
                _referenceData = new global::ReferenceData();
            }
            else
            {
                _referenceData = new ExternalReferenceData(ruleData);
            }
        }

        /// <summary>
        /// Returns the forest of reference types for one format, with the roots and each level of
        /// children ordered by SortOrder.
        /// </summary>
        public List<ReferenceType> GetAllReferenceTypesForFormat(Enums.PaperFormatVersion paperFormatVersion)
        {
            List<ReferenceType> refItems = new List<ReferenceType>();
            // Roots are the types of this format whose Mother is 0.
            List<ReferenceType> refTypes = _referenceData.ReferenceTypes().Where(db => db.FormatVersionId == (int)paperFormatVersion && db.Mother == 0).OrderBy(db => db.SortOrder).ToList();
            List<ReferenceType> modified = new List<ReferenceType>();

            foreach (ReferenceType refType in refTypes)
            {
                // Terminal types are added as they are and their Children property is not
                // assigned. A non-terminal type gets its whole subtree from
                // AddChildrenToReferenceType.
                if (!refType.IsTerminal)
                {
                    refType.Children = AddChildrenToReferenceType(paperFormatVersion, refType);
                }

                modified.Add(refType);
            }
            return modified;
        }

        /// <summary>
        /// Builds a fixed shortlist of type ids for WRCUST, LCCN2006 and LOC2014, kept in the order
        /// written. Any other format gets an empty list. FirstOrDefault adds null for an id the
        /// source does not contain, so callers can receive null entries. The full type sequence is
        /// queried again for every Add.
        /// </summary>
        public List<ReferenceType> GetMostCommonReferenceTypesForFormat(Enums.PaperFormatVersion paperFormatVersion)
        {
            List<ReferenceType> mostCommon = new List<ReferenceType>();

            if (paperFormatVersion == Enums.PaperFormatVersion.WRCUST)
            {
                mostCommon.Add(_referenceData.ReferenceTypes().Where(db => db.ReferenceTypeId == 597).FirstOrDefault());
                mostCommon.Add(_referenceData.ReferenceTypes().Where(db => db.ReferenceTypeId == 60).FirstOrDefault());
                mostCommon.Add(_referenceData.ReferenceTypes().Where(db => db.ReferenceTypeId == 262).FirstOrDefault());
                mostCommon.Add(_referenceData.ReferenceTypes().Where(db => db.ReferenceTypeId == 610).FirstOrDefault());
                mostCommon.Add(_referenceData.ReferenceTypes().Where(db => db.ReferenceTypeId == 370).FirstOrDefault());
                mostCommon.Add(_referenceData.ReferenceTypes().Where(db => db.ReferenceTypeId == 634).FirstOrDefault());
                mostCommon.Add(_referenceData.ReferenceTypes().Where(db => db.ReferenceTypeId == 221).FirstOrDefault());
                mostCommon.Add(_referenceData.ReferenceTypes().Where(db => db.ReferenceTypeId == 774).FirstOrDefault());
                mostCommon.Add(_referenceData.ReferenceTypes().Where(db => db.ReferenceTypeId == 189).FirstOrDefault());
            }

            else if (paperFormatVersion == Enums.PaperFormatVersion.LCCN2006)
            {
                mostCommon.Add(_referenceData.ReferenceTypes().Where(db => db.ReferenceTypeId == 356).FirstOrDefault());
                mostCommon.Add(_referenceData.ReferenceTypes().Where(db => db.ReferenceTypeId == 423).FirstOrDefault());
                mostCommon.Add(_referenceData.ReferenceTypes().Where(db => db.ReferenceTypeId == 417).FirstOrDefault());
                mostCommon.Add(_referenceData.ReferenceTypes().Where(db => db.ReferenceTypeId == 630).FirstOrDefault());
                mostCommon.Add(_referenceData.ReferenceTypes().Where(db => db.ReferenceTypeId == 633).FirstOrDefault());
                mostCommon.Add(_referenceData.ReferenceTypes().Where(db => db.ReferenceTypeId == 362).FirstOrDefault());
                mostCommon.Add(_referenceData.ReferenceTypes().Where(db => db.ReferenceTypeId == 686).FirstOrDefault());
                mostCommon.Add(_referenceData.ReferenceTypes().Where(db => db.ReferenceTypeId == 687).FirstOrDefault());
                mostCommon.Add(_referenceData.ReferenceTypes().Where(db => db.ReferenceTypeId == 422).FirstOrDefault());
                mostCommon.Add(_referenceData.ReferenceTypes().Where(db => db.ReferenceTypeId == 517).FirstOrDefault());
            }

            else if (paperFormatVersion == Enums.PaperFormatVersion.LOC2014)
            {
                mostCommon.Add(_referenceData.ReferenceTypes().Where(db => db.ReferenceTypeId == 1508).FirstOrDefault());
                mostCommon.Add(_referenceData.ReferenceTypes().Where(db => db.ReferenceTypeId == 1595).FirstOrDefault());
                mostCommon.Add(_referenceData.ReferenceTypes().Where(db => db.ReferenceTypeId == 1601).FirstOrDefault());
                mostCommon.Add(_referenceData.ReferenceTypes().Where(db => db.ReferenceTypeId == 1782).FirstOrDefault());
                mostCommon.Add(_referenceData.ReferenceTypes().Where(db => db.ReferenceTypeId == 1515).FirstOrDefault());
                mostCommon.Add(_referenceData.ReferenceTypes().Where(db => db.ReferenceTypeId == 1560).FirstOrDefault());
                mostCommon.Add(_referenceData.ReferenceTypes().Where(db => db.ReferenceTypeId == 1564).FirstOrDefault());
                mostCommon.Add(_referenceData.ReferenceTypes().Where(db => db.ReferenceTypeId == 1611).FirstOrDefault());
                mostCommon.Add(_referenceData.ReferenceTypes().Where(db => db.ReferenceTypeId == 1788).FirstOrDefault());
            }

            return mostCommon;
        }

        /// <summary>
        /// Keyword search over terminal types of one format. The words are combined as a union, not
        /// an intersection: a type is returned if any single word matches.
        /// </summary>
        public List<ReferenceType> SearchReferenceTypes(Enums.PaperFormatVersion paperFormatVersion, string searchText)
        {
            List<ReferenceType> refTypes = new List<ReferenceType>();

            // Null text gives an empty list. Empty or blank text is not rejected here: after
            // trimming and splitting it becomes one empty word, which is looked up as "//".
            if (searchText == null)
            {
                return new List<ReferenceType>();
            }
            searchText = searchText.Trim();

            // Splitting is on single spaces only. For example, "  Web Page " trims to "Web Page"
            // and gives the words "Web" and "Page". Two spaces in a row would also produce an
            // empty word.
            string[] searchParts = searchText.Split(' ');
            for (int i = 0; i < searchParts.Length; i++)
            {
                string searchWord = searchParts[i];
                // Each word is lowercased and wrapped in slashes before it is looked for in
                // LookupWords, so "Web" becomes "/web/". Only the search word is lowercased;
                // LookupWords is used as stored.
                List<ReferenceType> refTypeForKeyword = _referenceData.ReferenceTypes().Where(db => db.FormatVersionId == (int)paperFormatVersion && db.IsTerminal && db.LookupWords.Contains("/" + searchWord.ToLower() + "/")).ToList();

                refTypes.AddRange(refTypeForKeyword);
            }

            // A type hit by several words is kept once, at the place of its first hit. The result
            // follows the order of the words and is not sorted.
            refTypes = refTypes.GroupBy(x => x.ReferenceTypeId).Select(x => x.First()).ToList();

            return refTypes;
        }

        /// <summary>
        /// Returns a type's rules in SortOrder with their display text filled in. Each text field
        /// is set explicitly in every branch, so fields a branch does not use end up as "".
        /// </summary>
        public List<ReferenceRule> GetRulesForReferenceType(int referenceTypeId)
        {
            List<ReferenceRule> refRules = new List<ReferenceRule>();
            refRules = _referenceData.ReferenceRules().Where(db => db.ReferenceTypeId == referenceTypeId).OrderBy(db => db.SortOrder).ToList();
            // Found once and used for every lookup below. An unknown type id gives 0, which is
            // then passed to every table query.
            int formatVersionId = GetFormatVersionIdForReferenceType(referenceTypeId);

            foreach (ReferenceRule refRule in refRules)
            {
                // The switch reads ItemType before case 01 may replace it with NameMaker or
                // IdentifierNameMaker. The new value affects only what callers see afterwards.
                switch (refRule.ItemType)
                {
                    case 01:
                        refRule.Data = "";
                        refRule.AdditionalInformation = GetAdditionalInfoForRefItem(refRule.ItemTypeId, formatVersionId);
                        refRule.TipText = "";
                        refRule.PromptText = GetPromptTextForRefItem(refRule.ItemTypeId, formatVersionId);
                        refRule.HelpText = GetHelpTextForRefItem(refRule.ItemTypeId, formatVersionId);
                        // A rule becomes a name maker when its item has a positive
                        // ReferenceButtonId, except for item ids 224 and 466. A name-maker rule
                        // gets an empty Names list and a fixed help text that replaces the item's
                        // help.
                        if (IsNameMaker(refRule.ItemTypeId, formatVersionId) && refRule.ItemTypeId != 224 && refRule.ItemTypeId != 466)
                        {
                            refRule.ItemType = (int)Enums.ReferenceRuleItemType.NameMaker;
                            refRule.Names = new List<ReferenceRuleDataName>();
                            // The two help texts differ only in where the Jr. designation is
                            // placed in the example.
                            if (formatVersionId == (int)Enums.PaperFormatVersion.LOC2014)
                            {
                                refRule.HelpText = "Enter the first, middle, and last names. Enter the entire last name in upper and lower case letters, ie: McGarvey.For hyphenated first names, put in the first part of the first name and begin the middle name with a hyphen. Do NOT list degrees after the name, but if the author is a Junior or II, etc., Place a comma and a space after the middle name or initial, then the designation, then proper punctuation: John, Jr.";
                            }
                            else
                            {
                                refRule.HelpText = "Enter the first, middle, and last names. Enter the entire last name in upper and lower case letters, ie: McGarvey.For hyphenated first names, put in the first part of the first name and begin the middle name with a hyphen.  Do NOT list degrees after the name, but if the author is a Junior or II, etc., Place a comma and a space after the name, then the designation, then proper punctuation:  Johnson, Jr.";
                            }
                        }
                        // Checked after the name-maker step, so a fictional rule always ends as
                        // IdentifierNameMaker. Its help text is read again from the item, which
                        // discards any name-maker help text set above.
                        if (refRule.SpecialTxId == (int)Enums.ReferenceSpecialTx.fictional)
                        {
                            refRule.ItemType = (int)Enums.ReferenceRuleItemType.IdentifierNameMaker;
                            refRule.Names = new List<ReferenceRuleDataName>();
                            refRule.HelpText = GetHelpTextForRefItem(refRule.ItemTypeId, formatVersionId);
                        }

                        // The additional information is appended last, after a blank-line
                        // separator, so it follows whichever help text won above.
                        if (refRule.AdditionalInformation.Trim().Length > 0)
                        {
                            refRule.HelpText = refRule.HelpText + "\n \n" + refRule.AdditionalInformation;
                        }
                        break;

                    // Question rules take their prompt and help from the question table rather
                    // than the item table.
                    case 02:
                        refRule.Data = "";
                        refRule.AdditionalInformation = "";
                        refRule.TipText = "";
                        refRule.PromptText = GetPromptTextForReferenceQuestion(refRule.ItemTypeId, formatVersionId);
                        refRule.HelpText = GetHelpTextForReferenceQuestion(refRule.ItemTypeId, formatVersionId);
                        break;

                    // Literal rules carry only Data, read from the literal table for the same
                    // format. All text fields are blank.
                    case 03:
                        refRule.Data = GetLiteralValue(refRule.ItemTypeId, formatVersionId);
                        refRule.AdditionalInformation = "";
                        refRule.TipText = "";
                        refRule.PromptText = "";
                        refRule.HelpText = "";
                        break;

                    // Tip rules carry only TipText, so they go through the same format fallback
                    // and minimumLange blanking as GetTipText.
                    case 04:
                        refRule.Data = "";
                        refRule.AdditionalInformation = "";
                        refRule.TipText = GetTipText(refRule.ItemTypeId, formatVersionId);
                        refRule.PromptText = "";
                        refRule.HelpText = "";
                        break;

                    default:
                        refRule.Data = "";
                        refRule.AdditionalInformation = "";
                        refRule.TipText = "";
                        refRule.PromptText = "";
                        refRule.HelpText = "";
                        break;
                }
                // Set on every rule, whatever its ItemType, so callers can tell which format the
                // texts were taken from.
                refRule.FormatVersionId = formatVersionId;
            }

            return refRules;
        }

        /// <summary>
        /// This lookup and the three below it read the first type with the id and return 0, "",
        /// false or the enum default when none exists.
        /// </summary>
        public int GetFormatVersionIdForReferenceType(int referenceTypeId)
        {
            List<ReferenceType> refTypes = new List<Model.ReferenceType>();
            refTypes = _referenceData.ReferenceTypes().Where(db => db.ReferenceTypeId == referenceTypeId).ToList();
            if (refTypes.Count == 0)
            {
                return 0;
            }

            return refTypes[0].FormatVersionId;
        }

        public string GetNameForReferenceType(int referenceTypeId)
        {
            List<ReferenceType> refTypes = new List<Model.ReferenceType>();
            refTypes = _referenceData.ReferenceTypes().Where(db => db.ReferenceTypeId == referenceTypeId).ToList();
            if (refTypes.Count == 0)
            {
                return "";
            }

            return refTypes[0].DisplayName;
        }

        public bool IsReferenceTypePrintedOnReferencePage(int referenceTypeId)
        {
            List<ReferenceType> refTypes = new List<Model.ReferenceType>();
            refTypes = _referenceData.ReferenceTypes().Where(db => db.ReferenceTypeId == referenceTypeId).ToList();
            if (refTypes.Count == 0)
            {
                return false;
            }

            return refTypes[0].PrintOnReferencePage;
        }

        public Enums.CitationType GetCitationTypeForReferenceType(int referenceTypeId)
        {
            List<ReferenceType> refTypes = new List<Model.ReferenceType>();
            refTypes = _referenceData.ReferenceTypes().Where(db => db.ReferenceTypeId == referenceTypeId).ToList();
            if (refTypes.Count == 0)
            {
                return default(Enums.CitationType);
            }

            return refTypes[0].CitationType;
        }

        /// <summary>
        /// Unlike the lookups above, this returns null when the id is not found.
        /// </summary>
        public ReferenceType GetReferenceType(int referenceTypeId)
        {
            ReferenceType refType = new ReferenceType();
            return _referenceData.ReferenceTypes().Where(db => db.ReferenceTypeId == referenceTypeId).FirstOrDefault();
        }

        /// <summary>
        /// Reads a type id out of legacy reference text. Null, empty or malformed text gives a new,
        /// empty ReferenceType. A well-formed id that names no type gives null, through
        /// GetReferenceType.
        /// </summary>
        public ReferenceType GetReferenceTypeFromLegacyReferenceData(string referenceData)
        {
            ReferenceType refType = new ReferenceType();
            if (referenceData == null)
            {
                return refType;
            }

            if (referenceData == "")
            {
                return refType;
            }

            // The id is the text between the first comma and the first separator marker. For
            // example, in "X,42CALDATRO_REC_SEP…" the comma is at index 1 and the marker at 4, so
            // Substring(2, 2) gives "42". The code expects the marker to come after the first
            // comma.
            int firstComma = referenceData.IndexOf(",");
            int firstRecSep = referenceData.IndexOf("CALDATRO_REC_SEP");
            if (firstComma == -1 || firstRecSep == -1)
            {
                return refType;
            }

            string referenceTypeIdStr = referenceData.Substring(firstComma + 1, firstRecSep - (firstComma + 1));
            int referenceTypeId = 0;
            if (int.TryParse(referenceTypeIdStr, out referenceTypeId))
            {
                refType = GetReferenceType(referenceTypeId);
            }

            return refType;
        }

        /// <summary>
        /// Depth-first recursion that applies the same format filter and SortOrder at each level.
        /// It ends only because terminal types stop the descent, so the Mother links must not loop
        /// back to an ancestor.
        /// </summary>
        private List<ReferenceType> AddChildrenToReferenceType(Enums.PaperFormatVersion paperFormatVersion, ReferenceType parentReferenceType)
        {
            List<ReferenceType> refItems = new List<ReferenceType>();
            List<ReferenceType> refTypes = _referenceData.ReferenceTypes().Where(db => db.FormatVersionId == (int)paperFormatVersion && db.Mother == parentReferenceType.ReferenceTypeId).OrderBy(db => db.SortOrder).ToList();
            List<ReferenceType> modified = new List<ReferenceType>();

            foreach (ReferenceType refType in refTypes)
            {
                if (!refType.IsTerminal)
                {
                    refType.Children = AddChildrenToReferenceType(paperFormatVersion, refType);
                }

                modified.Add(refType);
            }
            return modified;
        }

        /// <summary>
        /// This and the item lookups below take the first item with both the id and the format. A
        /// missing item gives "" or false rather than null.
        /// </summary>
        private string GetPromptTextForRefItem(int referenceItemId, int formatVersionId)
        {
            List<ReferenceItem> refItem = new List<Model.ReferenceItem>();
            refItem = _referenceData.ReferenceItems().Where(db => db.ReferenceItemId == referenceItemId && db.FormatVersionId == formatVersionId).ToList();
            if (refItem.Count == 0)
            {
                return "";
            }

            return refItem[0].Prompt;
        }

        private string GetHelpTextForRefItem(int referenceItemId, int formatVersionId)
        {
            List<ReferenceItem> refItem = new List<Model.ReferenceItem>();
            refItem = _referenceData.ReferenceItems().Where(db => db.ReferenceItemId == referenceItemId && db.FormatVersionId == formatVersionId).ToList();
            if (refItem.Count == 0)
            {
                return "";
            }

            return refItem[0].Help;
        }

        private string GetAdditionalInfoForRefItem(int referenceItemId, int formatVersionId)
        {
            List<ReferenceItem> refItem = new List<Model.ReferenceItem>();
            refItem = _referenceData.ReferenceItems().Where(db => db.ReferenceItemId == referenceItemId && db.FormatVersionId == formatVersionId).ToList();
            if (refItem.Count == 0)
            {
                return "";
            }

            // Additional information is stored as a tip id on the item and resolved through
            // GetTipText, including its fallback.
            return GetTipText(refItem[0].AdditionalInfoId, formatVersionId);
        }

        /// <summary>
        /// Resolves a tip's text for a format. If no tip has this id for the format, it falls back
        /// to the first tip with the id in any format.
        /// </summary>
        private string GetTipText(int tipId, int formatVersionId)
        {
            List<ReferenceTip> refTip = new List<Model.ReferenceTip>();
            refTip = _referenceData.ReferenceTips().Where(db => db.TipId == tipId && db.FormatVersionId == formatVersionId).ToList();
            if (refTip.Count == 0)
            {
                //check default tips
                refTip = _referenceData.ReferenceTips().Where(db => db.TipId == tipId).ToList();
                if (refTip.Count == 0)
                {
                    return "";
                }
                else if (refTip[0].TipId == (int)Enums.ReferenceTip.minimumLange)
                {
                    return "";
                }
                else
                {
                    return refTip[0].Text;
                }
            }
            else if (refTip[0].TipId == (int)Enums.ReferenceTip.minimumLange)
            {
                return "";
            }
            else
            {
                return refTip[0].Text;
            }
        }

        /// <summary>
        /// Question lookups match on both question id and format, with no fallback across formats.
        /// A miss gives "".
        /// </summary>
        private string GetPromptTextForReferenceQuestion(int referenceQuestionId, int formatVersionId)
        {
            List<ReferenceQuestion> refQuestion = new List<Model.ReferenceQuestion>();
            refQuestion = _referenceData.ReferenceQuestions().Where(db => db.ReferenceQuestionId == referenceQuestionId && db.FormatVersionId == formatVersionId).ToList();
            if (refQuestion.Count == 0)
            {
                return "";
            }

            return refQuestion[0].Prompt;
        }

        private string GetHelpTextForReferenceQuestion(int referenceQuestionId, int formatVersionId)
        {
            List<ReferenceQuestion> refQuestion = new List<Model.ReferenceQuestion>();
            refQuestion = _referenceData.ReferenceQuestions().Where(db => db.ReferenceQuestionId == referenceQuestionId && db.FormatVersionId == formatVersionId).ToList();
            if (refQuestion.Count == 0)
            {
                return "";
            }

            return refQuestion[0].Help;
        }

        /// <summary>
        /// Literals also match on both id and format, with no fallback. A missing literal leaves
        /// the rule's Data as "".
        /// </summary>
        private string GetLiteralValue(int literalId, int formatVersionId)
        {
            List<ReferenceLiteral> refLiteral = new List<Model.ReferenceLiteral>();
            refLiteral = _referenceData.ReferenceLiterals().Where(db => db.LiteralId == literalId && db.FormatVersionId == formatVersionId).ToList();
            if (refLiteral.Count == 0)
            {
                return "";
            }

            return refLiteral[0].Text;
        }

        /// <summary>
        /// Only the first item matching the id and format is checked. A missing item counts as not
        /// a name maker.
        /// </summary>
        private bool IsNameMaker(int referenceItemId, int formatVersionId)
        {
            List<ReferenceItem> refItem = new List<Model.ReferenceItem>();
            refItem = _referenceData.ReferenceItems().Where(db => db.ReferenceItemId == referenceItemId && db.FormatVersionId == formatVersionId).ToList();
            if (refItem.Count == 0)
            {
                return false;
            }

            // A ReferenceButtonId of 0 or below means the item is not a name maker.
            if (refItem[0].ReferenceButtonId > 0)
            {
                return true;
            }

            return false;
        }
    }
}
