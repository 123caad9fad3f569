/*
 * The reference record: identity, type and format IDs, formatted text, note, annotation, and sync
 * and creation data. It also carries the fields linking it to one paper, and its rules, rule
 * answers, names and citations. The constructor gives most strings an empty value and each of the
 * four lists a new list, and marks the reference for printing on the reference page.
 * ValueWithoutFormatting derives plain text from Value.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace CALDATRO.Model
{
    public class Reference
    {
        public Reference()
        {
            this.Name = "";
            this.Value = "";
            this.OrderByValue = "";
            this.LegacyReferenceData = "";
            this.Note = "";
            this.Annotation = "";
            this.EncryptedID = "";
            this.CreatedInVersion = "";
            this.CreatedOnLicenseID = "";
            this.CreatedInSessionID = "";
            this.MultiWorkValue = "";
            this.ReferenceType = "";
            // This is the only flag that starts true. IsDeleted, IsSynced, IsInPaper, AddToPaper,
            // RemoveFromPaper and UseMultiWork all start false.
            this.PrintOnReferencePage = true;
            this.Rules = new List<ReferenceRule>();
            this.RuleData = new List<ReferenceRuleData>();
            this.RuleDataName = new List<ReferenceRuleDataName>();
            this.Citations = new List<Citation>();
        }

        public int ReferenceID { get; set; }

        public int LocalReferenceID { get; set; }

        public String ReferenceUniqueID { get; set; }

        public int CustomerID { get; set; }

        public int ReferenceTypeID { get; set; }

        public int FormatID { get; set; }

        public int FormatVersionID { get; set; }

        public String Name { get; set; }

        /// <summary>
        /// The constructor does not set this, so it stays null until assigned, unlike Name.
        /// </summary>
        public String DefaultName { get; set; }

        public String Value { get; set; }

        public String OrderByValue { get; set; }

        public String LegacyReferenceData { get; set; }

        public Boolean PrintOnReferencePage { get; set; }

        public String Note { get; set; }

        public String Annotation { get; set; }

        public String EncryptedID { get; set; }

        public DateTime CreatedDate { get; set; }

        public DateTime LastModifiedDate { get; set; }

        public Boolean IsDeleted { get; set; }

        public Boolean IsSynced { get; set; }

        public int SyncAttempted { get; set; }

        public Enums.ReferenceCreationLocation CreationLocation { get; set; }

        public String CreatedInVersion { get; set; }

        public Enums.Platform CreatedOnPlatform { get; set; }

        public String CreatedOnLicenseID { get; set; }

        public String CreatedInSessionID { get; set; }

        public Enums.CitationType CitationType { get; set; }

        //paper reference

        public int PaperReferenceID { get; set; }

        public int LocalPaperReferenceID { get; set; }

        public String PaperReferenceUniqueID { get; set; }

        public int PaperID { get; set; }

        public int LocalPaperID { get; set; }

        public String PaperUniqueID { get; set; }

        public DateTime AddedToPaperDate { get; set; }

        public Boolean IsInPaper { get; set; }

        public Boolean AddToPaper { get; set; }

        public Boolean RemoveFromPaper { get; set; }

        public Boolean UseMultiWork { get; set; }

        public String MultiWorkValue { get; set; }

        //relations

        public List<ReferenceRule> Rules { get; set; }

        public List<ReferenceRuleData> RuleData { get; set; }

        public List<ReferenceRuleDataName> RuleDataName { get; set; }

        public List<Citation> Citations { get; set; }

        //convenience properties

        public String ReferenceType { get; set; }

        /// <summary>
        /// The author properties, like ReferenceUniqueID and the paper-link unique ID, are not set
        /// by the constructor and start null.
        /// </summary>
        public String AuthorString { get; set; }

        public String AuthorFirstName { get; set; }

        public String AuthorLastName { get; set; }

        public String ValueWithoutFormatting
        {
            get
            {
                // A null Value gives an empty string rather than null.
                if (Value == null)
                {
                    return "";
                }

                // Only the exact lowercase tags are removed: "<i>Title</i>. City" becomes "Title.
                // City", while "<I>" or "<b>" are left in place.
                return Value.Replace("<i>", "").Replace("</i>", "");
            }
        }
    }
}
