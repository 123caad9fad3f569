/*
 * Offers only All, whose includeDeleted flag defaults to false.
 */
using System.Collections.Generic;
using CALDATRO.Model;

namespace CALDATRO.Client.Repositories
{
    public interface ILegacyReferenceRepository
    {
        List<Reference> All(bool includeDeleted = false);
    }
}
