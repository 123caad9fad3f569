/*
 * Plain data holder for a figure: its caption, an image path or clipboard flag, and an
 * Enums.PaperFormatType value.
 */
namespace CALDATRO.Model
{
    public class Figure
    {
        public Figure()
        { }

        public string Caption { get; set; }
        public bool UseClipboard { get; set; }
        public string ImagePath { get; set; }
        public Enums.PaperFormatType Format { get; set; }

    }
}
