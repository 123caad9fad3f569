/*
 * Builds a list of reference rules from comma-separated text, one rule per newline-separated row.
 * The constructor parses the rows in order and passes each one's fields to GetReferenceRule, so
 * all parsing happens at construction.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Newtonsoft.Json;
using CALDATRO.Model;
using Microsoft.CSharp;

namespace CALDATRO.Engine
{
    public partial class ExternalReferenceData : IReferenceData
    {
        /// <summary>
        /// Filled only by the constructor, in the order the rows appear.
        /// </summary>
        List<ReferenceRule> _rules = new List<ReferenceRule>();

        public ExternalReferenceData(string ruleData)
        {

            var rowData = ruleData.Split(new string[] { "\n" }, StringSplitOptions.None).ToList();
            int count = 0;
            foreach (var row in rowData)
            {
                var stuff = row.Split(new string[] { "," }, StringSplitOptions.None).ToList();
                // A row with no comma, such as a blank trailing line, ends parsing entirely, so
                // rows after it are never read.
                if (stuff.Count == 1)
                    return;

                // Each row needs at least 28 fields or indexing throws, and a non-numeric field
                // makes Convert.ToInt32 throw. Flag columns are read as integers and then turned
                // into bools, so "0" gives false and "2" gives true.
                _rules.Add(GetReferenceRule(System.Convert.ToInt32(stuff[0]), System.Convert.ToInt32(stuff[1]), System.Convert.ToInt32(stuff[2]), System.Convert.ToInt32(stuff[3]), System.Convert.ToInt32(stuff[4]), System.Convert.ToInt32(stuff[5]), System.Convert.ToInt32(stuff[6]), System.Convert.ToInt32(stuff[7]), System.Convert.ToInt32(stuff[8]), System.Convert.ToInt32(stuff[9]), System.Convert.ToInt32(stuff[10]), System.Convert.ToBoolean(System.Convert.ToInt32(stuff[11])), System.Convert.ToInt32(stuff[12]), System.Convert.ToBoolean(System.Convert.ToInt32(stuff[13])), System.Convert.ToBoolean(System.Convert.ToInt32(stuff[14])), System.Convert.ToBoolean(System.Convert.ToInt32(stuff[15])), System.Convert.ToBoolean(System.Convert.ToInt32(stuff[16])), System.Convert.ToBoolean(System.Convert.ToInt32(stuff[17])), System.Convert.ToBoolean(System.Convert.ToInt32(stuff[18])), System.Convert.ToBoolean(System.Convert.ToInt32(stuff[19])), System.Convert.ToInt32(stuff[20]), System.Convert.ToBoolean(System.Convert.ToInt32(stuff[21])), System.Convert.ToBoolean(System.Convert.ToInt32(stuff[22])), System.Convert.ToBoolean(System.Convert.ToInt32(stuff[23])), System.Convert.ToBoolean(System.Convert.ToInt32(stuff[24])), System.Convert.ToBoolean(System.Convert.ToInt32(stuff[25])), System.Convert.ToBoolean(System.Convert.ToInt32(stuff[26])), System.Convert.ToBoolean(System.Convert.ToInt32(stuff[27]))));

                count++;
            }

        }
    }
}
