/*
 * Table-of-contents storage: read through GetByPaper, deleted by integer id, and synced through
 * uniqueId-keyed members like the other paper repositories.
 */
using System.Collections.Generic;
using CALDATRO.Model;

namespace CALDATRO.Client.Repositories
{
    public interface IPaperTableOfContentsRepository
    {
        PaperTableOfContents GetByPaper(int id);

        PaperTableOfContents Insert(PaperTableOfContents entity);

        void Update(PaperTableOfContents entity);

        void Delete(int id);

        List<PaperTableOfContents> All(bool includeDeleted = false);

        List<PaperTableOfContents> GetUnsynced(int customerId);

        void MarkAsSynced(string uniqueId, string newGuid);

        void MarkSyncAttempted(string uniqueId);
    }
}
