/*
 * Holds one citation within a paper: its rendered text in four forms, the location details for
 * each kind of quoted source (chapter and verse, classical works, verse, plays and poems,
 * multi-volume works, letters, Greek and Roman texts, and start and end times for media), the IDs
 * linking it to its paper and reference, and its sync state. The constructor sets the text and
 * location fields to empty strings and creates placeholder Paper, Reference and note-list objects.
 * Read-only properties derive plain-text versions of the rendered values by stripping italic tags,
 * and build a bookmark name from the unique ID.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace CALDATRO.Model
{
    public class Citation
    {
        /// <summary>
        /// Sets every text and location field to an empty string, so these read as empty rather
        /// than null. The IDs, unique-ID strings, Note, CreatedDate and LastModifiedDate keep their
        /// type defaults: 0, null, DateTime.MinValue and null.
        /// </summary>
        public Citation()
        {
            this.EncryptedID = "";

            //MLA
            this.QuotationLocationType = Enums.CitationQuotationLocationType.None;

            // The four rendered forms of the citation text. Each may carry <i>...</i> markup,
            // which the matching WithoutFormatting property removes.
            this.Value = "";
            this.SubsequentValue = "";
            this.MultiWorkValue = "";
            this.MultiAuthorValue = "";

            this.QuotationLocationLabel = "";
            this.QuotationLocationValue = "";


            this.ChapterVerseAbbreviation = "";
            this.ChapterVerseChapter = "";
            this.ChapterVerseVerse = "";

            this.ClassicalWorkLocation = "";
            this.ClassicalPage = "";
            this.ClassicalVolume = "";
            this.ClassicalBook = "";
            this.ClassicalPart = "";
            this.ClassicalChapter = "";
            this.ClassicalSection = "";
            this.ClassicalParagraph = "";


            this.VersePlayPoemAct = "";
            this.VersePlayPoemScene = "";
            this.VersePlayPoemCanto = "";
            this.VersePlayPoemBook = "";
            this.VersePlayPoemPart = "";
            this.VersePlayPoemLine = "";

            this.MultiVolumeLetterNumber = "";
            this.MultiVolumePages = "";

            this.LetterFromTo = "";
            this.LetterDate = "";
            this.LetterSpecific = false;

            this.GreekRomanPageNumber = "";
            this.GreekRomanColumn = "";
            this.GreekRomanLine = "";

            this.TimeBasedMediaHoursStart = "";
            this.TimeBasedMediaMinutesStart = "";
            this.TimeBasedMediaSecondsStart = "";
            this.TimeBasedMediaHoursEnd = "";
            this.TimeBasedMediaMinutesEnd = "";
            this.TimeBasedMediaSecondsEnd = "";

            //convenience access to properties that will be very often needed
            this.Reference = new Reference();
            // Placeholder Paper and Reference objects (the Reference is created just above), so
            // their members can be read before the real related records are assigned. Their IDs
            // are not copied into PaperID or ReferenceID.
            this.Paper = new Paper();

            // Starts as an empty list, not null, so notes can be added or enumerated straight
            // away.
            CitationNotes = new List<Note>();
        }

        public int PaperID { get; set; }

        public int LocalPaperID { get; set; }

        public int DesktopPaperID { get; set; }

        public String PaperUniqueID { get; set; }

        public int PaperCitationID { get; set; }

        public int LocalPaperCitationID { get; set; }

        public int DesktopPaperCitationID { get; set; }

        public int ReferenceID { get; set; }

        public int LocalReferenceID { get; set; }

        public String ReferenceUniqueID { get; set; }

        public String CitationUniqueID { get; set; }

        public DateTime CreatedDate { get; set; }

        public String Value { get; set; }

        public String SubsequentValue { get; set; }

        public String MultiWorkValue { get; set; }

        public String MultiAuthorValue { get; set; }

        public String EncryptedID { get; set; }

        public Enums.CitationQuotationLocationType QuotationLocationType { get; set; }

        public String QuotationLocationLabel { get; set; }

        public String QuotationLocationValue { get; set; }

        public String ChapterVerseAbbreviation { get; set; }

        public String ChapterVerseChapter { get; set; }

        public String ChapterVerseVerse { get; set; }

        public String ClassicalWorkLocation { get; set; }

        public String ClassicalPage { get; set; }

        public String ClassicalVolume { get; set; }

        public String ClassicalBook { get; set; }

        public String ClassicalPart { get; set; }

        public String ClassicalChapter { get; set; }

        public String ClassicalSection { get; set; }

        public String ClassicalParagraph { get; set; }

        public String VersePlayPoemAct { get; set; }

        public String VersePlayPoemScene { get; set; }

        public String VersePlayPoemCanto { get; set; }

        public String VersePlayPoemBook { get; set; }

        public String VersePlayPoemPart { get; set; }

        public String VersePlayPoemLine { get; set; }

        public String MultiVolumeLetterNumber { get; set; }

        public String MultiVolumePages { get; set; }

        public String LetterFromTo { get; set; }

        public String LetterDate { get; set; }

        public Boolean LetterSpecific { get; set; }

        public String Note { get; set; }

        public Boolean IsDeleted { get; set; }

        public Boolean IsSynced { get; set; }

        public int SyncAttempted { get; set; }

        public DateTime? LastModifiedDate { get; set; }

        public int Location { get; set; }

        //relations

        public Paper Paper { get; set; }

        public Reference Reference { get; set; }

        public List<Note> CitationNotes { get; set; }

        public int ParentCitationID { get; set; }

        //convenience properties

        public String ValueWithoutFormatting
        {
            get
            {
                // A null Value gives an empty string instead of failing on Replace.
                if (Value == null)
                {
                    return "";
                }

                String retVal = Value;

                // Removes only the exact lowercase tags <i> and </i>. For example, "<i>Hamlet</i>
                // 3.1" becomes "Hamlet 3.1"; other tags and uppercase variants pass through
                // unchanged.
                retVal = retVal.Replace("<i>", "");
                retVal = retVal.Replace("</i>", "");

                return retVal;
            }
        }

        public String SubsequentValueWithoutFormatting
        {
            get
            {
                if (SubsequentValue == null)
                {
                    return "";
                }

                // Same null handling and tag removal as ValueWithoutFormatting, applied to
                // SubsequentValue.
                String retVal = SubsequentValue;

                retVal = retVal.Replace("<i>", "");
                retVal = retVal.Replace("</i>", "");


                return retVal;
            }
        }

        public String MultiWorkValueWithoutFormatting
        {
            get
            {
                if (MultiWorkValue == null)
                {
                    return "";
                }

                // Same null handling and tag removal as ValueWithoutFormatting, applied to
                // MultiWorkValue.
                String retVal = MultiWorkValue;

                retVal = retVal.Replace("<i>", "");
                retVal = retVal.Replace("</i>", "");


                return retVal;
            }
        }

        public String MultiAuthorValueWithoutFormatting
        {
            get
            {
                if (MultiAuthorValue == null)
                {
                    return "";
                }

                // Same null handling and tag removal as ValueWithoutFormatting, applied to
                // MultiAuthorValue.
                String retVal = MultiAuthorValue;

                retVal = retVal.Replace("<i>", "");
                retVal = retVal.Replace("</i>", "");


                return retVal;
            }
        }

        public String BookmarkName
        {
            get
            {
                // Without a unique ID there is no bookmark name, and an empty string is returned.
                if (this.CitationUniqueID == null)
                {
                    return "";
                }

                // Adds the prefix "bmCit_" and drops every hyphen, so unique ID "ab-12-cd" gives
                // "bmCit_ab12cd". All other characters are kept as they are.
                String retVal = "bmCit_" + this.CitationUniqueID.Replace("-", "");

                return retVal;
            }
        }

        public String GreekRomanPageNumber { get; set; }

        public String GreekRomanColumn { get; set; }

        public String GreekRomanLine { get; set; }

        public String TimeBasedMediaHoursStart { get; set; }

        public String TimeBasedMediaMinutesStart { get; set; }

        public String TimeBasedMediaSecondsStart { get; set; }

        public String TimeBasedMediaHoursEnd { get; set; }

        public String TimeBasedMediaMinutesEnd { get; set; }

        public String TimeBasedMediaSecondsEnd { get; set; }

        /// <summary>
        /// UseMultiWork and UseMultiAuthor are plain flags. Nothing in this class chooses among
        /// Value, MultiWorkValue and MultiAuthorValue based on them.
        /// </summary>
        public Boolean UseMultiWork { get; set; }

        public Boolean UseMultiAuthor { get; set; }
        
    }
}
