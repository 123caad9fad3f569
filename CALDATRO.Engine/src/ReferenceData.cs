/*
 * Builds a list of reference rules once, at construction, from a comma-separated text resource,
 * and hands that list out through ReferenceRules. Each text line becomes one rule via
 * GetReferenceRule, so rules are only complete after the constructor returns.
 */
using CALDATRO.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using CALDATRO.Engine;
using CALDATRO;

public partial class ReferenceData : IReferenceData
{
    /// <summary>
    /// Filled only by the constructor, in file order; ReferenceRules returns this same list
    /// instance, so every caller shares its contents.
    /// </summary>
    private List<ReferenceRule> _rules = new List<ReferenceRule>();


    public ReferenceData()
    {

        // .Result blocks until the resource text is loaded; splitting on \n alone leaves any \r on
        // the last column of a line.
        var lines = LoadResource("Data.ReferenceRules.txt")
                .Result
                .Split(new[] { "\n" }, StringSplitOptions.None)
                .ToList();

        int isFirst = 0;
        foreach (var l in lines)
        {
            var cols = l.Split(new[] { "," }, StringSplitOptions.None)
                .ToList();
            // A line without commas, such as a blank line, stops loading altogether, so any later
            // lines are skipped.
            if (cols.Count == 1)
            {
                return;
            }
            // Needs at least 28 columns, and a line with fewer (but more than one) throws. Each
            // flag column is parsed as a number, where any nonzero value, e.g. 1 or 2, becomes
            // true.
            _rules.Add(GetReferenceRule(
                    Convert.ToInt32(cols[0]),
                    Convert.ToInt32(cols[1]),
                    Convert.ToInt32(cols[2]),
                    Convert.ToInt32(cols[3]),
                    Convert.ToInt32(cols[4]),
                    Convert.ToInt32(cols[5]),
                    Convert.ToInt32(cols[6]),
                    Convert.ToInt32(cols[7]),
                    Convert.ToInt32(cols[8]),
                    Convert.ToInt32(cols[9]),
                    Convert.ToInt32(cols[10]),
                    Convert.ToBoolean(Convert.ToInt32(cols[11])),
                    Convert.ToInt32(cols[12]),
                    Convert.ToBoolean(Convert.ToInt32(cols[13])),
                    Convert.ToBoolean(Convert.ToInt32(cols[14])),
                    Convert.ToBoolean(Convert.ToInt32(cols[15])),
                    Convert.ToBoolean(Convert.ToInt32(cols[16])),
                    Convert.ToBoolean(Convert.ToInt32(cols[17])),
                    Convert.ToBoolean(Convert.ToInt32(cols[18])),
                    Convert.ToBoolean(Convert.ToInt32(cols[19])),
                    Convert.ToInt32(cols[20]),
                    Convert.ToBoolean(Convert.ToInt32(cols[21])),
                    Convert.ToBoolean(Convert.ToInt32(cols[22])),
                    Convert.ToBoolean(Convert.ToInt32(cols[23])),
                    Convert.ToBoolean(Convert.ToInt32(cols[24])),
                    Convert.ToBoolean(Convert.ToInt32(cols[25])),
                    Convert.ToBoolean(Convert.ToInt32(cols[26])),
                    Convert.ToBoolean(Convert.ToInt32(cols[27]))
                ));
            isFirst++;
        }
    }

    public List<ReferenceRule> ReferenceRules()
    {
        return _rules;
    }
}
