/*
 * Manages a customer's citation references in local storage and keeps them consistent with papers
 * and with sync. New and edited references get their metadata filled in and are flagged unsynced,
 * so that GetUnsyncedReferences collects them for upload. ImportReferences works the other way: it
 * merges server data and flags those rows as synced. GetReferences and GetReference add type names
 * and citation types from ReferenceTypeEngine to the stored rows. UpdateReference uses
 * PaperService and the context's PaperOperations to rebuild a paper's entry for a reference whose
 * value changed. Every public method except MarkAsSynced resets Errors first.
 */
using CALDATRO.Engine;
using CALDATRO.Model;
using CALDATRO.Client.Repositories;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CALDATRO.Client
{
    public class ReferenceService : BaseService
    {
        private IAppContext _context;

        public ReferenceService(IAppContext context)
        {
            _context = context;
        }

        /// <summary>
        /// Fills in the creation metadata before inserting: timestamps, the licensed customer, a
        /// new GUID as ReferenceUniqueID, the application version, platform, license and session.
        /// It returns the object that the repository's Insert gives back, not necessarily the
        /// argument.
        /// </summary>
        public Reference CreateReference(Reference newReference)
        {
            ClearErrors();
           
            _context.DebugLog.LogObject("CreateReference", newReference);

            newReference.CreatedDate = DateTime.Now;
            newReference.LastModifiedDate = DateTime.Now;
            newReference.CustomerID = _context.License.CustomerID;
            newReference.ReferenceUniqueID = Guid.NewGuid().ToString();
            newReference.CreatedInVersion = _context.ApplicationVersion;
            newReference.CreatedOnPlatform = _context.Platform;
            newReference.CreatedOnLicenseID = _context.License.LicenseID;
            newReference.CreatedInSessionID = _context.SessionID;

            // A null or empty Name falls back to DefaultName. A name made only of spaces is kept
            // as it is.
            if (newReference.Name == null)
            {
                newReference.Name = newReference.DefaultName;
            }
            else if (newReference.Name.Length == 0)
            {
                newReference.Name = newReference.DefaultName;
            }

            // Marking the row unsynced means the next Sync picks it up through
            // GetUnsyncedReferences and uploads it.
            newReference.IsSynced = false;
            newReference = _context.RepositoryFactory.NewReferenceRepository(_context).Insert(newReference);

            return newReference;
        }

        /// <summary>
        /// Saves the edited reference as unsynced. When localPaperId is positive, it also updates
        /// that paper. If Value changed, the reference is deleted from the paper and added back,
        /// and AnnotationMove is then called with the paper's visible-reference count. Citations
        /// are refreshed either way, and PaperService errors are copied into this service's Errors.
        /// </summary>
        public void UpdateReference(Reference reference, int? localPaperId = null)
        {
            ClearErrors();

            _context.DebugLog.LogObject("UpdateReference-Reference:", reference);
            if (localPaperId.HasValue)
            {
                _context.DebugLog.LogMessage("UpdateReference-Paper: [" + localPaperId.Value.ToString() + "]");
            }
            else
            {
                _context.DebugLog.LogMessage("UpdateReference-Paper: No Paper");
            }

            PaperService paperService = new PaperService(_context);
            // currentPaper is loaded for any supplied ID, including 0 or a negative one, but the
            // paper work below runs only for positive IDs.
            Paper currentPaper = localPaperId.HasValue ? paperService.GetPaper(localPaperId.Value) : null;

            IReferenceRepository referenceRepository = _context.RepositoryFactory.NewReferenceRepository(_context);
            reference.LastModifiedDate = DateTime.Now;
            reference.IsSynced = false;

            //  check to see if the reference's value was changed
            Reference oldReference = referenceRepository.Get(reference.LocalReferenceID);

            // oldReference is fetched before this Update so that it still holds the previous Value
            // for the comparison below.
            referenceRepository.Update(reference);

            // The pattern match unwraps the nullable ID and also rejects 0 and negative IDs in one
            // step.
            if (localPaperId is int paperId && paperId > 0)
            {
                if (oldReference.Value != reference.Value)
                {
                    // Steps run in this order: check the reference section of p, set the
                    // annotation on currentPaper, delete the reference, add it back as a one-item
                    // list, then move it. currentPaper and p are two separate loads of the same
                    // paper.
                    Paper p = paperService.GetPaper(paperId);
                    _context.PaperOperations.ReferenceSectionCheck(p);
                    _context.PaperOperations.AnnotationSet(currentPaper, reference);
                    _context.PaperOperations.DeleteReference(reference);

                    List<Reference> replacementReferences = new List<Reference>();
                    replacementReferences.Add(reference);

                    _context.PaperOperations.AddReferences(p, replacementReferences);

                    _context.PaperOperations.AnnotationMove(reference, p.VisibleReferences.Count);
                }

                // This runs whether or not Value changed, so the paper's citations follow any edit
                // to the reference.
                paperService.RefreshCitationsForReferenceInPaper(paperId, reference.LocalReferenceID);
                Errors.AddRange(paperService.Errors);
            }
        }

        public void ImportReferences(List<Reference> references)
        {
            ClearErrors();

            // The references list must not be null, because this foreach would throw before any
            // repository work. The log gets one [ReferenceID][ValueWithoutFormatting] line per
            // reference.
            string logMessage = "";
            foreach (Reference r in references)
            {
                if (logMessage.Length > 0) logMessage += Environment.NewLine;
                logMessage += "[" + r.ReferenceID.ToString() + "][" + r.ValueWithoutFormatting + "]";
            }
            _context.DebugLog.LogMessage("ImportReferences" + Environment.NewLine + logMessage);

            IReferenceRepository referenceRepository = _context.RepositoryFactory.NewReferenceRepository(_context);
            ReferenceEngine referenceEngine = new ReferenceEngine("");
            // The local list is read once, including whatever rows All(true) returns. As a result,
            // two incoming references with the same new ReferenceUniqueID are both inserted.
            List<Reference> localReferences = referenceRepository.All(true);

            foreach (Reference reference in references)
            {
                // Only RuleData and RuleDataName are taken from the engine's result; every other
                // field of the incoming reference is kept.
                Reference r = referenceEngine.SetReferenceData(reference);
                reference.RuleData = r.RuleData;
                reference.RuleDataName = r.RuleDataName;
                reference.IsSynced = true;
                // Server text marks italics with CALDATRO_START_ITALIC and CALDATRO_END_ITALIC
                // tokens. These become <i> and </i>, and curly apostrophes become straight ones
                // before the row is stored.
                reference.Value = CleanReferenceItalicData(reference.Value);

                Reference localReference = localReferences.Where(x => x.ReferenceUniqueID == reference.ReferenceUniqueID).FirstOrDefault();
                if (localReference == null)
                {
                    // Fallback match on LegacyReferenceData. The emptiness check tests the
                    // incoming reference, so one without legacy data never matches by this route.
                    localReference = localReferences.Where(x => !string.IsNullOrEmpty(reference.LegacyReferenceData) && x.LegacyReferenceData == reference.LegacyReferenceData).FirstOrDefault();
                    if (localReference != null)
                    {
                        // The local row takes the server's unique ID so that later imports and
                        // sync results can find it by ReferenceUniqueID directly.
                        referenceRepository.UpdateUniqueID(localReference.LocalReferenceID, reference.ReferenceUniqueID);
                        _context.DebugLog.LogMessage("ImportReferences-UpdateUniqueID: [" + localReference.ReferenceID.ToString() + "] [" + localReference.LocalReferenceID.ToString() + "]");
                    }
                }

                if (localReference == null)
                {
                    reference.IsSynced = true;
                    referenceRepository.Insert(reference);
                    _context.DebugLog.LogMessage("ImportReferences-Inserted: [" + reference.ReferenceID.ToString() + "]");
                }
                else
                {
                    // Copying LocalReferenceID makes Update overwrite the matched local row with
                    // the server's data rather than creating a new row.
                    reference.LocalReferenceID = localReference.LocalReferenceID;
                    reference.IsSynced = true;
                    referenceRepository.Update(reference);
                    _context.DebugLog.LogMessage("ImportReferences-Updated: [" + localReference.ReferenceID.ToString() + "] [" + localReference.LocalReferenceID.ToString() + "]");
                }
            }
        }

        /// <summary>
        /// Works as a pipeline: load the licensed customer's references, filter by APA or MLA
        /// format, search, sort, apply the limit, then fill in ReferenceType and CitationType on
        /// each result. The limit applies after sorting, so a limit of 10 with DateDecending
        /// returns the ten most recently modified references.
        /// </summary>
        public List<Reference> GetReferences(Enums.ReferenceSortOrder sort, ReferenceFilter filter = null, string search = null, int? limit = null)
        {
            ClearErrors();

            _context.DebugLog.LogObject("GetReferences-Sort", sort);
            if (filter != null)
            {
                _context.DebugLog.LogObject("GetReferences-Filter", filter);
            }
            else
            {
                _context.DebugLog.LogMessage("GetReferences-Filter: None");
            }
            if (search != null)
            {
                _context.DebugLog.LogMessage("GetReferences-Search: " + search);
            }
            else
            {
                _context.DebugLog.LogMessage("GetReferences-Search: None");
            }
            if (limit.HasValue)
            {
                _context.DebugLog.LogMessage("GetReferences-Limit: " + limit.ToString());
            }
            else
            {
                _context.DebugLog.LogMessage("GetReferences-Limit: None");
            }

            List<Reference> adjusted = _context.RepositoryFactory.NewReferenceRepository(_context).All(_context.License.CustomerID);

            /*
             *  apply filters
             */
            ReferenceTypeEngine rte = new ReferenceTypeEngine("");

            if (filter != null)
            {
                // With both flags false the result is empty. With one flag false, only the other
                // format's FormatID survives, so references with any other FormatID are dropped
                // too. With both flags true nothing is filtered out.
                if (filter.ShowAPA == false || filter.ShowMLA == false)
                {
                    if (filter.ShowAPA == false && filter.ShowMLA == false)
                    {
                        return new List<Reference>();
                    }
                    else
                    {
                        if (filter.ShowAPA == false)
                        {
                            adjusted = adjusted.Where(x => x.FormatID == (int)Enums.PaperFormatType.MLA).ToList();
                        }

                        if (filter.ShowMLA == false)
                        {
                            adjusted = adjusted.Where(x => x.FormatID == (int)Enums.PaperFormatType.APA).ToList();
                        }
                    }
                }
            }

            // A non-null search goes through SearchReferences, which leaves the list unchanged for
            // blank strings.
            if (search != null)
            {
                adjusted = SearchReferences(adjusted, search);
            }

            // Any sort value not listed here leaves the repository's order as it is.
            switch (sort)
            {
                case Enums.ReferenceSortOrder.DateDecending:
                    adjusted = adjusted.OrderByDescending(x => x.LastModifiedDate).ToList();
                    break;

                case Enums.ReferenceSortOrder.DateAscending:
                    adjusted = adjusted.OrderBy(x => x.LastModifiedDate).ToList();
                    break;

                case Enums.ReferenceSortOrder.AlphabeticalAscending:
                    adjusted = adjusted.OrderBy(x => x.OrderByValue).ToList();
                    break;

                case Enums.ReferenceSortOrder.AlphabeticalDescending:
                    adjusted = adjusted.OrderByDescending(x => x.OrderByValue).ToList();
                    break;
            }

            if (limit.HasValue)
            {
                // Take returns an empty list for a limit of 0 or less, and the whole list for a
                // limit larger than its count.
                adjusted = adjusted.Take((int)limit).ToList();
            }

            foreach (Reference r in adjusted)
            {
                // ReferenceTypeID 0 skips the engine lookup; the reference gets an empty type name
                // and CitationType Unknown instead.
                if (r.ReferenceTypeID == 0)
                {
                    r.ReferenceType = "";
                    r.CitationType = Enums.CitationType.Unknown;
                }
                else
                {
                    r.ReferenceType = rte.GetReferenceType(r.ReferenceTypeID).DisplayName;
                    r.CitationType = rte.GetCitationTypeForReferenceType(r.ReferenceTypeID);
                }
            }

            return adjusted;
        }

        /// <summary>
        /// Unlike GetReferences, this also fills in Rules, and it always queries the type engine,
        /// even when ReferenceTypeID is 0.
        /// </summary>
        public Reference GetReference(int id)
        {
            ClearErrors();

            _context.DebugLog.LogMessage("GetReference: " + id.ToString());

            Reference r = _context.RepositoryFactory.NewReferenceRepository(_context).Get(id);
            ReferenceTypeEngine rte = new ReferenceTypeEngine("");

            r.Rules = rte.GetRulesForReferenceType(r.ReferenceTypeID);
            r.CitationType = rte.GetCitationTypeForReferenceType(r.ReferenceTypeID);
            r.ReferenceType = rte.GetReferenceType(r.ReferenceTypeID).DisplayName;

            return r;
        }

        public void DeleteReference(int id)
        {
            ClearErrors();

            _context.DebugLog.LogMessage("DeleteReference: " + id.ToString());
            _context.RepositoryFactory.NewReferenceRepository(_context).Delete(id);
        }

        public List<Reference> GetUnsyncedReferences(int customerId)
        {
            ClearErrors();
            List<Reference> unsyncedReferences = _context.RepositoryFactory.NewReferenceRepository(_context).GetUnsynced(customerId);
            // The repository result is narrowed again to the licensed customer, whatever
            // customerId was passed in, so a row has to match both to be uploaded.
            unsyncedReferences = unsyncedReferences.Where(x => x.CustomerID == _context.License.CustomerID).ToList();

            string logMessage = "";
            foreach (Reference r in unsyncedReferences)
            {
                if (logMessage.Length > 0) logMessage += Environment.NewLine;
                logMessage += "[" + r.LocalReferenceID.ToString() + "][" + r.ValueWithoutFormatting + "]";
            }
            _context.DebugLog.LogMessage("GetUnsyncedReferences" + Environment.NewLine + logMessage);

            return unsyncedReferences;
        }

        /// <summary>
        /// Forwards straight to the repository. Unlike the other public methods, it does not clear
        /// Errors.
        /// </summary>
        public void MarkAsSynced(string uniqueId, string newGuid)
        {
            _context.DebugLog.LogMessage("MarkAsSynced: [" + uniqueId + "][" + newGuid + "]");
            _context.RepositoryFactory.NewReferenceRepository(_context).MarkAsSynced(uniqueId, newGuid);
        }

        /// <summary>
        /// Returns the type of each reference created within the last six months by the local
        /// clock, in repository order. Duplicates are not removed, so two recent references of the
        /// same type give that type twice.
        /// </summary>
        public List<ReferenceType> GetRecentlyUsedReferenceTypes(int formatVersionId)
        {
            ClearErrors();

            _context.DebugLog.LogMessage("GetRecentlyUsedReferenceTypes: [" + formatVersionId.ToString() + "]");

            List<ReferenceType> types = new List<ReferenceType>();

            List<Reference> usedReferences = _context.RepositoryFactory.NewReferenceRepository(_context).GetRecentlyUsedReferenceTypes(formatVersionId);
            ReferenceTypeEngine rte = new ReferenceTypeEngine("");

            foreach (Reference r in usedReferences)
            {
                if (r.CreatedDate > DateTime.Now.AddMonths(-6))
                {
                    ReferenceType rt = new ReferenceType();
                    rt = rte.GetReferenceType(r.ReferenceTypeID);
                    types.Add(rt);
                }
            }

            return types;
        }

        /// <summary>
        /// Keeps references whose Name, Value or LegacyReferenceData contains the search text,
        /// ignoring case; for example, "Smith" matches a Value containing "smith". A null, empty or
        /// whitespace-only search returns the input unchanged. All three fields need a non-null
        /// value, because ToLower is called on each of them.
        /// </summary>
        public List<Reference> SearchReferences(List<Reference> references, string search)
        {
            ClearErrors();

            _context.DebugLog.LogMessage("SearchReferences: [" + references.Count.ToString() +  "] [" + search + "]");

            if (search != null)
            {
                if (search.Trim().Length > 0)
                {
                    references = references.Where(x => x.Name.ToLower().Contains(search.ToLower()) || x.Value.ToLower().Contains(search.ToLower()) || x.LegacyReferenceData.ToLower().Contains(search.ToLower())).ToList();
                }
            }

            return references;
        }

        /// <summary>
        /// Normalises the licensed customer's stored references. Line breaks become spaces in Value
        /// and OrderByValue, &lt;i&gt; tags are stripped from OrderByValue only, and curly
        /// apostrophes are straightened in both fields. A row is written back only when something
        /// changed.
        /// </summary>
        public void CleanReferences()
        {
            ClearErrors();

            IReferenceRepository referenceRepository = _context.RepositoryFactory.NewReferenceRepository(_context);

            List<Reference> references = referenceRepository.All(_context.License.CustomerID);

            foreach (Reference r in references)
            {
                bool hasChanged = false;

                // \r\n is replaced before a lone \r. "a\r\nb" becomes "a b"; replacing \r first
                // would leave "a \nb", because a bare \n is never replaced.
                if (r.Value.Contains("\r\n"))
                {
                    r.Value = r.Value.Replace("\r\n", " ");
                    hasChanged = true;
                }

                if (r.OrderByValue.Contains("\r\n"))
                {
                    r.OrderByValue = r.OrderByValue.Replace("\r\n", " ");
                    hasChanged = true;
                }

                if (r.Value.Contains("\r"))
                {
                    r.Value = r.Value.Replace("\r", " ");
                    hasChanged = true;
                }

                if (r.OrderByValue.Contains("\r"))
                {
                    r.OrderByValue = r.OrderByValue.Replace("\r", " ");
                    hasChanged = true;
                }


                // Italic tags stay in Value, which keeps its formatting. Only the alphabetical
                // sort key loses them, so ordering ignores the markup.
                if (r.OrderByValue.Contains("<i>"))
                {
                    r.OrderByValue = r.OrderByValue.Replace("<i>", "");
                    hasChanged = true;
                }

                if (r.OrderByValue.Contains("</i>"))
                {
                    r.OrderByValue = r.OrderByValue.Replace("</i>", "");
                    hasChanged = true;
                }

                if (r.Value.Contains("’"))
                {
                    r.Value = r.Value.Replace("’", "'");
                    hasChanged = true;
                }

                if (r.OrderByValue.Contains("’"))
                {
                    r.OrderByValue = r.OrderByValue.Replace("’", "'");
                    hasChanged = true;
                }

                if (hasChanged)
                {
                    referenceRepository.Update(r);
                }
            }
       }

        /// <summary>
        /// Shared by ImportReferences to turn the server's italic tokens into tags. The value must
        /// not be null.
        /// </summary>
        private string CleanReferenceItalicData(string value)
        {
            value = value.Replace("CALDATRO_START_ITALIC", "<i>");
            value = value.Replace("CALDATRO_END_ITALIC", "</i>");
            value = value.Replace("’", "'");

            return value;
        }
    }
}
