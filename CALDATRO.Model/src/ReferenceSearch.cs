/*
 * Holds reference search criteria and normalizes them as they are read. The text getters replace
 * null with an empty string, and Name, Notes, PaperName and Contents also surround non-empty text
 * with % characters, while TagValues is returned unwrapped. The date getters fill in a missing
 * bound, then move From back to the start of its day and Thru forward to the last second of its
 * day. FormatID treats null as 0. Each getter writes its normalized value back into its backing
 * field before returning it.
 */
using System;

namespace CALDATRO.Model
{
    public class ReferenceSearch
    {
        private String _name = string.Empty;
        private String _notes = string.Empty;

        private DateTime? _createdFrom;

        private DateTime? _createdThru;

        private int? _formatId = 0;
        private String _paperName = string.Empty;
        private String _contents = string.Empty;
        private String _tagValues = string.Empty;

        public String Name
        {
            get
            {
                this._name = this._name ?? string.Empty;
                // Non-empty text is wrapped, so "smith" reads as "%smith%"; empty text stays
                // empty.
                this._name = this._name.Length > 0 ? string.Format("{0}{1}{2}", "%", this._name, "%") : this._name;

                return this._name;
            }

            set
            {
                this._name = value;
            }
        }

        public String Notes
        {
            get
            {
                this._notes = this._notes ?? string.Empty;
                this._notes = this._notes.Length > 0 ? string.Format("{0}{1}{2}", "%", this._notes, "%") : this._notes;

                return this._notes;
            }

            set
            {
                this._notes = value;
            }
        }

        public DateTime? CreatedThru
        {
            get
            {
                // An unset upper bound means the current moment.
                this._createdThru = !this._createdThru.HasValue ? DateTime.Now : this._createdThru;
                // Keeps only the date and sets the time to 23:59:59, so a bound of 10:15 on some
                // day covers everything up to the last whole second of that day.
                this._createdThru = new DateTime(this._createdThru.Value.Year, this._createdThru.Value.Month, this._createdThru.Value.Day, 23, 59, 59);

                return this._createdThru;
            }

            set
            {
                this._createdThru = value;
            }
        }

        public DateTime? CreatedFrom
        {
            get
            {
                // An unset lower bound reaches back 100 years from now.
                this._createdFrom = !this._createdFrom.HasValue ? DateTime.Now.AddYears(-100) : this._createdFrom;
                // Truncates to midnight, so the whole starting day is included.
                this._createdFrom = new DateTime(this._createdFrom.Value.Year, this._createdFrom.Value.Month, this._createdFrom.Value.Day, 0, 0, 0);

                return this._createdFrom ?? DateTime.Now.AddYears(-100);
            }

            set
            {
                this._createdFrom = value;
            }
        }

        public DateTime CreatedDateFromConverted { get; set; }

        public DateTime CreatedDateThruConverted { get; set; }

        public int? FormatID
        {
            get
            {
                // Both null and the initial value read as 0.
                this._formatId = this._formatId ?? 0;

                return this._formatId;
            }

            set
            {
                this._formatId = value;
            }
        }

        public String PaperName
        {
            get
            {
                this._paperName = this._paperName ?? string.Empty;
                this._paperName = this._paperName.Length > 0 ? string.Format("{0}{1}{2}", "%", this._paperName, "%") : this._paperName;

                return this._paperName;
            }

            set
            {
                this._paperName = value;
            }
        }

        public String Contents
        {
            get
            {
                this._contents = this._contents ?? string.Empty;
                this._contents = this._contents.Length > 0 ? string.Format("{0}{1}{2}", "%", this._contents, "%") : this._contents;

                return this._contents;
            }

            set
            {
                this._contents = value;
            }
        }

        public String TagValues
        {
            get
            {
                // Unlike the other text criteria, tag values are not wrapped in % characters.
                this._tagValues = this._tagValues ?? string.Empty;

                return this._tagValues;
            }

            set
            {
                this._tagValues = value;
            }
        }
    }
}
