/*
 * Describes the layout rules for one paper type, format type and format version. It sets which
 * title page, first-page title and running head to include, whether the reference section starts
 * after a page break, and the default date format. It also names the style to use for each part of
 * the paper, from body text and block quotes to headings 1 to 5 and the reference section header.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace CALDATRO.Model
{
    public class PaperTemplate
    {
        public PaperTemplate()
        {
            
        }

        public Enums.PaperType PaperType { get; set; }

        public Enums.PaperFormatType FormatType { get; set; }

        public Enums.PaperFormatVersion FormatVersion { get; set; }

        /// <summary>
        /// The constructor leaves this list null, so it must be assigned before it is enumerated.
        /// The style-name strings below are plain text, and nothing here links them to entries in
        /// this list.
        /// </summary>
        public List<PaperStyle> Styles { get; set; }

        public Boolean IncludeTitlePage { get; set;  }

        public Boolean IncludeFirstPageTitle { get; set; }

        public Boolean IncludeRunningHead { get; set;  }

        public Boolean IncludePageBreakBeforeReferenceSection { get; set;  }

        public String DefaultDateFormat { get; set; }

        public String DefaultStyleName { get; set; }

        public String TitlePageStyleName { get; set; }

        public String FirstPageTitleStyleName { get; set; }

        public String RunningHeadStyleName { get; set; }

        public String BlockQuoteStyleName { get; set; }

        public String Heading1StyleName { get; set; }

        public String Heading2StyleName { get; set; }

        public String Heading3StyleName { get; set; }

        public String Heading4StyleName { get; set; }

        public String Heading5StyleName { get; set; }

        public String ReferenceSectionHeader { get; set; }

        public String ReferenceSectionHeaderStyleName { get; set; }

    }
}
