/*
 * Maps each of the four paper types to a PaperTemplate holding its format, style set, section
 * switches and style names. APA types use the APA6 styles from PaperStyleEngine and MLA types use
 * the MLA7 styles. Within a format, discussion posts turn off the title page, first-page title,
 * running head and the page break before the reference section, and research papers turn them on.
 * The style names are plain strings stored on the template and are not checked here against the
 * fetched Styles.
 */
using CALDATRO.Model;
using CALDATRO.Engine;

namespace CALDATRO.Engine
{
    public class PaperTemplateEngine
    {
		/// <summary>
		/// Created with each PaperTemplateEngine. PaperEngine makes a new engine for every default
		/// paper, so each template gets its styles from a new style engine.
		/// </summary>
		private PaperStyleEngine _styleEngine = new PaperStyleEngine();

		public PaperTemplateEngine()
		{
		}

        /// <summary>
        /// A type matching no branch returns a template with only PaperType set and every other
        /// member left at its default.
        /// </summary>
        public PaperTemplate GetPaperTemplate(Enums.PaperType type)
        {
            PaperTemplate pt = new PaperTemplate();
            
            pt.PaperType = type;

            // APADiscussion and APAResearch differ only in the four Include switches. The style
            // names, section header and date format are identical.
            if(type == Enums.PaperType.APADiscussion)
            {
                pt.FormatType = Enums.PaperFormatType.APA;
                pt.FormatVersion = Enums.PaperFormatVersion.APA6;
                // Styles are fetched again on every call rather than shared between templates.
                pt.Styles = _styleEngine.GetPaperStylesForFormat(Enums.PaperFormatVersion.APA6);
                pt.IncludeTitlePage = false;
                pt.IncludeFirstPageTitle = false;
                pt.IncludeRunningHead = false;
                pt.IncludePageBreakBeforeReferenceSection = false;
                pt.DefaultStyleName = "APA";
                pt.TitlePageStyleName = "APA Heading Center";
                // APA uses one centered heading style for both the title page and the first-page
                // title.
                pt.FirstPageTitleStyleName = "APA Heading Center";
                pt.RunningHeadStyleName = "APA Page Heading";
                pt.BlockQuoteStyleName = "APA Block Quote 1st para";
                pt.Heading1StyleName = "APA Heading 1";
                pt.Heading2StyleName = "APA Heading 2";
                pt.Heading3StyleName = "APA Heading 3";
                pt.Heading4StyleName = "APA Heading 4";
                pt.Heading5StyleName = "APA Heading 5";
                pt.ReferenceSectionHeader = "References";
                pt.ReferenceSectionHeaderStyleName = "APA Heading Center Included In TOC";
                // Custom .NET format: full month name, day without a leading zero, a comma and a
                // four-digit year.
                pt.DefaultDateFormat = "MMMM d, yyyy";
            }
            else if(type == Enums.PaperType.APAResearch)
            {
                pt.FormatType = Enums.PaperFormatType.APA;
                pt.FormatVersion = Enums.PaperFormatVersion.APA6;
                pt.Styles = _styleEngine.GetPaperStylesForFormat(Enums.PaperFormatVersion.APA6);
                pt.IncludeTitlePage = true;
                pt.IncludeFirstPageTitle = true;
                pt.IncludeRunningHead = true;
                pt.IncludePageBreakBeforeReferenceSection = true;
                pt.DefaultStyleName = "APA";
                pt.TitlePageStyleName = "APA Heading Center";
                pt.FirstPageTitleStyleName = "APA Heading Center";
                pt.RunningHeadStyleName = "APA Page Heading";
                pt.BlockQuoteStyleName = "APA Block Quote 1st para";
                pt.Heading1StyleName = "APA Heading 1";
                pt.Heading2StyleName = "APA Heading 2";
                pt.Heading3StyleName = "APA Heading 3";
                pt.Heading4StyleName = "APA Heading 4";
                pt.Heading5StyleName = "APA Heading 5";
                pt.ReferenceSectionHeader = "References";
                pt.ReferenceSectionHeaderStyleName = "APA Heading Center Included In TOC";
                pt.DefaultDateFormat = "MMMM d, yyyy";
            }
            else if(type == Enums.PaperType.MLADiscussion)
            {
                pt.FormatType = Enums.PaperFormatType.MLA;
                // Both MLA templates take the MLA7 version and its styles. The paper's own
                // PaperFormatVersionID is set separately by its caller.
                pt.FormatVersion = Enums.PaperFormatVersion.MLA7;
                pt.Styles = _styleEngine.GetPaperStylesForFormat(Enums.PaperFormatVersion.MLA7);
                pt.IncludeTitlePage = false;
                pt.IncludeFirstPageTitle = false;
                pt.IncludeRunningHead = false;
                pt.IncludePageBreakBeforeReferenceSection = false;
                pt.DefaultStyleName = "MLA";
                // MLA uses separate styles for the title page block and the centered first-page
                // title.
                pt.TitlePageStyleName = "MLA Title Info";
                pt.FirstPageTitleStyleName = "MLA Heading Center";
                pt.RunningHeadStyleName = "MLA Page Heading";
                pt.BlockQuoteStyleName = "MLA Block Quote 1st para";
                pt.Heading1StyleName = "MLA Section Heading 1";
                pt.Heading2StyleName = "MLA Section Heading 2";
                pt.Heading3StyleName = "MLA Section Heading 3";
                pt.Heading4StyleName = "MLA Section Heading 4";
                pt.Heading5StyleName = "MLA Section Heading 5";
                // The reference section is headed "Works Cited" for MLA rather than "References".
                pt.ReferenceSectionHeader = "Works Cited";
                pt.ReferenceSectionHeaderStyleName = "MLA Heading Center Included In TOC";
                // Day first, then the full month name and a four-digit year, with no comma.
                pt.DefaultDateFormat = "d MMMM yyyy";
            }
			else if(type == Enums.PaperType.MLAResearch)
			{
				// Same values as MLADiscussion except the four Include switches, which are all
				// true.
				pt.FormatType = Enums.PaperFormatType.MLA;
				pt.FormatVersion = Enums.PaperFormatVersion.MLA7;
				pt.Styles = _styleEngine.GetPaperStylesForFormat(Enums.PaperFormatVersion.MLA7);
				pt.IncludeTitlePage = true;
				pt.IncludeFirstPageTitle = true;
				pt.IncludeRunningHead = true;
				pt.IncludePageBreakBeforeReferenceSection = true;
				pt.DefaultStyleName = "MLA";
				pt.TitlePageStyleName = "MLA Title Info";
				pt.FirstPageTitleStyleName = "MLA Heading Center";
				pt.RunningHeadStyleName = "MLA Page Heading";
				pt.BlockQuoteStyleName = "MLA Block Quote 1st para";
				pt.Heading1StyleName = "MLA Section Heading 1";
				pt.Heading2StyleName = "MLA Section Heading 2";
				pt.Heading3StyleName = "MLA Section Heading 3";
				pt.Heading4StyleName = "MLA Section Heading 4";
				pt.Heading5StyleName = "MLA Section Heading 5";
				pt.ReferenceSectionHeader = "Works Cited";
				pt.ReferenceSectionHeaderStyleName = "MLA Heading Center Included In TOC";
				pt.DefaultDateFormat = "d MMMM yyyy";
			}
            
            // Each call returns a new template object, so callers may change it freely.
            return pt;
        }
    }
}
