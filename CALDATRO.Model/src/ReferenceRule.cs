/*
 * Rules tied to a reference type and format version, the answers stored against rules, and the
 * names stored against rules. Answers are kept as text. ReferenceRule.Data and
 * ReferenceRuleData.Value are both read as yes, no or unanswered through the shared ToBool helper,
 * so the two classes agree on what counts as true.
 */
using System;
using System.Collections.Generic;

namespace CALDATRO.Model
{
    public class ReferenceRule
    {
        public int ReferenceRuleId { get; set; }

        public int ReferenceTypeId { get; set; }

        public int FormatVersionId { get; set; }

        public int ItemType { get; set; }

        public int ItemTypeId { get; set; }

        public int SortOrder { get; set; }

        public int QYNext { get; set; }

        public int QYTo { get; set; }

        public int QYThen { get; set; }

        public int QNNext { get; set; }

        public int QNTo { get; set; }

        public int QNThen { get; set; }

        public Boolean IsFormatted { get; set; }

        public int SpecialTxId { get; set; }

        public Boolean PrintInRef { get; set; }

        public Boolean CitationID1 { get; set; }

        public Boolean CitationID2 { get; set; }

        public Boolean CitationIDQ { get; set; }

        public Boolean CitationIDY1 { get; set; }

        public Boolean CitationIDN1 { get; set; }

        public Boolean CitationDate { get; set; }

        public int CitationSpecialTxId { get; set; }

        public Boolean CitationIDY2 { get; set; }

        public Boolean CitationIDN2 { get; set; }

        public Boolean CitationDateQ { get; set; }

        public Boolean CitationDateY { get; set; }

        public Boolean CitationDateN { get; set; }

        public Boolean IsDuplicate { get; set; }

        public Boolean IsSkipped { get; set; }

        //wizard

        public String Data { get; set; }

        public Boolean? DataBool
        {
            get
            {
                // Parsed from Data again on every read, so it always follows the current Data.
                return ToBool(Data);
            }
        }

        // a question's answer is stored as "1"/"0" (or "true"/"false"); no answer is null
        internal static Boolean? ToBool(String answer)
        {
            // An empty string counts as unanswered, the same as null.
            if (String.IsNullOrEmpty(answer))
            {
                return null;
            }

            // Anything other than "1" or a "true" in any letter case is false. "TRUE" gives true,
            // while "0", "yes" or " 1" give false.
            return answer == "1" || answer.Equals("true", StringComparison.OrdinalIgnoreCase);
        }

        public String PromptText { get; set; }

        public String HelpText { get; set; }

        public String TipText { get; set; }

        public String AdditionalInformation { get; set; }

        public Boolean IsVisible { get; set; }

        /// <summary>
        /// There is no constructor, so this list and the text properties stay null until assigned.
        /// </summary>
        public List<ReferenceRuleDataName> Names { get; set; }
    }

    public class ReferenceRuleData
    {
        public int ReferenceDataID { get; set; }

        public int LocalReferenceDataID { get; set; }

        public int LocalReferenceID { get; set; }

        public int ReferenceRuleID { get; set; }

        public String Value { get; set; }

        public Boolean? ValueBool
        {
            get
            {
                // Uses the same parsing as ReferenceRule.DataBool, so a stored "1" reads as true
                // in both places.
                return ReferenceRule.ToBool(Value);
            }
        }
    }

    public class ReferenceRuleDataName
    {
        public int ReferenceDataNameID { get; set; }

        public int LocalReferenceDataNameID { get; set; }

        public int LocalReferenceID { get; set; }

        public int ReferenceRuleID { get; set; }

        /// <summary>
        /// The four name parts start as empty strings, so a new name has no null parts.
        /// </summary>
        public String FirstName { get; set; } = "";

        public String MiddleName { get; set; } = "";

        public String LastName { get; set; } = "";

        public String Identifier { get; set; } = "";
    }
}
