using CALDATRO.Model;
using System.Collections.Generic;

namespace CALDATRO.Engine
{
    public partial class ExternalReferenceData : IReferenceData
    {
        /// <summary>
        /// Get all set of reference rules.
        /// </summary>
        /// <returns></returns>
        public List<ReferenceRule> ReferenceRules()
        {
            // Returns the stored _rules list itself, not a copy, so changes made by callers
            // persist.
            return _rules;
        }

    }
}
