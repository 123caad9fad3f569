/*
 * Links references to papers: every member that picks out one row needs both localPaperId and
 * localReferenceId, as no single id is accepted. Sync members list rows per customer and then
 * address them by string uniqueId.
 */
using System.Collections.Generic;
using CALDATRO.Model;

namespace CALDATRO.Client.Repositories
{
    public interface IPaperReferenceRepository
    {
        Reference Insert(Reference entity);

        void Update(Reference entity);

        void Delete(int localPaperId, int localReferenceId);

        void DeleteByPaper(int localPaperId);

        List<Reference> GetReferencesForPaper(int localPaperId);

        Reference GetByPaperAndReference(int localPaperId, int localReferenceId);

        List<Reference> GetUnsynced(int customerId);

        void MarkAsSynced(string uniqueId, string newGuid);

        void MarkSyncAttempted(string uniqueId);

        List<Reference> All(bool includeDeleted = false);
    }
}
