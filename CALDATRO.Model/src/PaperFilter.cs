using System;
using Newtonsoft.Json;

namespace CALDATRO.Model
{
    public class PaperFilter
    {
        /// <summary>
        /// All type and format filters start on, so a fresh filter hides nothing; IsOpen starts
        /// null, which shows all.
        /// </summary>
        public PaperFilter()
        {
            ShowAPA = true;
            ShowMLA = true;
            ShowResearchPapers = true;
            ShowDiscussionPosts = true;
        }

        public Boolean ShowResearchPapers { get; set; }

        public Boolean ShowDiscussionPosts { get; set; }

        public Boolean ShowAPA { get; set; }

        public Boolean ShowMLA { get; set; }

        public Boolean? IsOpen { get; set; } //null means show all true means show only open, false means show only closed

    }
}
