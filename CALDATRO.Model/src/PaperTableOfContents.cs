/*
 * Holds a paper's table-of-contents settings: which heading levels from 1 to 5 to include and how
 * to indent them, plus IDs for itself and its paper and sync bookkeeping fields. UpperHeadingLevel
 * and LowerHeadingLevel reduce the five flags to a range of levels.
 */
using System;
using Newtonsoft.Json;


namespace CALDATRO.Model
{
    public class PaperTableOfContents
    {
        public PaperTableOfContents()
        {
            // New settings indent by default, and all heading flags start false.
            this.IndentOption = Enums.TOCIndentOption.Indent;
        }

        public int PaperTOCID { get; set; }

        public int LocalPaperTOCID { get; set; }

        public int DesktopPaperTOCID { get; set; }

        public String PaperTOCUniqueID { get; set; }

        public int PaperID { get; set; }

        public int LocalPaperID { get; set; }

        public int DesktopPaperID { get; set; }

        public String PaperUniqueID { get; set; }

        public Boolean IncludeHeading1 { get; set; }

        public Boolean IncludeHeading2 { get; set; }

        public Boolean IncludeHeading3 { get; set; }

        public Boolean IncludeHeading4 { get; set; }

        public Boolean IncludeHeading5 { get; set; }

        public Enums.TOCIndentOption IndentOption { get; set; }

        public DateTime? LastModifiedDate { get; set; }        
        
        public Boolean IsDeleted { get; set; }

        public Boolean IsSynced { get; set; }

        public int SyncAttempted { get; set; }

        public int LowerHeadingLevel
        {
            get
            {
                // Scans from level 5 down and returns the deepest included level; with headings 2
                // and 4 included it returns 4.
                if (IncludeHeading5) { return 5; }
                if (IncludeHeading4) { return 4; }
                if (IncludeHeading3) { return 3; }
                if (IncludeHeading2) { return 2; }
                if (IncludeHeading1) { return 1; }

                // With no heading included, the range falls back to levels 1 through 3, paired
                // with UpperHeadingLevel's default of 1.
                return 3; //default
            }

        }

        public int UpperHeadingLevel
        {
            get
            {
                // Scans from level 1 up for the shallowest included level; with headings 2 and 4
                // it returns 2. As a result, Upper is never greater than Lower.
                if (IncludeHeading1) { return 1; }
                if (IncludeHeading2) { return 2; }
                if (IncludeHeading3) { return 3; }
                if (IncludeHeading4) { return 4; }
                if (IncludeHeading5) { return 5; }

                return 1; //default
            }

        }

    }
}
