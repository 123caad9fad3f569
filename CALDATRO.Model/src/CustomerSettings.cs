using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;

namespace CALDATRO.Model
{
    //this class is used in memory and is derived from the customer class for quick access
    //does not have extra tables
    public class CustomerSettings
    {
        /// <summary>
        /// Backing fields for the two properties whose getters turn null into "".
        /// </summary>
        private String _googleCalendarName;
        private String _googleCalendarRefreshToken;

        public CustomerSettings()
        {
        }

        public int CustomerID { get; set; }

        public String DefaultFilePath { get; set; }

        public String GoogleCalendarRefreshToken
        {
            get
            {
                // The getter writes "" back into the field when it is null, so it never returns
                // null even though the setter accepts null.
                _googleCalendarRefreshToken = _googleCalendarRefreshToken == null ? "" : _googleCalendarRefreshToken;

                return _googleCalendarRefreshToken;
            }
            set
            {
                _googleCalendarRefreshToken = value;
            }
        }

        public String GoogleCalendarName
        {
            get
            {
                // Same null-to-"" normalisation as GoogleCalendarRefreshToken.
                _googleCalendarName = _googleCalendarName == null ? "" : _googleCalendarName;

                return _googleCalendarName;
            }
            set
            {
                _googleCalendarName = value;
            }
        }

        public bool GoogleCalendarImport { get; set; }

        public bool GoogleCalendarExport { get; set; }

        public DateTime? LastGoogleSyncDate { get; set; } // the last time checked for Google calendar events.

        public int ThemeID { get; set; } //in case we move the ThemeEnum...

        public Boolean IsSendDailyEmail { get; set; } //used to determine if daily email should be sent

        public Boolean IsIncludeOverdue { get; set; } //in addition to todays due items, include overdue items on daily email

        public Boolean IsSendWeeklyEmail { get; set; } //used to determine if today is time to send a weekly digest email

        public Boolean IncludeAssignments { get; set; } //should assignments be included on daily email...

        public Boolean IncludeTodos { get; set; } //should todos be included on daily email...

        public Boolean IncludePapers { get; set; } //should paper parent sections be included on daily email

        public Boolean IncludePaperSteps { get; set; } //should paper child sections be included on daily email

        public int CalendarViewID { get; set; } //default calendar view on startup of customer

        /// <summary>
        /// A new instance holds 0, so autosave starts off.
        /// </summary>
        public byte PaperAutoSave { get; set; } // off = 0, minutes = 1, hours = 2

        public Boolean HasAssociatedGoogleCalendar
        {
            get
            {
                Boolean retVal = false;
                // A token made only of whitespace counts as no associated calendar.
                if (this.GoogleCalendarRefreshToken != null && this.GoogleCalendarRefreshToken.Trim().Length > 0)
                {
                    retVal = true;
                }
                return retVal;
            }
        }

        /// <summary>
        /// Not created by the constructor, so it is null until assigned.
        /// </summary>
        public List<String> GoogleCalendarList { get; set; }


        public String DropboxToken { get; set; }

        public String DropboxSecret { get; set; }

        //to know what hour the student would like the calendar to display at the top of the page - minus 1
        public int StartHour { get; set; }

        //to know what day the student would like the calendar to show as the first day - plus 1
        public int StartDayOfWeek { get; set; }

        public Boolean HasAssociatedDropbox
        {
            get
            {
                Boolean retVal = false;
                // Both token and secret must be non-blank. If either is null, empty or whitespace,
                // the result is false.
                if (this.DropboxToken != null && this.DropboxSecret != null
                    && this.DropboxToken.Trim().Length > 0 && this.DropboxSecret.Trim().Length > 0)
                {
                    retVal = true;
                }
                return retVal;
            }
        }

        public bool IncludeHelpText { get; set; }

        public bool IncludeTests { get; set; }

        public int DefaultMLAFormatVersionID { get; set; }
    }
}
