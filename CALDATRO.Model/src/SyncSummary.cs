/*
 * Tallies one sync run as upload and download counts for each kind of record (references, papers,
 * paper references, paper citations and tables of contents), plus text messages and news messages.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace CALDATRO.Model
{
    public class SyncSummary
    {
        public SyncSummary()
        {
            // Only Messages is created here; NewsMessages stays null until it is assigned.
            Messages = new List<String>();
        }

        public List<String> Messages { get; set; }

        public int ReferencesUploaded { get; set; }

        public int ReferencesDowloaded { get; set; }

        public int PapersUploaded { get; set; }

        public int PapersDowloaded { get; set; }

        public int PaperReferencesUploaded { get; set; }

        public int PaperReferencesDowloaded { get; set; }

        public int PaperCitationsUploaded { get; set; }

        public int PaperCitationsDowloaded { get; set; }

        public int PaperTOCsUploaded { get; set; }

        public int PaperTOCsDowloaded { get; set; }

        public List<NewsMessage> NewsMessages { get; set; }
    }
}
