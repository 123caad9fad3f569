// Replaces the CALDATRO web API for running here: what the server keeps, in memory for the life of the process.
using CALDATRO.Model;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace CALDATRO.Server
{
    public class ServerStore
    {
        private class Stored<T>
        {
            public T Entity;
            public DateTime Stamp;
        }

        private class CustomerChanges
        {
            public Dictionary<string, Stored<Reference>> References = new Dictionary<string, Stored<Reference>>();
            public Dictionary<string, Stored<Paper>> Papers = new Dictionary<string, Stored<Paper>>();
            public Dictionary<string, Stored<Reference>> PaperReferences = new Dictionary<string, Stored<Reference>>();
            public Dictionary<string, Stored<Citation>> PaperCitations = new Dictionary<string, Stored<Citation>>();
            public Dictionary<string, Stored<PaperTableOfContents>> TOCs = new Dictionary<string, Stored<PaperTableOfContents>>();
        }

        private static readonly Regex EmailFormat = new Regex(@"^[^@\s]+@[^@\s]+\.[^@\s]+$");

        private readonly object _lock = new object();
        private readonly Dictionary<int, CustomerChanges> _changes = new Dictionary<int, CustomerChanges>();
        private readonly Dictionary<string, byte[]> _files = new Dictionary<string, byte[]>();
        private readonly List<JObject> _conversations = new List<JObject>();
        private readonly List<string> _passwordResets = new List<string>();
        private readonly List<NewsMessage> _news = new List<NewsMessage>();

        public ServerStore()
        {
            NewsMessage welcome = new NewsMessage();
            welcome.NewsMessageID = 1;
            welcome.Title = "Welcome to CALDATRO";
            welcome.MessageHTML = "<p>Welcome to CALDATRO.</p>";
            welcome.CreatedDate = DateTime.UtcNow;
            welcome.ExpirationDate = welcome.CreatedDate.AddYears(1);
            welcome.IsActive = true;
            welcome.PlatformID = Enums.Platform.unknown;
            welcome.NewsMessageLevelID = Enums.NewsMessageLevel.Information;
            _news.Add(welcome);
        }

        /// <summary>
        /// The support conversations opened, in order.
        /// </summary>
        public List<JObject> Conversations
        {
            get
            {
                lock (_lock)
                {
                    return _conversations.ToList();
                }
            }
        }

        public bool RecordPasswordReset(string email)
        {
            if (email == null || !EmailFormat.IsMatch(email.Trim()))
            {
                return false;
            }

            lock (_lock)
            {
                _passwordResets.Add(email.Trim());
            }
            return true;
        }

        public int AddConversation(JObject conversation)
        {
            lock (_lock)
            {
                conversation["ConversationID"] = _conversations.Count + 1;
                conversation["CreatedDate"] = DateTime.UtcNow;
                _conversations.Add(conversation);
                return _conversations.Count;
            }
        }

        public bool SaveFile(string storageName, byte[] file, bool overwrite)
        {
            lock (_lock)
            {
                if (_files.ContainsKey(storageName) && !overwrite)
                {
                    return false;
                }

                _files[storageName] = file;
                return true;
            }
        }

        public byte[] GetFile(string storageName)
        {
            lock (_lock)
            {
                byte[] file;
                return storageName != null && _files.TryGetValue(storageName, out file) ? file : null;
            }
        }

        /// <summary>
        /// The customer's changes stored after the given date (all of them without one), and the news since then.
        /// </summary>
        public SyncData GetChanges(int customerId, DateTime? since)
        {
            SyncData data = new SyncData();

            lock (_lock)
            {
                CustomerChanges changes = GetCustomerChanges(customerId);
                data.References = Newer(changes.References, since);
                data.Papers = Newer(changes.Papers, since);
                data.PaperReferences = Newer(changes.PaperReferences, since);
                data.PaperCitations = Newer(changes.PaperCitations, since);
                data.TOCs = Newer(changes.TOCs, since);
                data.NewsMessages = _news.Where(x => !since.HasValue || x.CreatedDate > since.Value).ToList();
                data.SyncDate = DateTime.UtcNow;
            }

            return data;
        }

        /// <summary>
        /// Keeps the latest of each entity by its unique id, stamped with the server's time, which it gives back.
        /// </summary>
        public List<SyncResult> PostChanges(int customerId, SyncData data, out DateTime syncDate)
        {
            List<SyncResult> results = new List<SyncResult>();

            lock (_lock)
            {
                CustomerChanges changes = GetCustomerChanges(customerId);
                DateTime stamp = DateTime.UtcNow;

                foreach (Reference r in data.References ?? new List<Reference>())
                {
                    results.Add(Keep(changes.References, r.ReferenceUniqueID, r, r.IsDeleted, Enums.EntityType.Reference, stamp));
                }
                foreach (Paper p in data.Papers ?? new List<Paper>())
                {
                    results.Add(Keep(changes.Papers, p.PaperUniqueID == Guid.Empty ? null : p.PaperUniqueID.ToString(), p, p.IsDeleted, Enums.EntityType.Paper, stamp));
                }
                foreach (Reference pr in data.PaperReferences ?? new List<Reference>())
                {
                    results.Add(Keep(changes.PaperReferences, pr.PaperReferenceUniqueID, pr, pr.IsDeleted, Enums.EntityType.PaperReference, stamp));
                }
                foreach (Citation c in data.PaperCitations ?? new List<Citation>())
                {
                    results.Add(Keep(changes.PaperCitations, c.CitationUniqueID, c, c.IsDeleted, Enums.EntityType.PaperCitation, stamp));
                }
                foreach (PaperTableOfContents toc in data.TOCs ?? new List<PaperTableOfContents>())
                {
                    results.Add(Keep(changes.TOCs, toc.PaperTOCUniqueID, toc, toc.IsDeleted, Enums.EntityType.PaperTableOfContents, stamp));
                }

                syncDate = stamp;
            }

            return results;
        }

        private CustomerChanges GetCustomerChanges(int customerId)
        {
            CustomerChanges changes;
            if (!_changes.TryGetValue(customerId, out changes))
            {
                changes = new CustomerChanges();
                _changes[customerId] = changes;
            }
            return changes;
        }

        private static List<T> Newer<T>(Dictionary<string, Stored<T>> items, DateTime? since)
        {
            return items.Values.Where(x => !since.HasValue || x.Stamp > since.Value).Select(x => x.Entity).ToList();
        }

        private static SyncResult Keep<T>(Dictionary<string, Stored<T>> items, string uniqueId, T entity, bool isDeleted, Enums.EntityType entityType, DateTime stamp)
        {
            SyncResult result = new SyncResult();
            result.EntityType = entityType;
            result.OriginalGUID = uniqueId;

            if (string.IsNullOrEmpty(uniqueId))
            {
                result.SyncStatus = Enums.SyncStatus.Error;
                result.Message = "Missing unique id";
                return result;
            }

            result.SyncStatus = isDeleted ? Enums.SyncStatus.Deleted : items.ContainsKey(uniqueId) ? Enums.SyncStatus.Updated : Enums.SyncStatus.Created;
            items[uniqueId] = new Stored<T>() { Entity = entity, Stamp = stamp };
            return result;
        }
    }
}
