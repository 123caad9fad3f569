/*
 * The paper record: identity, title-page fields, dates, file location, sync and creation data,
 * plus its template, table of contents, references and citations. The constructor sets most string
 * fields to empty and both lists to new lists, so a new paper can be read without null checks.
 * Derived properties give the full file path, a display name, and the references not marked
 * deleted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace CALDATRO.Model
{
    public class Paper
    {
        public Paper()
        {
            this.Title = "";
            this.RunningHead = "";
            this.StudentName = "";
            this.Institution = "";
            this.Teacher = "";
            this.CourseName = "";
            this.CourseNumber = "";
            this.TitlePageDate = "";
            this.FilePath = "";
            this.FileName = "";
            this.CustomFileName = "";
            this.CreatedInVersion = "";
            this.CreatedOnLicenseID = "";
            this.CreatedInSessionID = "";
            this.References = new List<Reference>();
            this.Citations = new List<Citation>();
        }

        public int PaperID { get; set; }

        public int LocalPaperID { get; set; }

        public int DesktopPaperID { get; set; }

        public Guid PaperUniqueID { get; set; }

        public int CustomerID { get; set; }

        public int PaperFormatID { get; set; }

        public int PaperFormatVersionID { get; set; }

        public Enums.PaperType PaperType { get; set; }

        public String Title { get; set; }

        public String RunningHead { get; set; }

        public String StudentName { get; set; }

        public String Institution { get; set; }

        public String Teacher { get; set; }

        public String CourseName { get; set; }

        public String CourseNumber { get; set; }

        public String TitlePageDate { get; set; }

        public DateTime CreatedDate { get; set; }

        public DateTime LastOpenDate { get; set; }

        /// <summary>
        /// Nullable, unlike the other dates, so a paper can have no modification time.
        /// </summary>
        public DateTime? LastModifiedDate { get; set; }

        public DateTime StartDate { get; set; }

        public DateTime FinalDueDate { get; set; }

        public Boolean IsComplete { get; set; }

        public String FilePath { get; set; }

        public String FileName { get; set; }

        public String CustomFileName { get; set; }

        public Boolean IncludeAbstract { get; set; }

        public Boolean IncludeTableOfContents { get; set; }

        public Boolean IsDeleted { get; set; }

        public Boolean IsSynced { get; set; }

        public int SyncAttempted { get; set; }

        public Enums.PaperCreationLocation CreationLocation { get; set; }

        public String CreatedInVersion { get; set; }

        public Enums.Platform CreatedOnPlatform { get; set; }

        public String CreatedOnLicenseID { get; set; }

        public String CreatedInSessionID { get; set; }

        //relations

        public PaperTemplate PaperTemplate { get; set; }

        public PaperTableOfContents TableOfContents { get; set; }

        public List<Reference> References { get; set; }

        public List<Citation> Citations { get; set; }

        //convenience properties

        public Boolean FileExists { get; set; }

        public String PaperTypeString { get; set; }

        public String FullFilePath
        {
            get
            {
                // Joined with a forward slash: FilePath "Docs" and FileName "a.docx" give
                // "Docs/a.docx". An empty FilePath gives "/a.docx".
                return this.FilePath + "/" + this.FileName;
            }
        }

        private String _displayName;

        public String DisplayName
        {
            get
            {
                // A name set explicitly wins. Otherwise Title is used, or FileName when Title is
                // null or empty. Setting DisplayName back to null restores this fallback.
                return this._displayName ?? (String.IsNullOrEmpty(this.Title) ? this.FileName : this.Title);
            }
            set
            {
                this._displayName = value;
            }
        }

        public List<Reference> VisibleReferences
        {
            get
            {
                // Filters References again on every read and returns a new list, so adding to or
                // removing from the result does not change the paper.
                return this.References.Where(x => !x.IsDeleted).ToList();
            }
        }
    }
}
