/*
 * Filters a reference list by APA and MLA format. Both flags start true, so a new filter shows
 * both.
 */
using System;
using Newtonsoft.Json;

namespace CALDATRO.Model
{
    public class ReferenceFilter
    {
        public ReferenceFilter()
        {
            ShowAPA = true;
            ShowMLA = true;
        }


        public Boolean ShowAPA { get; set; }

        public Boolean ShowMLA { get; set; }

    }
}
