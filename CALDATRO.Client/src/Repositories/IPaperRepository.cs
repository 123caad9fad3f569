/*
 * Paper storage by integer id, with sync members keyed by string uniqueId. All() and All(true)
 * bind to the bool overload, while All(5) binds to the customerId overload because an int argument
 * matches int exactly.
 */
using System;
using System.Collections.Generic;
using CALDATRO.Model;

namespace CALDATRO.Client.Repositories
{
    public interface IPaperRepository
    {
        Paper Get(int id);

        Paper Insert(Paper entity);

        void Update(Paper entity);

        void Delete(int id);

        List<Paper> All(int customerId);

        List<Paper> All(bool includeDeleted = false);

        void MarkPaperOpened(int id, DateTime openDate);

        List<Paper> GetUnsynced(int customerId);

        List<Paper> GetPapersByReference(int localReferenceId);

        void MarkAsSynced(string uniqueId, string newGuid);

        void MarkSyncAttempted(string uniqueId);
    }
}
