using System;
using Newtonsoft.Json;

namespace CALDATRO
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
