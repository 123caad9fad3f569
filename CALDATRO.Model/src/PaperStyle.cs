/*
 * Plain data holders for paper formatting and reference-entry content. PaperStyle describes one
 * named style for a given paper style, format type and format version: its font, paragraph spacing
 * and indents, a single tab stop and an outline level. BaseStyle and ParagraphNextStyle name other
 * styles as text. The four Reference classes each carry a FormatVersionId alongside their text, or
 * prompt and help, tying a tip, question, item or literal to one format version.
 */
using System;
using Newtonsoft.Json;

namespace CALDATRO.Model
{
    public class PaperStyle
    {
        public Enums.PaperStyle Style { get; set; }

        public Enums.PaperFormatType Format { get; set; }

        public Enums.PaperFormatVersion FormatVersion { get; set; }

        public String Name { get; set; }

        public String BaseStyle { get; set; }

        public String FontName { get; set; }

        public int FontSize { get; set; }

        public Boolean FontBold { get; set; }

        public Boolean FontItalic { get; set; }

        /// <summary>
        /// FontUnderline and the paragraph and tab fields are integers whose units and codes are
        /// not defined in this class.
        /// </summary>
        public int FontUnderline { get; set; }

        public Boolean FontAllCaps { get; set; }

        public int ParagraphAlignment { get; set; }

        public int ParagraphFirstLineIndent { get; set; }

        public int ParagraphLineSpacing { get; set; }

        public int ParagraphSpaceBefore { get; set; }

        public int ParagraphSpaceAfter { get; set; }

        public String ParagraphNextStyle { get; set; }

        public int ParagraphLeftIndent { get; set; }

        public int ParagraphRightIndent { get; set; }

        public Boolean ParagraphSpaceBetweenSameStyles { get; set; }

        public int TabStopPosition { get; set; }

        public int TabStopAlignment { get; set; }

        public int OutlineLevel { get; set; }

    }

    public class ReferenceTip
    {
        public int TipId { get; set; }

        public int TipTypeId { get; set; }

        public int FormatVersionId { get; set; }

        public String Text { get; set; }
    }

    public class ReferenceQuestion
    {
        public int ReferenceQuestionId { get; set; }

        public int FormatVersionId { get; set; }

        public String Prompt { get; set; }

        public String Help { get; set; }
    }

    public class ReferenceItem
    {
        public int ReferenceItemId { get; set; }

        public int FormatVersionId { get; set; }

        public String Prompt { get; set; }

        public String Help { get; set; }

        /// <summary>
        /// ReferenceButtonId and AdditionalInfoId are plain integer links; no lookup happens here.
        /// </summary>
        public int ReferenceButtonId { get; set; }

        public int AdditionalInfoId { get; set; }
    }

    public class ReferenceLiteral
    {
        public int LiteralId { get; set; }

        public int FormatVersionId { get; set; }

        public String Text { get; set; }
    }

}
