/*
 * Reference storage with two Get overloads, by integer id or by string uniqueId, and two All
 * overloads, where All() binds to the bool one and All(7) to customerId.
 * GetRecentlyUsedReferenceTypes returns Reference rows, not ReferenceType.
 */
using System.Collections.Generic;
using CALDATRO.Model;

namespace CALDATRO.Client.Repositories
{
    public interface IReferenceRepository
    {
        Reference Get(int id);

        Reference Get(string uniqueId);

        Reference Insert(Reference entity);

        void Update(Reference entity);

        void Delete(int id);

        List<Reference> All(int customerId);

        List<Reference> All(bool includeDeleted = false);

        List<Reference> GetRecentlyUsedReferenceTypes(int formatVersionId);

        void UpdateUniqueID(int id, string uniqueid);

        List<Reference> GetUnsynced(int customerId);

        void MarkAsSynced(string uniqueId, string newGuid);

        void MarkSyncAttempted(string uniqueId);
    }
}
