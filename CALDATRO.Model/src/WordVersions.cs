/*
 * Records which Word versions were found and lists them as text.
 */
using System;
using Newtonsoft.Json;


namespace CALDATRO.Model
{
    public class WordVersions
    {
        public Boolean Has2011 { get; set; }

        public Boolean Has2016 { get; set; }

        public Boolean HasAny { get; set; }

        /// <summary>
        /// Builds a comma-separated list in the order 2011, then 2016. Both flags give "2011,2016",
        /// a single flag gives just that year, and neither gives "None Installed". HasAny is not
        /// consulted.
        /// </summary>
        public String Versions {
            get
            {
                String retVal = "None Installed";
                Boolean found = false;

                if (this.Has2011)
                {
                    retVal = "2011";
                    found = true;
                }

                if (this.Has2016)
                {
                    if (found)
                    {
                        retVal += ",2016";
                    }
                    else
                    {
                        retVal = "2016";
                        found = true;
                    }
                }

                return retVal;
            }
        }

    }
}
