using CALDATRO.Model;
using System.Collections.Generic;

namespace CALDATRO.Engine
{
    /// <summary>
    /// Source of the fixed lookup lists that reference building works from. Each method returns a
    /// whole list; ReferenceData reads rules from an embedded file and passes the other lists
    /// through.
    /// </summary>
    public interface IReferenceData
    {
        /// <summary>
        /// Returns a list of reference types
        /// </summary>
        List<ReferenceType> ReferenceTypes();

        /// <summary>
        /// Returns a list of reference rules
        /// </summary>
        List<ReferenceRule> ReferenceRules();

        /// <summary>
        /// Returns a list of reference questions
        /// </summary>
        List<ReferenceQuestion> ReferenceQuestions();

        /// <summary>
        /// Returns a list of reference literals
        /// </summary>
        List<ReferenceLiteral> ReferenceLiterals();

        /// <summary>
        /// Returns a list of reference tips
        /// </summary>
        List<ReferenceTip> ReferenceTips();

        /// <summary>
        /// Returns a list of reference items
        /// </summary>
        List<ReferenceItem> ReferenceItems();
    }
}
