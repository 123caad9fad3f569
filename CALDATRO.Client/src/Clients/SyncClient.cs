/*
 * Exchanges the customer's changes with the server. GetChanges downloads a SyncData, optionally
 * limited to changes after a date, and PostChanges uploads one, returning the list of SyncResult
 * along with the server's sync date. Both routes carry the licence's customer ID and send the
 * context token.
 */
using CALDATRO.Model;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Net.Http;

namespace CALDATRO.Client.Clients
{
    public interface ISyncClient
    {
        SyncData GetChanges(DateTime? since);

        List<SyncResult> PostChanges(SyncData data, out DateTime? lastSync);
    }

    public class SyncClient : BaseClient, ISyncClient
    {
        public SyncClient(IAppContext context) : base(context)
        {
        }

        /// <summary>
        /// The customer's changes stored on the server after the given date (all of them without one).
        /// </summary>
        public SyncData GetChanges(DateTime? since)
        {
            string route = "sync/" + _context.License.CustomerID.ToString();
            if (since.HasValue)
            {
                // The round-trip "o" format keeps fractional seconds and any offset; it is escaped
                // because it contains ':' and may contain '+'.
                route += "?since=" + Uri.EscapeDataString(since.Value.ToString("o"));
            }

            return Read<SyncData>(Send(HttpMethod.Get, route, null));
        }

        public List<SyncResult> PostChanges(SyncData data, out DateTime? lastSync)
        {
            JObject answer = Read<JObject>(Send(HttpMethod.Post, "sync/" + _context.License.CustomerID.ToString(), data));

            // lastSync is null when the answer carries no SyncDate.
            lastSync = answer["SyncDate"] == null ? null : answer["SyncDate"].ToObject<DateTime?>();
            return answer["Results"].ToObject<List<SyncResult>>();
        }
    }
}
