/*
 * Data record for a customer's tag. The constructor starts EntityTags as an empty list and
 * EncryptedID as an empty string, so neither is null on a new Tag; the other properties keep their
 * type defaults.
 */
using System;
using System.Collections.Generic;

namespace CALDATRO.Model
{
    public class Tag
    {
        public Tag()
        {
            this.EntityTags = new List<EntityTag>();
            this.EncryptedID = "";
        }

        public int TagID { get; set; }
        public int CustomerID { get; set; }
        public string Value { get; set; }
        public DateTime CreatedDate { get; set; }
        public string EncryptedID { get; set; }
        public List<EntityTag> EntityTags { get; set; }
        /// <summary>
        /// Stored separately from EntityTags; nothing in this class keeps it equal to
        /// EntityTags.Count.
        /// </summary>
        public int TagCount { get; set; }
        public string TagUniqueID { get; set; }
        public DateTime LastModifiedDate { get; set; }

        public bool IsDeleted { get; set; }
    }
}
