/*
 * Holds a student note attached to another entity, which is identified by its ID, encrypted ID and
 * type ID. EntityID and EntityTypeID expose the note in a generic entity shape: EntityID is an
 * alias for NoteID, and EntityTypeID is fixed to the Note entity type.
 */
using System;
using Newtonsoft.Json;

namespace CALDATRO.Model
{
    public class Note
    {
        /// <summary>
        /// Subject and EncryptedID start empty rather than null, while StudentNote stays null.
        /// </summary>
        public Note()
        {
            this.Subject = "";
            this.EncryptedID = "";
        }

        public int NoteID { get; set; }

        public int CustomerID { get; set; }

        public String Subject { get; set; }

        public String StudentNote { get; set; }

        public DateTime CreatedDate { get; set; }

        public int AssociatedEntityID { get; set; }

        public String AssociatedEntityEncryptedID { get; set; }

        public int AssociatedEntityTypeID { get; set; }

        public Boolean IsDismissed { get; set; }

        public DateTime LastModifiedDate { get; set; }

        public String EncryptedID { get; set; }

        public int EntityID
        {
            get
            {
                return this.NoteID;
            }

            set
            {
                this.NoteID = value;
            }
        }

        public int EntityTypeID
        {
            get
            {
                // Reads always return the Note type value. The setter only reassigns its own
                // parameter, so an assignment leaves nothing changed.
                return (int)Enums.EntityType.Note;
            }

            set
            {
                value = (int)Enums.EntityType.Note;
            }
        }

        public DateTime CreatedDateConverted { get; set; }

        public DateTime LastModifiedDateConverted { get; set; }
    }
}
