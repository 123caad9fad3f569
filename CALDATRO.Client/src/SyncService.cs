/*
 * Runs a two-way sync between local storage and the server through the sync client. Sync downloads
 * changes made since the last recorded sync date and imports references, news, papers, paper
 * references, citations and tables of contents. It then gathers every unsynced local row and
 * uploads them, and UpdateSyncResults applies each item's result: rows are marked synced or
 * sync-attempted, and user messages are collected. The LocalInfo row of the licensed customer
 * holds the sync date carried between runs. That row is written after the download and again after
 * the upload when the server returns a date. SyncReference uploads a single reference outside the
 * full cycle.
 */
using CALDATRO.Client.Clients;
using CALDATRO.Client.Repositories;
using CALDATRO.Engine;
using CALDATRO.Model;
using System;
using System.Collections.Generic;

namespace CALDATRO.Client
{
    public class SyncService : BaseService
    {
        private IAppContext _context;

        public SyncService(IAppContext context)
        {
            _context = context;
        }

        /// <summary>
        /// With onlySend set, the download and import are skipped and the downloaded counts keep
        /// their defaults; the upload always runs.
        /// </summary>
        public SyncSummary Sync(int customerId, bool onlySend = false)
        {
            ClearErrors();

            _context.DebugLog.LogMessage("Sync");

            ILocalInfoRepository localInfoRepository = _context.RepositoryFactory.NewLocalInfoRepository(_context);
            // LocalInfo is keyed by the licensed customer. The customerId argument is used only to
            // choose which unsynced rows to upload.
            LocalInfo localInfo = localInfoRepository.Get(_context.License.CustomerID);

            DateTime? since = null;
            // A year of 1 means the date was never set, so since stays null and GetChanges is
            // called without a start date.
            if (localInfo.LastSyncDate.Year > 1)
            {
                since = localInfo.LastSyncDate;
            }

            ISyncClient syncClient = _context.ClientFactory.NewSyncClient(_context);

            ReferenceService referenceService = new ReferenceService(_context);
            PaperService paperService = new PaperService(_context);

            SyncData downloadedData = null;
            if (!onlySend)
            {
                downloadedData = syncClient.GetChanges(since);
                // Imports run in this order: references, news, papers, then paper references,
                // citations and tables of contents.
                referenceService.ImportReferences(downloadedData.References);

                NewsMessageService newsMessageService = new NewsMessageService(_context);
                newsMessageService.SyncNewsMessages(downloadedData.NewsMessages);

                paperService.ImportPapers(downloadedData.Papers);
                paperService.ImportPaperReferences(downloadedData.PaperReferences);
                paperService.ImportPaperCitations(downloadedData.PaperCitations);
                paperService.ImportPaperTOCs(downloadedData.TOCs);
                
                // The download date is stored straight after the import, so it is kept even if the
                // upload below fails.
                localInfo.LastSyncDate = downloadedData.SyncDate;
                localInfoRepository.Update(localInfo);
            }
            
            List<SyncResult> uploadResults = new List<SyncResult>();
            SyncData uploadData = new SyncData();
            // Rows imported above are flagged synced, so only local edits are collected here and
            // downloaded data is not sent back.
            uploadData.References = referenceService.GetUnsyncedReferences(customerId);
            uploadData.Papers = paperService.GetUnsyncedPapers(customerId);
            uploadData.PaperReferences = paperService.GetUnsyncedPaperReferences(customerId);
            uploadData.PaperCitations = paperService.GetUnsyncedPaperCitations(customerId);
            uploadData.TOCs = paperService.GetUnsyncedPaperTOCs(customerId);

            DateTime? lastSync;
            // PostChanges returns one result per item and may also return a server sync date
            // through lastSync.
            uploadResults = syncClient.PostChanges(uploadData, out lastSync);

            SyncSummary summary = UpdateSyncResults(uploadResults);
            if (!onlySend)
            {
                // downloadedData is non-null only when onlySend is false, which is why these
                // counts sit behind the same check.
                summary.ReferencesDowloaded = downloadedData.References.Count;
                summary.PapersDowloaded = downloadedData.Papers.Count;
                summary.PaperReferencesDowloaded = downloadedData.PaperReferences.Count;
                summary.PaperCitationsDowloaded = downloadedData.PaperCitations.Count;
                summary.NewsMessages = downloadedData.NewsMessages;
                summary.PaperTOCsDowloaded = downloadedData.TOCs.Count;
            }
            
            // A date returned by the upload replaces the one saved after the download. Without
            // one, the download date stays, or the old value stays when onlySend is set.
            if (lastSync.HasValue)
            {
                localInfo.LastSyncDate = lastSync.Value;
                localInfoRepository.Update(localInfo);
            }

            _context.DebugLog.LogObject("Sync-Summary", summary);

            return summary;
        }

        /// <summary>
        /// Uploads one reference on its own. Its results are applied to local rows, but the summary
        /// is discarded, LastSyncDate is not touched and Errors is not cleared.
        /// </summary>
        public void SyncReference(Reference reference)
        {
            _context.DebugLog.LogObject("SyncReference", reference);

            ISyncClient syncClient = _context.ClientFactory.NewSyncClient(_context);
            SyncData uploadData = new SyncData();
            uploadData.References.Add(reference);

            DateTime? lastSync;
            List<SyncResult> uploadResults = syncClient.PostChanges(uploadData, out lastSync);

            UpdateSyncResults(uploadResults);
        }

        /// <summary>
        /// Turns each server result, keyed by the entity's OriginalGUID, into a repository call.
        /// Created, Updated and Deleted mark the row synced and count it as uploaded. Synced marks
        /// the row synced without counting it. Error adds a user message for most entity types and
        /// marks the row sync-attempted.
        /// </summary>
        private SyncSummary UpdateSyncResults(List<SyncResult> results)
        {
            SyncSummary summary = new SyncSummary();
            int referencesUploaded = 0;
            int papersUploaded = 0;
            int paperReferencesUploaded = 0;
            int paperCitationsUploaded = 0;
            int paperTocsUploaded = 0;

            foreach (SyncResult result in results)
            {
                // A fresh set of repositories is created for each result and used only within that
                // iteration.
                IReferenceRepository referenceRepository = _context.RepositoryFactory.NewReferenceRepository(_context);
                IPaperRepository paperRepository = _context.RepositoryFactory.NewPaperRepository(_context);
                IPaperReferenceRepository paperReferenceRepository = _context.RepositoryFactory.NewPaperReferenceRepository(_context);
                IPaperCitationRepository paperCitationRepository = _context.RepositoryFactory.NewPaperCitationRepository(_context);
                IPaperTableOfContentsRepository paperTOCRepository = _context.RepositoryFactory.NewPaperTOCRepository(_context);

                //****
                //  procedural method of updating results
                //
                switch (result.SyncStatus)
                {
                    // Created results pass an empty string as the second argument to MarkAsSynced.
                    case Enums.SyncStatus.Created:

                        switch (result.EntityType)
                        {
                            case Enums.EntityType.Reference:
                                {
                                    referenceRepository.MarkAsSynced(result.OriginalGUID, "");
                                    referencesUploaded++;
                                    break;
                                }

                            case Enums.EntityType.Paper:
                                {
                                    paperRepository.MarkAsSynced(result.OriginalGUID, "");
                                    papersUploaded++;
                                    break;
                                }

                            case Enums.EntityType.PaperReference:
                                {
                                    paperReferenceRepository.MarkAsSynced(result.OriginalGUID, "");
                                    paperReferencesUploaded++;
                                    break;
                                }

                            case Enums.EntityType.PaperCitation:
                                {
                                    paperCitationRepository.MarkAsSynced(result.OriginalGUID, "");
                                    paperCitationsUploaded++;
                                    break;
                                }

                            case Enums.EntityType.PaperTableOfContents:
                                {
                                    paperTOCRepository.MarkAsSynced(result.OriginalGUID, "");
                                    paperTocsUploaded++;
                                    break;
                                }
                        } 

                        break;
                    // Updated results pass the server's NewGUID along with the original GUID for
                    // references, papers, paper references and citations.
                    case Enums.SyncStatus.Updated:

                        switch (result.EntityType)
                        {
                            case Enums.EntityType.Reference:
                                {
                                    referenceRepository.MarkAsSynced(result.OriginalGUID, result.NewGUID);
                                    referencesUploaded++;
                                    break;
                                }

                            case Enums.EntityType.Paper:
                                {
                                    paperRepository.MarkAsSynced(result.OriginalGUID, result.NewGUID);
                                    papersUploaded++;
                                    break;
                                }

                            case Enums.EntityType.PaperReference:
                                {
                                    paperReferenceRepository.MarkAsSynced(result.OriginalGUID, result.NewGUID);
                                    paperReferencesUploaded++;
                                    break;
                                }

                            case Enums.EntityType.PaperCitation:
                                {
                                    paperCitationRepository.MarkAsSynced(result.OriginalGUID, result.NewGUID);
                                    paperCitationsUploaded++;
                                    break;
                                }

                            case Enums.EntityType.PaperTableOfContents:
                                {
                                    paperTOCRepository.MarkAsSynced(result.OriginalGUID, "");
                                    paperTocsUploaded++;
                                    break;
                                }

                        }

                        break;

                    case Enums.SyncStatus.Deleted:

                        switch (result.EntityType)
                        {
                            case Enums.EntityType.Reference:
                                {
                                    referenceRepository.MarkAsSynced(result.OriginalGUID, "");
                                    referencesUploaded++;
                                    break;
                                }

                            case Enums.EntityType.Paper:
                                {
                                    paperRepository.MarkAsSynced(result.OriginalGUID, "");
                                    papersUploaded++;
                                    break;
                                }

                            case Enums.EntityType.PaperReference:
                                {
                                    paperReferenceRepository.MarkAsSynced(result.OriginalGUID, "");
                                    paperReferencesUploaded++;
                                    break;
                                }

                            case Enums.EntityType.PaperCitation:
                                {
                                    paperCitationRepository.MarkAsSynced(result.OriginalGUID, "");
                                    paperCitationsUploaded++;
                                    break;
                                }

                            case Enums.EntityType.PaperTableOfContents:
                                {
                                    paperTOCRepository.MarkAsSynced(result.OriginalGUID, "");
                                    paperTocsUploaded++;
                                    break;
                                }
                        }

                        break;

                    case Enums.SyncStatus.Error:

                        // Messages are built per entity type and added to the summary for the
                        // caller to show.
                        string message = "";

                        switch (result.EntityType)
                        {
                            case Enums.EntityType.Reference:
                                {
                                    // The reference is looked up by GUID so the message can name
                                    // it. If none is found, the name is empty and the text begins
                                    // " could not be updated ...".
                                    Reference newReference = referenceRepository.Get(result.OriginalGUID);
                                    string refName = "";
                                    if (newReference != null) refName = newReference.Name;

                                    // Two server messages are recognised by exact text; any other
                                    // text gets the generic contact-support message.
                                    switch (result.Message)
                                    {
                                        case "Invalid Reference Type":
                                            message = refName + " could not be updated" +
                                                  " to the CALDATRO server because it is using a deprecated reference type." +
                                                  " Please update this reference inside CALDATRO to sync this reference to the CALDATRO server.";
                                            break;

                                        case "Incomplete Reference Data":
                                            message = refName + " could not be updated" +
                                                  " to the CALDATRO server because it is using a deprecated version of this reference type." +
                                                  " Please update this reference inside CALDATRO to sync this reference to the CALDATRO server.";
                                            break;

                                        default:
                                            message = "An error occurred updating " + refName + ". Please contact customer support.";
                                            break;
                                    }

                                    summary.Messages.Add(message);

                                    break;
                                }

                            case Enums.EntityType.Paper:
                                {
                                    // Papers, paper references and citations are not looked up, so
                                    // their messages name the GUID instead.
                                    message = "An error occurred updating paper " + result.OriginalGUID + ". Please contact customer support.";
                                    summary.Messages.Add(message);
                                    break;
                                }

                            case Enums.EntityType.PaperReference:
                                {
                                    message = "An error occurred updating paper reference " + result.OriginalGUID + ". Please contact customer support.";
                                    summary.Messages.Add(message);
                                    break;
                                }

                            case Enums.EntityType.PaperCitation:
                                {
                                    message = "An error occurred updating paper citation " + result.OriginalGUID + ". Please contact customer support.";
                                    summary.Messages.Add(message);
                                    break;
                                }
                        }

                        // This switch runs for every Error result, including tables of contents,
                        // which get no message above. Each failed row is marked sync-attempted
                        // rather than synced.
                        switch (result.EntityType)
                        {
                            case Enums.EntityType.Reference:
                                {
                                    referenceRepository.MarkSyncAttempted(result.OriginalGUID);
                                    break;
                                }

                            case Enums.EntityType.Paper:
                                {
                                    paperRepository.MarkSyncAttempted(result.OriginalGUID);
                                    break;
                                }

                            case Enums.EntityType.PaperReference:
                                {
                                    paperReferenceRepository.MarkSyncAttempted(result.OriginalGUID);
                                    break;
                                }

                            case Enums.EntityType.PaperCitation:
                                {
                                    paperCitationRepository.MarkSyncAttempted(result.OriginalGUID);
                                    break;
                                }

                            case Enums.EntityType.PaperTableOfContents:
                                {
                                    paperTOCRepository.MarkSyncAttempted(result.OriginalGUID);
                                    break;
                                }
                        }

                        break;

                    // Items the server reports as already in sync are marked synced but not
                    // counted as uploads. Tables of contents have no case here, so their rows are
                    // left as they are.
                    case Enums.SyncStatus.Synced:

                        switch (result.EntityType)
                        {
                            case Enums.EntityType.Reference:
                                {
                                    referenceRepository.MarkAsSynced(result.OriginalGUID, "");
                                    break;
                                }

                            case Enums.EntityType.Paper:
                                {
                                    paperRepository.MarkAsSynced(result.OriginalGUID, "");
                                    break;
                                }

                            case Enums.EntityType.PaperReference:
                                {
                                    paperReferenceRepository.MarkAsSynced(result.OriginalGUID, "");
                                    break;
                                }

                            case Enums.EntityType.PaperCitation:
                                {
                                    paperCitationRepository.MarkAsSynced(result.OriginalGUID, "");
                                    break;
                                }
                        }

                        break;
                }
            }

            // The counts cover only Created, Updated and Deleted results; Synced and Error results
            // add nothing to them.
            summary.ReferencesUploaded = referencesUploaded;
            summary.PapersUploaded = papersUploaded;
            summary.PaperReferencesUploaded = paperReferencesUploaded;
            summary.PaperCitationsUploaded = paperCitationsUploaded;

            return summary;
        }

    }
}
