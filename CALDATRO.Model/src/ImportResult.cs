/*
 * Reports the outcome of importing one entity: a status, the original and new GUIDs, a message and
 * the entity itself.
 */
using System;

namespace CALDATRO.Model
{
    public class ImportResult
    {
        public Enums.ImportStatus Status { get; set; }

        public String OriginalGUID { get; set; }

        public String NewGUID { get; set; }

        public String Message { get; set; }

        public Object Entity { get; set; }
    }
}
