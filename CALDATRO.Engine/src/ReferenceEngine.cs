/*
 * Builds citation Reference objects from an ordered list of reference rules, taking one of three
 * inputs: a filled rule list, JSON keyed by sort order, or a legacy delimited string. Each entry
 * point runs the same pipeline. MarkAllSkips first normalizes question answers and sets IsSkipped
 * from the branch targets. A lazily created ReferenceTypeEngine then supplies the format version
 * and citation type, and the rules are rendered into text with italics tags. The default name and
 * sort key are derived from that text, the rules are serialized back into the legacy string, and
 * SetReferenceData copies rule values onto the reference. Rules are mutated in place throughout,
 * so one list passes through every step.
 */
namespace CALDATRO.Engine
{
    using Newtonsoft.Json;
    using CALDATRO.Model;
    using System;
    using System.Linq;
    using System.Collections.Generic;
    using static CALDATRO.Model.Enums;

    public class ReferenceEngine
    {
        /// <summary>
        /// Created on the first GetTypeEngine call and reused for the life of this instance, so
        /// every lookup uses the rule data given at construction.
        /// </summary>
        private ReferenceTypeEngine _typeEngine;
        /// <summary>
        /// Handed to the ReferenceTypeEngine constructor; it can only be set through this class's
        /// constructor.
        /// </summary>
        private string _ruleData = "";

        public ReferenceEngine(string ruleData = "")
        {
            if (ruleData != "")
            {
                _ruleData = ruleData;
            }
        }

        /// <summary>
        /// Order matters here: FormatVersionID must be set before FormatID and Value are computed,
        /// and Value before DefaultName and OrderByValue, which are both derived from the rendered
        /// text.
        /// </summary>
        public Reference GetReference(Int32 referenceTypeId, List<ReferenceRule> rules)
        {
            Reference item = new Reference();
            // Runs first so that rendering and legacy serialization both see normalized
            // "true"/"false" answers and current skip flags.
            rules = MarkAllSkips(rules);

            var typeEngine = GetTypeEngine();

            item.FormatVersionID = typeEngine.GetFormatVersionIdForReferenceType(referenceTypeId);
            item.FormatID = (int)GetPaperFormatForFormatVersion(item.FormatVersionID);
            item.CitationType = typeEngine.GetCitationTypeForReferenceType(referenceTypeId);
            item.Value = GetReferenceFromRules(item.FormatVersionID, rules);
            item.DefaultName = GetDefaultName(item.Value);
            item.OrderByValue = GetOrderByValue(item.Value, item.FormatVersionID);
            // The legacy string includes every Blank, Question and name rule whether or not it is
            // skipped, so all entered data survives a round trip.
            item.LegacyReferenceData = GetLegacyReferenceData(rules, referenceTypeId, item.FormatID);
            item.PrintOnReferencePage = typeEngine.IsReferenceTypePrintedOnReferencePage(referenceTypeId);
            item.Rules = rules;

            // The rule list is normally non-empty, so SetReferenceData copies from it; an empty
            // list is rebuilt from the legacy string produced just above.
            item = SetReferenceData(item);
            item.ReferenceTypeID = referenceTypeId;

            return item;
        }

        /// <summary>
        /// Fetches the type's rule definitions from the type engine and fills their data from the
        /// JSON, then follows the same pipeline as the list overload.
        /// </summary>
        public Reference GetReference(Int32 referenceTypeId, String jsonData)
        {
            Reference item = new Reference();
            item.ReferenceTypeID = referenceTypeId;

            List<ReferenceRule> rules = this.LoadJsonRules(referenceTypeId, jsonData);
            rules = MarkAllSkips(rules);
            var typeEngine = GetTypeEngine();

            item.FormatVersionID = typeEngine.GetFormatVersionIdForReferenceType(referenceTypeId);
            item.FormatID = (int)GetPaperFormatForFormatVersion(item.FormatVersionID);
            item.CitationType = typeEngine.GetCitationTypeForReferenceType(referenceTypeId);
            item.Value = GetReferenceFromRules(item.FormatVersionID, rules);
            item.DefaultName = GetDefaultName(item.Value);
            item.OrderByValue = GetOrderByValue(item.Value, item.FormatVersionID);
            item.LegacyReferenceData = GetLegacyReferenceData(rules, referenceTypeId, item.FormatID);
            item.PrintOnReferencePage = typeEngine.IsReferenceTypePrintedOnReferencePage(referenceTypeId);
            item.Rules = rules;

            item = SetReferenceData(item);

            return item;
        }

        /// <summary>
        /// A null or empty string returns a blank Reference with no fields set. If the header
        /// yields no type id, the rule list comes back empty and the type-engine lookups run with
        /// id 0.
        /// </summary>
        public Reference GetReference(String legacyReferenceData)
        {
            Reference item = new Reference();

            if (legacyReferenceData == null) { return item; }
            if (legacyReferenceData == "") { return item; }

            item.ReferenceTypeID = GetReferenceTypeIDFromLegacyReferenceData(legacyReferenceData);

            List<ReferenceRule> rules = LoadRulesFromLegacyReferenceData(legacyReferenceData);
            rules = MarkAllSkips(rules);

            var typeEngine = GetTypeEngine();

            item.FormatVersionID = typeEngine.GetFormatVersionIdForReferenceType(item.ReferenceTypeID);
            item.FormatID = (int)GetPaperFormatForFormatVersion(item.FormatVersionID);
            item.CitationType = typeEngine.GetCitationTypeForReferenceType(item.ReferenceTypeID);
            item.Value = GetReferenceFromRules(item.FormatVersionID, rules);
            item.DefaultName = GetDefaultName(item.Value);
            item.OrderByValue = GetOrderByValue(item.Value, item.FormatVersionID);
            item.LegacyReferenceData = GetLegacyReferenceData(rules, item.ReferenceTypeID, item.FormatID);
            item.PrintOnReferencePage = typeEngine.IsReferenceTypePrintedOnReferencePage(item.ReferenceTypeID);
            item.Rules = rules;

            item = SetReferenceData(item);

            return item;
        }

        public List<ReferenceRule> GetRulesForReferenceType(Int32 referenceTypeId)
        {
            return GetTypeEngine().GetRulesForReferenceType(referenceTypeId);
        }

        /// <summary>
        /// Walks the rules in order and applies each non-skipped decision rule's branch to the
        /// rules after it. A rule skipped by an earlier branch is never evaluated. MarkSkips
        /// mutates and returns the same list object, so reassigning refRules does not disturb the
        /// foreach.
        /// </summary>
        public List<ReferenceRule> MarkAllSkips(List<ReferenceRule> refRules)
        {
            int index = 0;

            foreach (ReferenceRule rule in refRules)
            {
                if (rule.ItemType == (int)Enums.ReferenceItemType.Question && !rule.IsSkipped)
                {
                    // Stays false for empty or unrecognised Data, so such questions take the no
                    // branch.
                    bool resultBool = false;
                    switch (rule.Data)
                    {
                        // An empty answer stays empty here; GetLegacyReferenceData later writes it
                        // as "0".
                        case "":
                            rule.Data = "";
                            break;

                        // Both numeric and word forms are rewritten to "true"/"false". Any other
                        // text is left as is and treated as no.
                        case "0":
                        case "false":
                            rule.Data = "false";
                            break;

                        case "1":
                        case "true":
                            resultBool = true;
                            rule.Data = "true";
                            break;
                    }

                    refRules = this.MarkSkips(refRules, index, resultBool);
                }

                // Name rules act as questions when QYNext is set: more than one name selects the
                // yes branch, and one name or none selects the no branch. With QYNext at zero the
                // rule changes no skips.
                if (rule.ItemType == (int)Enums.ReferenceItemType.Names || rule.ItemType == (int)Enums.ReferenceItemType.IdentifierNames)
                {
                    if (!rule.IsSkipped && rule.QYNext > 0)
                    {
                        if (rule.Names.Count > 1)
                        {
                            refRules = this.MarkSkips(refRules, index, true);
                        }
                        else
                        {
                            refRules = this.MarkSkips(refRules, index, false);
                        }
                    }
                }

                index++;
            }

            return refRules;
        }

        /// <summary>
        /// Compares exactly, case-sensitive, against the cleaned text of value. For example, value
        /// "&lt;i&gt;Title&lt;/i&gt;." cleans to "Title.", so name "Title." returns false and
        /// "title." returns true.
        /// </summary>
        public Boolean HasChangedDefaultName(String name, String value)
        {
            Boolean changed = false;

            String defaultName = GetDefaultName(value);
            if (name != defaultName)
            {
                changed = true;
            }

            return changed;
        }

        /// <summary>
        /// Adds one RuleData entry per Blank or Question rule, skipped or not, and one RuleDataName
        /// per name. TextBox rules add nothing. Name parts are truncated on the rule objects
        /// themselves, so the copies and the rules agree.
        /// </summary>
        public Reference SetReferenceData(Reference reference)
        {
            // Rebuilding needs LegacyReferenceData to already hold a valid string; otherwise the
            // list stays empty.
            if (reference.Rules.Count == 0)
            {
                reference.Rules = LoadRulesFromLegacyReferenceData(reference.LegacyReferenceData);
            }

            foreach (ReferenceRule rule in reference.Rules)
            {
                switch (rule.ItemType)
                {
                    case (int)Enums.ReferenceItemType.Blank:
                    case (int)Enums.ReferenceItemType.Question:
                        reference.RuleData.Add(new ReferenceRuleData { ReferenceRuleID = rule.ReferenceRuleId, Value = rule.Data });
                        break;

                    case (int)Enums.ReferenceItemType.Names:
                    case (int)Enums.ReferenceItemType.IdentifierNames:
                        if (rule.Names.Count > 0)
                        {
                            foreach (ReferenceRuleDataName name in rule.Names)
                            {
                                // The length test uses the trimmed text but cuts the untrimmed
                                // text. A 600-character first name becomes its first 499
                                // characters, while a 499-character name padded with spaces is
                                // left alone.
                                if (name.FirstName != null && name.FirstName.Trim().Length > 499)
                                {
                                    name.FirstName = name.FirstName.Substring(0, 499);
                                }
                                if (name.MiddleName != null && name.MiddleName.Trim().Length > 499)
                                {
                                    name.MiddleName = name.MiddleName.Substring(0, 499);
                                }
                                if (name.LastName != null && name.LastName.Trim().Length > 499)
                                {
                                    name.LastName = name.LastName.Substring(0, 499);
                                }
                                if (name.Identifier != null && name.Identifier.Trim().Length > 499)
                                {
                                    name.Identifier = name.Identifier.Substring(0, 499);
                                }

                                reference.RuleDataName.Add(new ReferenceRuleDataName { FirstName = name.FirstName, MiddleName = name.MiddleName, LastName = name.LastName, ReferenceRuleID = rule.ReferenceRuleId, Identifier = name.Identifier });
                            }
                        }
                        break;
                }
            }

            return reference;
        }

        /// <summary>
        /// Expects a JSON object whose property values carry sortOrder, data and names. Each entry
        /// is matched to a rule by SortOrder; an entry that matches no rule leaves refRule null,
        /// and the member access then throws.
        /// </summary>
        private List<ReferenceRule> LoadJsonRules(Int32 referenceTypeId, String jsonData)
        {
            List<ReferenceRule> refRules = GetRulesForReferenceType(referenceTypeId);

            // Assign data values                                  
            dynamic list = JsonConvert.DeserializeObject(jsonData);

            foreach (dynamic jsonRule in list)
            {
                ReferenceRule refRule = refRules.Where(r => r.SortOrder == jsonRule.Value.sortOrder).FirstOrDefault();

                if (refRule.ItemType == (int)Enums.ReferenceItemType.Blank || refRule.ItemType == (int)Enums.ReferenceItemType.Question)
                {
                    // Stores the string form of the JSON value, so a JSON true arrives as "True",
                    // which is not one of the forms MarkAllSkips normalizes.
                    refRule.Data = jsonRule.Value.data.ToString();
                }
                else if (refRule.ItemType == (int)Enums.ReferenceItemType.Names || refRule.ItemType == (int)Enums.ReferenceItemType.IdentifierNames)
                {
                    if (jsonRule.Value.names.Count > 0)
                    {
                        foreach (dynamic name in jsonRule.Value.names)
                        {
                            string firstName = name.FirstName;
                            string middleName = name.MiddleName;
                            string lastName = name.LastName;
                            string identifier = name.Identifier;
                            // A name is kept only if its first, middle or last part is non-empty;
                            // an identifier alone does not add a name. Kept names are appended to
                            // any names the rule already had.
                            if (firstName.Length > 0 || middleName.Length > 0 || lastName.Length > 0)
                            {
                                ReferenceRuleDataName item = new ReferenceRuleDataName();
                                item.FirstName = name.FirstName;
                                item.MiddleName = name.MiddleName;
                                item.LastName = name.LastName;
                                item.Identifier = name.Identifier;
                                refRule.Names.Add(item);
                            }
                        }
                    }
                }
            }

            return refRules;
        }

        /// <summary>
        /// A true result applies the yes targets (QYNext, QYTo, QYThen) and false applies the no
        /// targets (QN*). Because the yes path checks result against isYes, which is always true,
        /// it runs whenever result is true.
        /// </summary>
        private List<ReferenceRule> MarkSkips(List<ReferenceRule> refRules, Int32 currentStep, Boolean result)
        {
            Boolean isYes = true;

            // Clears skip flags from the decision rule up to, but not including, the last rule, so
            // this decision re-decides everything after it.
            for (int i = currentStep; i < refRules.Count - 1; i++)
            {
                refRules[i].IsSkipped = false;
            }

            int index = currentStep;
            // The search for branch targets starts at the rule just after the decision rule.
            currentStep++;
            if (result == true)                         // YES result
            {
                if (result == isYes)
                {
                    refRules = this.MarkSkipsForRules(refRules, currentStep, refRules[index].QYNext, refRules[index].QYTo, refRules[index].QYThen);
                }
            }
            else                                        // NO result
            {
                refRules = this.MarkSkipsForRules(refRules, currentStep, refRules[index].QNNext, refRules[index].QNTo, refRules[index].QNThen);
            }

            return refRules;
        }

        /// <summary>
        /// Scans forward for three rule ids in order: next, to, then. Rules passed while seeking
        /// next are skipped, rules passed while seeking to are kept, and rules passed while seeking
        /// then are skipped; each found target is left as cleared. Example: ids after the decision
        /// are 10, 11, 12, 13, 14 with targets 11, 13, 14. Rule 10 is skipped, 12 is kept, and the
        /// scan stops on 14.
        /// </summary>
        private List<ReferenceRule> MarkSkipsForRules(List<ReferenceRule> refRules, Int32 currentStep, Int32 nextId, Int32 toId, Int32 thenId)
        {
            List<Int32> rulesToFind = new List<Int32>();
            rulesToFind.Add(nextId);
            rulesToFind.Add(toId);
            rulesToFind.Add(thenId);

            int rulesToFindIndex = 0;
            while (rulesToFindIndex < 3)
            {
                // Running off the end means at least one target id was not found after the
                // decision rule.
                if (currentStep == refRules.Count)
                {
                    throw new Exception("Incomplete Reference Data");
                }

                if (refRules[currentStep].ReferenceRuleId != rulesToFind[rulesToFindIndex])
                {
                    Boolean markThis = true;
                    // Index 1 means the scan is between next and to, which is the span this branch
                    // prints.
                    if (rulesToFindIndex == 1)                  // This is the TO
                    {
                        markThis = false;
                    }

                    refRules[currentStep].IsSkipped = markThis;
                    currentStep++;
                }
                else
                {
                    // Found the next item in this set, now look for the next skip indicator
                    rulesToFindIndex++;

                    // Now look for any duplicates, we already have this rule in the next/to logic
                    if (rulesToFindIndex > 0 && rulesToFindIndex < 3)
                    {
                        // Look for duplicate rule ids
                        if (rulesToFind[rulesToFindIndex] == rulesToFind[rulesToFindIndex - 1])
                        {
                            while (rulesToFind[rulesToFindIndex] == rulesToFind[rulesToFindIndex - 1])
                            {
                                rulesToFindIndex++;
                                if (rulesToFindIndex > 2)
                                {
                                    break;
                                }
                            }
                        }
                        currentStep++;
                    }
                }
            }

            return refRules;
        }

        /// <summary>
        /// Concatenates the data of Blank, TextBox, Names and IdentifierNames rules; Question rules
        /// add no text. Italics are toggled for every such rule, even skipped or unprinted ones, so
        /// the italic state follows the full rule sequence.
        /// </summary>
        private String GetReferenceFromRules(Int32 formatVersionId, List<ReferenceRule> rules)
        {
            string reference = "";
            Boolean italics = false;
            SpecialTreatmentEngine stEngine = new SpecialTreatmentEngine();

            foreach (ReferenceRule rule in rules)
            {
                switch (rule.ItemType)
                {
                    case (int)Enums.ReferenceItemType.Blank:
                    case (int)Enums.ReferenceItemType.TextBox:
                    case (int)Enums.ReferenceItemType.Names:
                    case (int)Enums.ReferenceItemType.IdentifierNames:
                        reference = ToggleItalics(reference, ref italics, rule);

                        if (!rule.IsSkipped && rule.PrintInRef)
                        {
                            // Rules with a special treatment id are rendered by
                            // SpecialTreatmentEngine for this format version instead of using
                            // their raw Data.
                            if (rule.SpecialTxId > 0)
                            {
                                reference = reference + stEngine.RunSpecialTx(rule, (PaperFormatVersion)formatVersionId);
                            }
                            else
                            {
                                Boolean accepted = this.UsePeriodHere(reference, rule.Data);
                                if (accepted)
                                {
                                    reference = reference + rule.Data;
                                }
                            }
                        }

                        break;
                }
            }

            // A toggle that opens and closes italics with nothing printed between leaves an empty
            // pair, which is removed here. The section sign is stored as an entity, and
            // GetDefaultName turns it back into the sign.
            reference = reference.Replace("<i></i>", "");
            reference = reference.Replace("§", "&#167;");

            return reference.Trim();
        }

        /// <summary>
        /// Writes a header, "*" + formatId + "," + referenceTypeId, then one record per rule: a
        /// code, the DOC separator, ItemTypeId, DOC, the data, DOC, then REC. For example, format
        /// 3, type 42 and a Blank rule with ItemTypeId 7 and data "Smith" gives "*3,42" + REC + "1"
        /// + DOC + "7" + DOC + "Smith" + DOC + REC. TextBox rules are not written.
        /// </summary>
        private String GetLegacyReferenceData(List<ReferenceRule> rules, Int32 referenceTypeId, Int32 formatId)
        {
            string legacyReferenceData = "";

            string DOC_SEPARATOR = "CALDATRO_DOC_SEP";
            string REC_SEPARATOR = "CALDATRO_REC_SEP";
            string NAME_SEPARATOR_OLD = "~";

            string values = "";

            legacyReferenceData = "*" + formatId + "," + referenceTypeId.ToString() + REC_SEPARATOR;

            foreach (ReferenceRule r in rules)
            {
                switch (r.ItemType)
                {
                    case (int)Enums.ReferenceItemType.Blank:
                        legacyReferenceData = legacyReferenceData + "1" + DOC_SEPARATOR + r.ItemTypeId + DOC_SEPARATOR + r.Data + DOC_SEPARATOR + REC_SEPARATOR;
                        break;

                    case (int)Enums.ReferenceItemType.Question:
                        string temp = "";
                        // Empty maps to "0", and "1" and "0" pass through. Other text goes through
                        // Convert.ToBoolean, so "true" becomes "1" and "false" becomes "0", while
                        // any other value throws FormatException.
                        if (r.Data.Trim() == "")
                        {
                            temp = "0";
                        }
                        else if (r.Data == "1")
                        {
                            temp = "1";
                        }
                        else if (r.Data == "0")
                        {
                            temp = "0";
                        }
                        else
                        {
                            temp = Convert.ToInt32(Convert.ToBoolean(r.Data)).ToString();
                        }
                        legacyReferenceData = legacyReferenceData + "2" + DOC_SEPARATOR + r.ItemTypeId + DOC_SEPARATOR + temp + DOC_SEPARATOR + REC_SEPARATOR;
                        break;

                    // Name records share the leading "1" with Blank records; the reader looks them
                    // up by ItemTypeId among Blank, Names and IdentifierNames rules. Each name is
                    // written as trimmed parts, each followed by "~". Two names, Ann/-/Lee and
                    // Bo/J/Kim, give "Ann~~Lee~Bo~J~Kim~".
                    case (int)Enums.ReferenceItemType.Names:
                        values = "";
                        foreach (ReferenceRuleDataName d in r.Names)
                        {
                            values = values + d.FirstName.Trim() + NAME_SEPARATOR_OLD + d.MiddleName.Trim() + NAME_SEPARATOR_OLD + d.LastName.Trim() + NAME_SEPARATOR_OLD;
                        }
                        legacyReferenceData = legacyReferenceData + "1" + DOC_SEPARATOR + r.ItemTypeId + DOC_SEPARATOR + values + DOC_SEPARATOR + REC_SEPARATOR;
                        break;

                    // Same as Names but with a fourth part per name, the identifier, which
                    // GetIdentifierNameMakerDataFromSquiggles reads back in groups of four.
                    case (int)Enums.ReferenceItemType.IdentifierNames:
                        values = "";
                        foreach (ReferenceRuleDataName d in r.Names)
                        {
                            values = values + d.FirstName.Trim() + NAME_SEPARATOR_OLD + d.MiddleName.Trim() + NAME_SEPARATOR_OLD + d.LastName.Trim() + NAME_SEPARATOR_OLD + d.Identifier.Trim() + NAME_SEPARATOR_OLD;
                        }
                        legacyReferenceData = legacyReferenceData + "1" + DOC_SEPARATOR + r.ItemTypeId + DOC_SEPARATOR + values + DOC_SEPARATOR + REC_SEPARATOR;
                        break;
                }
            }

            return legacyReferenceData;
        }

        /// <summary>
        /// A formatted rule closes italics if they are open, and an unformatted rule opens them if
        /// they are closed, so unformatted text is the italic kind. Example: an unformatted rule
        /// followed by a formatted one yields "&lt;i&gt;" + first data + "&lt;/i&gt;" + second
        /// data.
        /// </summary>
        private String ToggleItalics(String reference, ref Boolean currentStatus, ReferenceRule rule)
        {
            Boolean isItalicOn = true;
            Boolean isItalicOff = false;

            Boolean isFormatted = rule.IsFormatted;

            if (isFormatted == isItalicOn)
            {
                // Turn OFF
                if (currentStatus == isItalicOn)
                {
                    reference = reference + "</i>";
                }
                currentStatus = isItalicOff;
            }
            else
            {
                // Turn ON
                if (currentStatus != isItalicOn)
                {
                    reference = reference + "<i>";
                }
                currentStatus = isItalicOn;
            }

            return reference;
        }

        // Determine if this item's default or a next step wants to put down a period
        // But don't replace any exisiting punchuation mark that already might have ended the reference so far
        private Boolean UsePeriodHere(String reference, String next)
        {
            Boolean accepted = true;

            if (next == ".")
            {
                // Tags are removed first so a period after "<i>Why?</i>" is still seen as
                // following "?".
                string period = reference.Replace("<i>", "");
                period = period.Replace("</i>", "");

                if (period.EndsWith("."))
                {
                    accepted = false;
                }
                else if (period.EndsWith("!"))
                {
                    accepted = false;
                }
                else if (period.EndsWith("?"))
                {
                    accepted = false;
                }
            }

            return accepted;
        }

        /// <summary>
        /// Turns rendered text into plain text by stripping italics tags, double quotes and both
        /// escaped and literal angle brackets, restoring the section sign, trimming and capping at
        /// 1000 characters. Example: "&lt;i&gt;Book &amp;lt;x&amp;gt;&lt;/i&gt; &amp;#167; 2."
        /// becomes "Book x § 2.".
        /// </summary>
        private String GetDefaultName(String referenceValue)
        {
            string defName = referenceValue.Replace("<i>", "");
            defName = defName.Replace("</i>", "");
            defName = defName.Replace(Convert.ToChar(34).ToString(), "");
            defName = defName.Replace("&lt;", "");
            defName = defName.Replace("&gt;", "");
            defName = defName.Replace("<", "");
            defName = defName.Replace(">", "");
            defName = defName.Replace("&#167;", "§");
            defName = defName.Trim();

            if (defName.Trim().Length > 1000)
            {
                defName = defName.Substring(0, 1000);
            }


            return defName;
        }

        /// <summary>
        /// Any version not listed maps to None, and the callers store that enum's integer value as
        /// FormatID.
        /// </summary>
        private PaperFormatType GetPaperFormatForFormatVersion(Int32 formatVersionId)
        {
            PaperFormatType result = PaperFormatType.None;

            switch (formatVersionId)
            {
                case (int)PaperFormatVersion.Abd4Paper:
                case (int)PaperFormatVersion.Abd4Online:
                    result = PaperFormatType.Abd4Legacy;
                    break;
                case (int)PaperFormatVersion.Abd5:
                    result = PaperFormatType.Abd5;
                    break;

                case (int)PaperFormatVersion.ApaPaper:
                case (int)PaperFormatVersion.ApaOnline:
                    result = PaperFormatType.Apa;
                    break;
            }

            return result;
        }

        /// <summary>
        /// Removes italics tags, square brackets and straight and curly double quotes. For Abd5
        /// only, it also drops a leading upper-case article.
        /// </summary>
        private String GetOrderByValue(String referenceValue, Int32 formatVersionId)
        {
            string orderBy = referenceValue;

            orderBy = orderBy.Replace("<i>", "");
            orderBy = orderBy.Replace("</i>", "");
            orderBy = orderBy.Replace("[", "");
            orderBy = orderBy.Replace("]", "");
            orderBy = orderBy.Replace(Convert.ToChar(34).ToString(), "");
            orderBy = orderBy.Replace("“", "");
            orderBy = orderBy.Replace("”", "");

            // Needs to be different based on format version
            if (formatVersionId == (int)PaperFormatVersion.Abd5)
            {
                // The checks run in sequence and are case-sensitive: "THE BOOK" becomes "BOOK",
                // while "The Book" is unchanged.
                if (orderBy.StartsWith("A "))
                {
                    orderBy = orderBy.Substring(2, orderBy.Length - 2);
                }
                if (orderBy.StartsWith("AN "))
                {
                    orderBy = orderBy.Substring(3, orderBy.Length - 3);
                }
                if (orderBy.StartsWith("THE "))
                {
                    orderBy = orderBy.Substring(4, orderBy.Length - 4);
                }
            }

            return orderBy;
        }

        /// <summary>
        /// Rebuilds rule data from a legacy string. A header with no usable type id returns an
        /// empty list, and an id the type engine does not know throws. Otherwise fresh rule
        /// definitions are fetched and filled record by record; records whose code is neither Blank
        /// nor Question are ignored.
        /// </summary>
        private List<ReferenceRule> LoadRulesFromLegacyReferenceData(String legacyReferenceData)
        {
            string DOC_SEPARATOR = "CALDATRO_DOC_SEP";
            string REC_SEPARATOR = "CALDATRO_REC_SEP";
            List<ReferenceRule> refRules = new List<ReferenceRule>();
            int referenceTypeId = GetReferenceTypeIDFromLegacyReferenceData(legacyReferenceData);

            if (referenceTypeId > 0)
            {
                ReferenceType refType = new ReferenceType();
                var typeEngine = GetTypeEngine();

                refType = typeEngine.GetReferenceType(referenceTypeId);
                if (refType == null) { throw new Exception("Invalid Reference Type"); }

                refRules = GetRulesForReferenceType(referenceTypeId);

                // Splitting on REC puts the header first, which is then dropped. List.Remove
                // deletes only the first empty entry, the one produced by the trailing separator.
                List<string> args = legacyReferenceData.Split(new string[] { REC_SEPARATOR }, StringSplitOptions.None).ToList<string>();
                args.RemoveAt(0);
                args.Remove("");

                foreach (string arg in args)
                {
                    // Each record must be a one-character code followed by the DOC separator. A
                    // multi-character code fails this check, and a record shorter than nine
                    // characters makes Substring throw.
                    if (arg.Substring(1, 8) != "CALDATRO") { throw new Exception("Incomplete Reference Data"); }

                    // Splitting "1", DOC, "7", DOC, "Smith", DOC gives "1", "7", "Smith", "".
                    // Removing the first empty entry keeps three items even when the data itself
                    // is empty, because then the empty data is removed and the trailing empty
                    // entry stays as items[2].
                    List<string> items = arg.Split(new string[] { DOC_SEPARATOR }, StringSplitOptions.None).ToList<string>();
                    items.Remove("");

                    var r = new ReferenceRule();
                    int itemType = Convert.ToInt32(items[0]);
                    int itemTypeId = Convert.ToInt32(items[1]);
                    String itemData = items[2];

                    switch (itemType)
                    {
                        case (int)Enums.ReferenceItemType.Blank:
                            // Blank-coded records are matched by ItemTypeId across Blank, Names
                            // and IdentifierNames rules; the first match wins, and a record with
                            // no match is dropped.
                            r = refRules.Where(x => new int[] { (int)Enums.ReferenceItemType.Blank, (int)Enums.ReferenceItemType.Names, (int)Enums.ReferenceItemType.IdentifierNames }.Contains(x.ItemType) && x.ItemTypeId == itemTypeId).FirstOrDefault();
                            if (r != null)
                            {
                                switch (r.ItemType)
                                {
                                    case (int)Enums.ReferenceItemType.Blank:
                                        r.Data = itemData.Trim();
                                        break;
                                    case (int)Enums.ReferenceItemType.Names:
                                        r.Names = GetNameMakerDataFromSquiggles(itemData.Trim());
                                        break;
                                    case (int)Enums.ReferenceItemType.IdentifierNames:
                                        r.Names = GetIdentifierNameMakerDataFromSquiggles(itemData.Trim());
                                        break;
                                }
                            }
                            break;

                        case (int)Enums.ReferenceItemType.Question:
                            r = refRules.Where(x => x.ItemType == (int)Enums.ReferenceItemType.Question && x.ItemTypeId == itemTypeId).FirstOrDefault();
                            if (r != null)
                            {
                                int boolInt;
                                // Empty or "NaN" counts as 0, and other non-integer text throws.
                                // Any non-zero integer becomes "true" and zero becomes "false".
                                if (itemData == "" || itemData == "NaN")
                                {
                                    boolInt = 0;
                                }
                                else if (!int.TryParse(itemData, out boolInt))
                                {
                                    throw new Exception("Incomplete Reference Data");
                                }

                                r.Data = Convert.ToBoolean(boolInt).ToString().ToLower();
                            }
                            break;
                    }
                }
            }

            return refRules;
        }

        /// <summary>
        /// Reads the text between the first comma and the earlier of the two separators. For
        /// example, "*3,42" + REC gives "42", so 42. Text that does not parse yields 0, as does a
        /// string missing the comma.
        /// </summary>
        private Int32 GetReferenceTypeIDFromLegacyReferenceData(String legacyReferenceData)
        {
            int refTypeID = 0;

            if (legacyReferenceData == null) { return 0; }
            if (legacyReferenceData == "") { return 0; }

            int commaLocation = legacyReferenceData.IndexOf(",");
            int firstDocSeparatorLocation = legacyReferenceData.IndexOf("CALDATRO_DOC_SEP");
            int firstRecSeparatorLocation = legacyReferenceData.IndexOf("CALDATRO_REC_SEP");
            if (firstDocSeparatorLocation < firstRecSeparatorLocation) { firstRecSeparatorLocation = firstDocSeparatorLocation; }

            if (commaLocation == -1 || firstRecSeparatorLocation == -1) { return 0; }

            Int32.TryParse(legacyReferenceData.Substring(commaLocation + 1, firstRecSeparatorLocation - (commaLocation + 1)), out refTypeID);

            return refTypeID;
        }

        /// <summary>
        /// Splits on "~" and takes names in groups of three. The trailing "~" adds one empty piece,
        /// which integer division discards: "Ann~~Lee~Bo~J~Kim~" splits into 7 pieces and gives 2
        /// names, with empty identifiers.
        /// </summary>
        private List<ReferenceRuleDataName> GetNameMakerDataFromSquiggles(String squiggles)
        {
            List<ReferenceRuleDataName> names = new List<ReferenceRuleDataName>();
            List<string> args = squiggles.Split(new string[] { "~" }, StringSplitOptions.None).ToList<string>();
            int recordCount = args.Count / 3;
            int i = 0;
            int firstName = 0;
            int middleName = 1;
            int lastName = 2;

            if (recordCount == 0)
            {
                return names;
            }

            while (i < recordCount)
            {
                names.Add(new ReferenceRuleDataName { FirstName = args[firstName], MiddleName = args[middleName], LastName = args[lastName], Identifier = "" });
                firstName = firstName + 3;
                middleName = middleName + 3;
                lastName = lastName + 3;
                i++;
            }

            return names;
        }

        /// <summary>
        /// Works like the three-part reader but with four parts per name: "Ann~~Lee~X1~" splits
        /// into 5 pieces and gives 1 name with identifier "X1".
        /// </summary>
        private List<ReferenceRuleDataName> GetIdentifierNameMakerDataFromSquiggles(String squiggles)
        {
            List<ReferenceRuleDataName> names = new List<ReferenceRuleDataName>();
            List<string> args = squiggles.Split(new string[] { "~" }, StringSplitOptions.None).ToList<string>();
            int recordCount = args.Count / 4;

            if (recordCount == 0)
            {
                return names;
            }

            int i = 0;
            int firstName = 0;
            int middleName = 1;
            int lastName = 2;
            int identifier = 3;

            while (i < recordCount)
            {
                names.Add(new ReferenceRuleDataName { FirstName = args[firstName], MiddleName = args[middleName], LastName = args[lastName], Identifier = args[identifier] });
                firstName = firstName + 4;
                middleName = middleName + 4;
                lastName = lastName + 4;
                identifier = identifier + 4;
                i++;
            }

            return names;
        }

        private ReferenceTypeEngine GetTypeEngine()
        {
            if (_typeEngine == null)
            {
                _typeEngine = new ReferenceTypeEngine(_ruleData);
            }

            return _typeEngine;
        }
    }
}
