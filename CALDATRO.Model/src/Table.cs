/*
 * Data holder for a table's size, title, note and Enums.PaperFormatType; the row and column counts
 * default to 0 and are not range-checked here.
 */
namespace CALDATRO.Model
{
    public class Table
    {
        public Table()
        { }

        public int NumberOfRows { get; set; }
        public int NumberOfColumns { get; set; }
        public string Note { get; set; }
        public string Title { get; set; }
        public Enums.PaperFormatType Format { get; set; }
    }
}
