/*
 * A reference type as a plain data record that can hold other reference types in Children, so
 * instances can form a tree.
 */
using System;
using System.Collections.Generic;

namespace CALDATRO.Model
{
    public class ReferenceType
    {
        public ReferenceType()
        {
            this.LookupWords = "";
            this.DisplayHelp = "";
            this.PrintOnReferencePage = true;
            // Children starts as an empty list rather than null, so callers can add to it or loop
            // over it at once. Of the strings, only DisplayName is left null.
            this.Children = new List<ReferenceType>();
        }

        public int ReferenceTypeId { get; set; }

        public int FormatVersionId { get; set; }

        public int Mother { get; set; }

        public int SortOrder { get; set; }

        public Boolean IsTerminal { get; set; }

        public String DisplayName { get; set; }

        public String DisplayHelp { get; set; }

        public String LookupWords { get; set; } // "/word/" tokens

        public Boolean PrintOnReferencePage { get; set; }

        public Enums.CitationType CitationType { get; set; }

        public List<ReferenceType> Children { get; set; }
    }
}
