/*
 * Plain data record that joins one tag (TagID) to one entity (EntityID, EntityTypeID, EntityName)
 * for a customer; Tag.EntityTags holds a list of these.
 */
using System;

namespace CALDATRO.Model
{
    public class EntityTag
    {
        public int EntityTagID { get; set; }
        public int EntityID { get; set; }
        public int TagID { get; set; }
        public int CustomerID { get; set; }
        public int EntityTypeID { get; set; }
        public string EntityName { get; set; }
        public DateTime CreatedDate { get; set; }

        public EntityTag()
        { }
    }
}
