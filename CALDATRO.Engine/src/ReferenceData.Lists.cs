/*
 * Supplies reference questions, types, items and literals for IReferenceData. Each request goes to
 * the one ExternalReferenceData instance that is created with this object and kept for its
 * lifetime.
 */
using CALDATRO.Model;
using System.Collections.Generic;
using CALDATRO.Engine;

public partial class ReferenceData : IReferenceData
{
    private ExternalReferenceData _lists = new ExternalReferenceData("");

    public List<ReferenceQuestion> ReferenceQuestions()
    {
        return _lists.ReferenceQuestions();
    }

    public List<ReferenceType> ReferenceTypes()
    {
        return _lists.ReferenceTypes();
    }

    public List<ReferenceItem> ReferenceItems()
    {
        return _lists.ReferenceItems();
    }

    public List<ReferenceLiteral> ReferenceLiterals()
    {
        return _lists.ReferenceLiterals();
    }
}
