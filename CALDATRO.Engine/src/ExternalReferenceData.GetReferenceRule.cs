/*
 * Builds a ReferenceRule from a flat list of values by copying each argument into the property of
 * the same meaning, with no checks or conversions.
 */
using CALDATRO.Model;
namespace CALDATRO.Engine
{
    public partial class ExternalReferenceData : IReferenceData
    {
        /// <summary>
        /// With no access modifier this member is private, so only code inside the
        /// ExternalReferenceData partial class can call it. Many neighbouring parameters share the
        /// type int or bool, so callers must keep the exact positional order: swapping two of them
        /// still compiles but fills the wrong properties.
        /// </summary>
        ReferenceRule GetReferenceRule(int refRuleId, int refTypeId, int itemType, int itemTypeId, int sortOrder, int qyNext, int qyTo, 
            int qyThen, int qnNext, int qnTo, int qnThen, bool isFormatted, int specialTxId, bool printInRef, bool citationID1, bool citationID2, 
            bool citationIDQ, bool citationIDY1, bool citationIDN1, bool citationDate, int citationSpecialTxId, bool citationIDY2, 
            bool citationIDN2, bool citationDateQ, bool citationDateY, bool citationDateN, bool isDuplicate, bool isSkipped)
        {
            // The object initializer assigns values unchanged, so a call starting
            // GetReferenceRule(5, 2, ...) yields ReferenceRuleId 5 and ReferenceTypeId 2. Any
            // ReferenceRule property not listed keeps its default value.
            return new ReferenceRule
            {
                ReferenceRuleId = refRuleId,
                ReferenceTypeId = refTypeId,
                ItemType = itemType,
                ItemTypeId = itemTypeId,
                SortOrder = sortOrder,
                QYNext = qyNext,
                QYTo = qyTo,
                QYThen = qyThen,
                QNNext = qnNext,
                QNTo = qnTo,
                QNThen = qnThen,
                IsFormatted = isFormatted,
                SpecialTxId = specialTxId,
                PrintInRef = printInRef,
                CitationID1 = citationID1,
                CitationID2 = citationID2,
                CitationIDQ = citationIDQ,
                CitationIDY1 = citationIDY1,
                CitationIDN1 = citationIDN1,
                CitationDate = citationDate,
                CitationSpecialTxId = citationSpecialTxId,
                CitationIDY2 = citationIDY2,
                CitationIDN2 = citationIDN2,
                CitationDateQ = citationDateQ,
                CitationDateY = citationDateY,
                CitationDateN = citationDateN,
                IsDuplicate = isDuplicate,
                IsSkipped = isSkipped
            };
        }
    }
}
