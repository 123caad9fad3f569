/*
 * Reports the outcome of syncing one entity: its status, original and new GUIDs, a message, the
 * entity itself and its type.
 */
using System;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;

namespace CALDATRO.Model
{
    public class SyncResult
    {
        public SyncResult()
        {
            // The status is NoChange until another value is assigned.
            SyncStatus = Enums.SyncStatus.NoChange;
        }

        public Enums.SyncStatus SyncStatus { get; set; }

        public String OriginalGUID { get; set; }

        public String NewGUID { get; set; }

        public String Message { get; set; }

        public Object Entity { get; set; }

        public Enums.EntityType EntityType { get; set; }
    }
   
}
