/*
 * Bundles the records exchanged in one sync pass together with the sync date: references, papers,
 * paper references, paper citations, tables of contents and news messages.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace CALDATRO.Model
{
    public class SyncData
    {
        /// <summary>
        /// Every list starts empty, so a sync with nothing to carry still has non-null collections.
        /// SyncDate keeps its default until it is set.
        /// </summary>
        public SyncData()
        {
            References = new List<Reference>();
            NewsMessages = new List<NewsMessage>();
            Papers = new List<Paper>();
            PaperReferences = new List<Reference>();
            PaperCitations = new List<Citation>();
            TOCs = new List<PaperTableOfContents>();
        }

        public List<Reference> References { get; set; }

        public List<Paper> Papers { get; set; }

        public List<Reference> PaperReferences { get; set; }

        public List<Citation> PaperCitations { get; set; }

        public List<NewsMessage> NewsMessages { get; set; }

        public List<PaperTableOfContents> TOCs { get; set; }

        public DateTime SyncDate { get; set; }

    }
}
