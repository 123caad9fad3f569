/*
 * Citation storage by integer id, plus deletes and queries across a whole paper. The sync members
 * list unsynced rows per customer, then address rows by string uniqueId rather than by the integer
 * id.
 */
using System.Collections.Generic;
using CALDATRO.Model;

namespace CALDATRO.Client.Repositories
{
    public interface IPaperCitationRepository
    {
        Citation Insert(Citation entity);

        void Update(Citation entity);

        void Delete(int id);

        Citation Get(int id);

        List<Citation> GetCitationsForPaper(int localPaperId);

        void DeleteByPaperAndReference(int localPaperId, int localReferenceId);

        void DeleteByPaper(int localPaperId);

        List<Citation> GetUnsynced(int customerId);

        void MarkAsSynced(string uniqueId, string newGuid);

        void MarkSyncAttempted(string uniqueId);

        List<Citation> All(bool includeDeleted = false);
    }
}
