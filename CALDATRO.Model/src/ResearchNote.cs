/*
 * Data record for a customer's note, linked by integer IDs to a paper, a reference and a citation,
 * with its text, a sort position, a used-in-paper flag and timestamps.
 */
using System;

namespace CALDATRO.Model
{
    public class ResearchNote
    {
        public int CustomerID { get; set; }
        public int ResearchNoteID { get; set; }
        /// <summary>
        /// These link IDs are non-nullable ints, so an unset link reads as 0.
        /// </summary>
        public int PaperID { get; set; }
        public int ReferenceID { get; set; }
        public int CitationID { get; set; }
        public string Note { get; set; }
        public int SortOrder { get; set; }
        public bool IsUsedInPaper { get; set; }
        public DateTime CreatedDate { get; set; }
        public DateTime LastModifiedDate { get; set; }

        public ResearchNote()
        {}
    }
}
