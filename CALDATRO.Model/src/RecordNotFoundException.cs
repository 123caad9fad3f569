/*
 * Exception for a missing record that carries the entity type name and an integer ID. Message is
 * rebuilt from these on each read, so ("Paper", 42) gives "Paper record [42] not found."
 */
using System;

namespace CALDATRO.Model
{
    public class RecordNotFoundException : Exception
    {
        public RecordNotFoundException(String entityType, int id)
        {
            this.EntityType = entityType;
            this.ID = id;
        }

        public override string Message
        {
            get
            {
                return this.EntityType + " record [" + this.ID + "] not found.";
            }
        }

        public String EntityType { get; set; }

        public int ID { get; set; }
    }
}
