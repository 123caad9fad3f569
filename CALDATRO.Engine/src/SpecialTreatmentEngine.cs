/*
 * Turns the people in a ReferenceRule into formatted name strings for reference-list entries and
 * in-text citations, in APA sixth and MLA seventh and eighth styles. RunSpecialTx and
 * RunCitationSpecialTx pick a private formatter from the rule's SpecialTxId or CitationSpecialTxId
 * and the paper format version. An id or id/format pair they do not handle yields an empty string.
 * The formatters share small helpers for initials and for first-last or last-first full names, and
 * keep no state between calls. The APA sixth last-name-first formatter writes normalized name
 * parts back into the caller's name objects. GetMLAMultiAuthorCitationNames is public and is
 * called directly rather than through a dispatcher.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CALDATRO.Model;

namespace CALDATRO.Engine
{
    /// <summary>
    /// Holds no fields, so one instance can serve any number of rules; every method works only on
    /// the rule or name list it is given.
    /// </summary>
    public class SpecialTreatmentEngine
    {
        /// <summary>
        /// Returns the reference-entry text for the rule's SpecialTxId in the given format, or an
        /// empty string when the id, or the id and format pair, has no case below.
        /// </summary>
        public string RunSpecialTx(ReferenceRule refRule, Enums.PaperFormatVersion formatVersion)
        {
            string strSpecialTx = "";
            switch (refRule.SpecialTxId)
            {
                // Id 1 lists names last-name-first; the MLA eighth variant takes the whole rule
                // because it can fall back to rule.Data when there are no names.
                case 1:
                    switch (formatVersion)
                    {
                        case Enums.PaperFormatVersion.APASixth:
                            strSpecialTx = GetReferenceLastNameFirst_APA6(refRule.Names);
                            break;
                        case Enums.PaperFormatVersion.MLASeventh:
                            strSpecialTx = GetReferenceLastNameFirst_MLA7(refRule.Names);
                            break;
                        case Enums.PaperFormatVersion.MLAEighth:
                            strSpecialTx = GetReferenceLastNameFirst_MLA8(refRule);
                            break;
                    }
                    break;
                // Id 2 lists names first-name-first; only the APA sixth branch falls back to the
                // rule's raw Data when the name list is empty, and it leaves the result empty when
                // Data is null.
                case 2:
                    switch (formatVersion)
                    {
                        case Enums.PaperFormatVersion.APASixth:
                            if (refRule.Names.Count == 0)
                            {
                                if (refRule.Data != null)
                                {
                                    strSpecialTx = refRule.Data;
                                }
                            }
                            else
                            {
                                strSpecialTx = GetReferenceFirstNameFirst_APA(refRule.Names);
                            }
                            break;
                        case Enums.PaperFormatVersion.MLASeventh:
                            strSpecialTx = GetReferenceFirstNameFirst_MLA7(refRule.Names);
                            break;
                        case Enums.PaperFormatVersion.MLAEighth:
                            strSpecialTx = GetReferenceFirstNameFirst_MLA8(refRule.Names);
                            break;
                    }
                    break;
                // Id 11 reuses the MLA citation formatters for a reference entry; APA sixth has no
                // case here and returns an empty string.
                case 11:
                    switch (formatVersion)
                    {
                        case Enums.PaperFormatVersion.MLASeventh:
                            strSpecialTx = GetMLA7CitationNames(refRule.Names);
                            break;
                        case Enums.PaperFormatVersion.MLAEighth:
                            strSpecialTx = GetMLA8CitationNames(refRule.Names);
                            break;
                    }
                    break;
                // Ids 17 and 25 ignore formatVersion and always produce APA-style output.
                case 17:
                    strSpecialTx = GetAPAElectronicIdentifier(refRule.Names);
                    break;
                case 25:
                    strSpecialTx = GetReferenceFirstNameFirstMiddle_APA(refRule.Names);
                    break;
            }
            return strSpecialTx;
        }

        /// <summary>
        /// Returns the in-text citation text for the rule's CitationSpecialTxId. position is passed
        /// to the APA citation formatter, where a value of 1 allows more names to be listed before
        /// "et al." is used.
        /// </summary>
        public string RunCitationSpecialTx(ReferenceRule refRule, int position, Enums.PaperFormatVersion formatVersion)
        {
            string strRet = "";
            switch (refRule.CitationSpecialTxId)
            {
                // Citation id 2 matches reference id 2 for APA sixth only; for MLA formats it
                // returns an empty string.
                case 2:
                    if (formatVersion == Enums.PaperFormatVersion.APASixth)
                    {
                        if (refRule.Names.Count == 0)
                        {
                            if (refRule.Data != null)
                            {
                                strRet = refRule.Data;
                            }
                        }
                        else
                        {
                            strRet = GetReferenceFirstNameFirst_APA(refRule.Names);
                        }
                    }
                    break;
                // Citation id 3 uses the last-name-only citation formatter that fits each format.
                case 3:
                    switch (formatVersion)
                    {
                        case Enums.PaperFormatVersion.APASixth:
                            strRet = GetAPACitationNames(refRule.Names, position);
                            break;
                        case Enums.PaperFormatVersion.MLASeventh:
                            strRet = GetMLA7CitationNames(refRule.Names);
                            break;
                        case Enums.PaperFormatVersion.MLAEighth:
                            strRet = GetMLA8CitationNames(refRule.Names);
                            break;
                    }
                    break;
                // Citation id 11 has no APA sixth branch, so that pair returns an empty string.
                case 11:
                    switch (formatVersion)
                    {
                        case Enums.PaperFormatVersion.MLASeventh:
                            strRet = GetMLA7CitationNames(refRule.Names);
                            break;
                        case Enums.PaperFormatVersion.MLAEighth:
                            strRet = GetMLA8CitationNames(refRule.Names);
                            break;
                    }
                    break;
                // Citation id 18 ignores formatVersion and always applies the APA rule that
                // depends on position.
                case 18:
                    strRet = GetAPACitationNames(refRule.Names, position);
                    break;
            }

            return strRet;
        }

        /// <summary>
        /// Builds an APA sixth reference author list in "Last, F. M." form. Names with a blank last
        /// name are dropped before joining. Example: Smith/John/Paul and Doe/Jane give "Smith, J.
        /// P., &amp; Doe, J.".
        /// </summary>
        private string GetReferenceLastNameFirst_APA6(List<ReferenceRuleDataName> names)
        {
            string strRet = "";
            string middle = "";
            string first = "";
            string strName = "";
            List<string> lstNames = new List<string>();
            foreach (ReferenceRuleDataName name in names)
            {
                // Null parts are replaced with empty strings on the caller's objects, so the
                // change persists after the call; GetFirstInitial and GetMiddleInitial read Length
                // without a null check and depend on this.
                name.FirstName = (string.IsNullOrEmpty(name.FirstName) ? "" : name.FirstName);
                name.MiddleName = (string.IsNullOrEmpty(name.MiddleName) ? "" : name.MiddleName);
                name.LastName = (string.IsNullOrEmpty(name.LastName) ? "" : name.LastName);
                if (name.LastName.Trim().Length > 0)
                {
                    first = GetFirstInitial(name);
                    middle = GetMiddleInitial(name);
                    // With a middle initial but no first initial the name reads "Last M." with no
                    // comma.
                    if (middle.Length > 0) middle = " " + middle + ".";
                    if (first.Length > 0) first = ", " + first + ".";

                    strName = name.LastName + first + middle;
                    lstNames.Add(strName);
                }
            }
            // The join treats the first entry as the start and then adds each later entry with a
            // separator chosen by its 1-based index i.
            int i = 0;
            foreach (string cn in lstNames)
            {
                i = i + 1;
                if (strRet.Trim().Length > 0)
                {
                    // With more than seven names, entries 2 to 6 are kept, entries 7 up to the
                    // next-to-last are skipped, and the last follows ", ... ". Example: eight
                    // names give names 1 to 6, then ", ... " and name 8.
                    if (lstNames.Count > 7)
                    {
                        if (i == lstNames.Count)
                        {
                            strRet = strRet + ", ... " + cn;
                        }
                        else if (i < 7)
                        {
                            strRet = strRet + ", " + cn;
                        }
                    }
                    else if (i == lstNames.Count)
                    {
                        // With seven or fewer names the last one is joined with ", & ", so even
                        // two names read "A, & B".
                        strRet = strRet + ", & " + cn;
                    }
                    else
                    {
                        strRet = strRet + ", " + cn;
                    }
                }
                else
                {
                    strRet = cn;
                }
            }

            return strRet;
        }

        /// <summary>
        /// Builds an MLA seventh reference list in which only the first of several authors is
        /// inverted. Example: Smith/John and Doe/Jane give "Smith, John, and Jane Doe". A single
        /// author is also inverted, as "Smith, John".
        /// </summary>
        private string GetReferenceLastNameFirst_MLA7(List<ReferenceRuleDataName> names)
        {
            string strRet = "";
            string cite = "";
            int counter = 0;
            foreach (ReferenceRuleDataName name in names)
            {
                counter = counter + 1;
                // A blank last name contributes no name text, but in a list of several it still
                // receives its separator or "and " prefix.
                if (name.LastName.Trim().Length > 0)
                {
                    if (names.Count > 1 & counter == 1)
                    {
                        cite = GetFullNameLastFirstMiddle(name);
                    }
                    else
                    {
                        cite = GetFullNameFirstMiddleLast(name);
                    }
                }
                else
                {
                    cite = "";
                }
                // For several names, every name but the last is followed by ", " and the last is
                // prefixed with "and ", so two names also get a comma before "and".
                if (names.Count > 1)
                {
                    if (counter == names.Count)
                    {
                        cite = "and " + cite;
                    }
                    else if (names.Count > 1)
                    {
                        cite = cite + ", ";
                    }
                    else
                    {
                        cite = cite + " ";
                    }
                }
                else if (name.LastName.Trim().Length > 0)
                {
                    // A single author is always inverted, replacing the uninverted form chosen
                    // above.
                    cite = GetFullNameLastFirstMiddle(name);
                }
                strRet = strRet + cite;
            }
            return strRet;
        }

        /// <summary>
        /// MLA eighth version of the last-name-first list. With no names it returns rule.Data, or
        /// an empty string when Data is null or empty.
        /// </summary>
        private string GetReferenceLastNameFirst_MLA8(ReferenceRule rule)
        {
            List<ReferenceRuleDataName> names = rule.Names;
            string strRet = "";
            string cite = "";
            int counter = 0;
            if (names.Count == 0)
            {
                string str = "";
                if (rule.Data != null && rule.Data.Length > 0)
                {
                    str = rule.Data;
                }
                return str;
            }

            // Three or more names collapse to the first author inverted plus ", et al.", for
            // example "Smith, John Paul, et al."; one or two names follow the same steps as the
            // MLA seventh formatter.
            if (names.Count > 2)
            {
                    ReferenceRuleDataName name = names[0];
                    return (GetFullNameLastFirstMiddle(name) + ", et al.");
            }

            foreach (var name in names)
            {
                counter = counter + 1;
                if (name.LastName.Trim().Length > 0)
                {
                    if (names.Count > 1 & counter == 1)
                    {
                        cite = GetFullNameLastFirstMiddle(name);
                    }
                    else
                    {
                        cite = GetFullNameFirstMiddleLast(name);
                    }
                }
                else
                {
                    cite = "";
                }
                if (names.Count > 1)
                {
                    if (counter == names.Count)
                    {
                        cite = "and " + cite;
                    }
                    else if (names.Count > 1)
                    {
                        cite = cite + ", ";
                    }
                    else
                    {
                        cite = cite + " ";
                    }
                }
                else if (name.LastName.Trim().Length > 0)
                {
                    cite = GetFullNameLastFirstMiddle(name);
                }
                strRet = strRet + cite;
            }
            return strRet;
        }

        /// <summary>
        /// Returns the first character of FirstName in upper case, or an empty string when
        /// FirstName is empty. The name part is not trimmed first.
        /// </summary>
        private string GetFirstInitial(ReferenceRuleDataName myName)
        {
            string strRet = "";
            if (myName.FirstName.Length > 0) strRet = myName.FirstName.Substring(0, 1).ToUpper();
            return strRet;
        }

        /// <summary>
        /// Same as GetFirstInitial but for MiddleName; MiddleName must be non-null.
        /// </summary>
        private string GetMiddleInitial(ReferenceRuleDataName myName)
        {
            string strRet = "";
            if (myName.MiddleName.Length > 0) strRet = myName.MiddleName.Substring(0, 1).ToUpper();
            return strRet;
        }

        /// <summary>
        /// Joins trimmed parts as "First Middle Last", for example "John Paul Smith"; with no first
        /// or middle name only the trimmed last name is returned.
        /// </summary>
        private string GetFullNameFirstMiddleLast(ReferenceRuleDataName thisName)
        {
            string strRet = "";
            if (thisName.FirstName.Trim().Length > 0 | thisName.MiddleName.Trim().Length > 0)
            {
                if (thisName.FirstName.Trim().Length > 0) strRet = strRet + thisName.FirstName.Trim();
                if (thisName.MiddleName.Trim().Length > 0) strRet = strRet + " " + thisName.MiddleName.Trim();
                strRet = strRet + " " + thisName.LastName.Trim();
            }
            else
            {
                strRet = thisName.LastName.Trim();
            }
            return strRet;
        }

        /// <summary>
        /// Returns "Last, First Middle" from trimmed parts, for example "Smith, John Paul". The
        /// comma is added only when a first or middle name exists, so a lone last name comes back
        /// unchanged.
        /// </summary>
        private string GetFullNameLastFirstMiddle(ReferenceRuleDataName thisName)
        {
            string strRet = "";
            strRet = thisName.LastName.Trim();
            if (thisName.FirstName.Trim().Length > 0 | thisName.MiddleName.Trim().Length > 0)
            {
                strRet = strRet + ",";
                if (thisName.FirstName.Trim().Length > 0) strRet = strRet + " " + thisName.FirstName.Trim();
                if (thisName.MiddleName.Trim().Length > 0) strRet = strRet + " " + thisName.MiddleName.Trim();
            }
            return strRet;
        }

        /// <summary>
        /// Builds an APA list with initials before the last name, for example "J. P. Smith, A. Doe,
        /// &amp; B. Lee". Unlike the APA sixth last-name-first version, it does not normalize null
        /// name parts before use.
        /// </summary>
        private string GetReferenceFirstNameFirst_APA(List<ReferenceRuleDataName> names)
        {
            string strRet = "";
            string middle = "";
            string first = "";
            string strName = "";
            List<string> lstNames = new List<string>();
            foreach (ReferenceRuleDataName name in names)
            {
                if (name.LastName.Trim().Length > 0)
                {
                    first = GetFirstInitial(name);
                    middle = GetMiddleInitial(name);
                    if (first.Length > 0) first = first + ".";
                    // The middle initial gets its space and period only when there is a first
                    // initial; otherwise it stays as the bare letter.
                    if (middle.Length > 0 & first.Length > 0) middle = " " + middle + ".";

                    if (first.Length > 0 | middle.Length > 0)
                    {
                        strName = first + middle + " " + name.LastName.Trim();
                    }
                    else
                    {
                        strName = name.LastName.Trim();
                    }
                    lstNames.Add(strName);
                }
            }
            int i = 0;
            foreach (string cn in lstNames)
            {
                i = i + 1;
                if (strRet.Trim().Length > 0)
                {
                    if (lstNames.Count > 7)
                    {
                        if (i == lstNames.Count)
                        {
                            // More than seven names use the same keep-six-then-last rule as the
                            // last-name-first list, but the marker here is ",... " with no space
                            // before the dots.
                            strRet = strRet + ",... " + cn;
                        }
                        else if (i < 7)
                        {
                            strRet = strRet + ", " + cn;
                        }
                    }
                    else if (i == lstNames.Count)
                    {
                        strRet = strRet + ", & " + cn;
                    }
                    else
                    {
                        strRet = strRet + ", " + cn;
                    }
                }
                else
                {
                    strRet = cn;
                }
            }
            return strRet;
        }

        /// <summary>
        /// Same as GetReferenceFirstNameFirst_APA except in how the final name is joined. Exactly
        /// two names are joined with " &amp; " and no comma, giving "J. Smith &amp; A. Doe".
        /// </summary>
        private string GetReferenceFirstNameFirstMiddle_APA(List<ReferenceRuleDataName> names)
        {
            string strRet = "";
            string middle = "";
            string first = "";
            string strName = "";
            List<string> lstNames = new List<string>();
            foreach (ReferenceRuleDataName name in names)
            {
                if (name.LastName.Trim().Length > 0)
                {
                    first = GetFirstInitial(name);
                    middle = GetMiddleInitial(name);
                    if (first.Length > 0) first = first + ".";
                    if (middle.Length > 0 & first.Length > 0) middle = " " + middle + ".";

                    if (first.Length > 0 | middle.Length > 0)
                    {
                        strName = first + middle + " " + name.LastName.Trim();
                    }
                    else
                    {
                        strName = name.LastName.Trim();
                    }
                    lstNames.Add(strName);
                }
            }
            int i = 0;
            foreach (string cn in lstNames)
            {
                i = i + 1;
                if (strRet.Trim().Length > 0)
                {
                    if (lstNames.Count > 7)
                    {
                        if (i == lstNames.Count)
                        {
                            strRet = strRet + ",... " + cn;
                        }
                        else if (i < 7)
                        {
                            strRet = strRet + ", " + cn;
                        }
                    }
                    else if (i == lstNames.Count)
                    {
                        // Only lists of three to seven names keep the comma before "&".
                        if (lstNames.Count == 2)
                        {
                            strRet = strRet + " & " + cn;
                        }
                        else
                        {
                            strRet = strRet + ", & " + cn;
                        }
                    }
                    else
                    {
                        strRet = strRet + ", " + cn;
                    }
                }
                else
                {
                    strRet = cn;
                }
            }
            return strRet;
        }

        /// <summary>
        /// Builds an MLA seventh list with every author in "First Middle Last" order. Two names
        /// give "John Smith and Jane Doe"; three give "John Smith, Jane Doe, and Bob Lee".
        /// </summary>
        private string GetReferenceFirstNameFirst_MLA7(List<ReferenceRuleDataName> names)
        {
            string strRet = "";
            string cite = "";
            int counter = 0;
            foreach (ReferenceRuleDataName name in names)
            {
                counter = counter + 1;
                if (names.Count > 1)
                {
                    if (name.LastName.Trim().Length > 0)
                    {
                        cite = GetFullNameFirstMiddleLast(name);
                    }
                    else
                    {
                        cite = "";
                    }
                    if (counter == names.Count)
                    {
                        cite = "and " + cite;
                    }
                    else if (names.Count > 2)
                    {
                        // A comma follows only when there are more than two names; with exactly
                        // two, the first name is followed by a single space before "and".
                        cite = cite + ", ";
                    }
                    else
                    {
                        cite = cite + " ";
                    }
                }
                else if (name.LastName.Trim().Length > 0)
                {
                    // A single author with a blank last name leaves cite as its initial empty
                    // string, so the result is empty.
                    cite = GetFullNameFirstMiddleLast(name);
                }
                strRet = strRet + cite;
            }
            return strRet;
        }

        /// <summary>
        /// MLA eighth form of the first-name-first list; up to three names are listed in full using
        /// the MLA seventh rules.
        /// </summary>
        private string GetReferenceFirstNameFirst_MLA8(List<ReferenceRuleDataName> names)
        {
            string strRet = "";
            string cite = "";
            int counter = 0;
            if (names.Count > 3)
            {
                // Four or more names collapse to the first author's raw FirstName and LastName
                // plus " et al.", with no trimming, no middle name and no comma, for example "John
                // Smith et al.".
                strRet = names[0].FirstName + " " + names[0].LastName + " et al.";
            }
            else
            {
                foreach (ReferenceRuleDataName name in names)
                {
                    counter = counter + 1;
                    if (names.Count > 1)
                    {
                        if (name.LastName.Trim().Length > 0)
                        {
                            cite = GetFullNameFirstMiddleLast(name);
                        }
                        else
                        {
                            cite = "";
                        }
                        if (counter == names.Count)
                        {
                            cite = "and " + cite;
                        }
                        else if (names.Count > 2)
                        {
                            cite = cite + ", ";
                        }
                        else
                        {
                            cite = cite + " ";
                        }
                    }
                    else if (name.LastName.Trim().Length > 0)
                    {
                        cite = GetFullNameFirstMiddleLast(name);
                    }
                    strRet = strRet + cite;
                }
            }
            return strRet;
        }

        /// <summary>
        /// Builds an APA last-name-first list like GetReferenceLastNameFirst_APA6, but puts each
        /// person's trimmed Identifier in parentheses directly after the initials. Example:
        /// Smith/John with identifier X1 gives "Smith, J.(X1)". It does not normalize null name
        /// parts first.
        /// </summary>
        private string GetAPAElectronicIdentifier(List<ReferenceRuleDataName> names)
        {
            string strRet = "";
            string middle = "";
            string first = "";
            string ide = "";
            string name = "";
            List<string> lstNames = new List<string>();
            foreach (ReferenceRuleDataName id in names)
            {
                if (id.LastName.Trim().Length > 0)
                {
                    first = GetFirstInitial(id);
                    middle = GetMiddleInitial(id);
                    ide = "";
                    if (middle.Length > 0) middle = " " + middle + ".";
                    if (first.Length > 0) first = ", " + first + ".";
                    // A null or blank Identifier adds nothing; ide is reset on each pass so one
                    // person's identifier is not carried over to the next.
                    if (id.Identifier != null && id.Identifier.Trim().Length > 0) ide = "(" + id.Identifier.Trim() + ")";
                    // The last name is used as stored here, not trimmed.
                    name = id.LastName + first + middle + ide;
                    lstNames.Add(name);
                }
            }
            int i = 0;
            foreach (string cn in lstNames)
            {
                i = i + 1;
                if (strRet.Trim().Length > 0)
                {
                    if (lstNames.Count > 7)
                    {
                        if (i == lstNames.Count)
                        {
                            // The long-list rule matches the APA sixth reference list: names 1 to
                            // 6, then ", ... " and the final name.
                            strRet = strRet + ", ... " + cn;
                        }
                        else if (i < 7)
                        {
                            strRet = strRet + ", " + cn;
                        }
                    }
                    else if (i == lstNames.Count)
                    {
                        strRet = strRet + ", & " + cn;
                    }
                    else
                    {
                        strRet = strRet + ", " + cn;
                    }
                }
                else
                {
                    strRet = cn;
                }
            }

            return strRet;
        }

        /// <summary>
        /// Builds an APA in-text citation from last names only. For position 1, up to five names
        /// are listed; for later positions, up to two are listed. Beyond those limits only the
        /// first last name plus " et al." is returned.
        /// </summary>
        private string GetAPACitationNames(List<ReferenceRuleDataName> names, int position)
        {
            int namesqty = 0;
            string thisStr = "";
            string strRet = "";

            // Because && binds tighter than ||, this reads as (position 1 with fewer than 6 names)
            // or (position above 1 with fewer than 3 names).
            if (position == 1 && names.Count < 6 || (position > 1 && names.Count < 3))
            {
                namesqty = names.Count;
                thisStr = "";
            }
            else if (position == 1 && names.Count > 5 || (position > 1 && names.Count > 2))
            {
                // Example: position 2 with three names gives namesqty 1 and "Smith et al.".
                namesqty = 1;
                thisStr = " et al.";
            }
            else
            {
                // Reached only when position is zero or negative, and then every name is listed.
                namesqty = names.Count;
                thisStr = "";
            }
            // Two names give "Smith & Doe"; three give "Smith, Doe, & Lee". The comma is used only
            // when more than two names are listed.
            for (int i = 0; i < namesqty; i++)
            {
                if (i > 0)
                {
                    if (namesqty > 2)
                    {
                        strRet = strRet + ",";
                    }
                    if (i == namesqty - 1)
                    {
                        strRet = strRet + " &";
                    }
                    strRet = strRet + " ";
                }
                strRet = strRet + names[i].LastName;
            }
            strRet = strRet + thisStr;
            //remove leading spaces if any
            strRet = strRet.TrimStart();
            return strRet;
        }

        /// <summary>
        /// Joins trimmed last names in MLA citation style: "Smith, Doe, and Lee" for three names,
        /// "Smith" for one name and an empty string for none.
        /// </summary>
        private string GetMLA7CitationNames(List<ReferenceRuleDataName> names)
        {
            string strRet = "";
            int counter = 0;
            foreach (ReferenceRuleDataName name in names)
            {
                counter = counter + 1;
                // Separators are added only once strRet has text. A blank first last name
                // therefore makes the next name the start, with no leading comma.
                if (strRet.Length > 0)
                {
                    if (counter == names.Count)
                    {
                        strRet = strRet + ", and " + name.LastName.Trim();
                    }
                    else
                    {
                        strRet = strRet + ", " + name.LastName.Trim();
                    }
                }
                else
                {
                    strRet = name.LastName.Trim();
                }
            }
            // For exactly two names every comma is removed, giving "Smith and Doe"; this also
            // removes any comma stored inside a last name.
            if (names.Count == 2) strRet = strRet.Replace(",", "");
            return strRet;

        }

        /// <summary>
        /// MLA eighth citation names. One or two names follow the MLA seventh rules; three or more
        /// names collapse to the first author's raw last and first names, as in "Smith, John, et
        /// al.".
        /// </summary>
        private string GetMLA8CitationNames(List<ReferenceRuleDataName> names)
        {
            string strRet = "";
            int counter = 0;
            if (names.Count > 2)
            {
                strRet = names[0].LastName + ", " + names[0].FirstName + ", et al.";
            }
            else
            {
                foreach (ReferenceRuleDataName name in names)
                {
                    counter = counter + 1;
                    if (strRet.Length > 0)
                    {
                        if (counter == names.Count)
                        {
                            strRet = strRet + ", and " + name.LastName.Trim();
                        }
                        else
                        {
                            strRet = strRet + ", " + name.LastName.Trim();
                        }
                    }
                    else
                    {
                        strRet = name.LastName.Trim();
                    }
                }
                if (names.Count == 2) strRet = strRet.Replace(",", "");
            }
            return strRet;
        }

        /// <summary>
        /// Builds an MLA citation listing each author as "F. Last", or as the bare last name when
        /// there is no first initial. Three names give "J. Smith, A. Doe, and B. Lee", and two
        /// names give "J. Smith and A. Doe". FirstName must be non-null for GetFirstInitial.
        /// </summary>
        public string GetMLAMultiAuthorCitationNames(List<ReferenceRuleDataName> names)
        {
            string strRet = "";
            int counter = 0;
            foreach (ReferenceRuleDataName name in names)
            {
                counter = counter + 1;
                string sFirst = GetFirstInitial(name);
                string ss = "";
                if (sFirst.Trim().Length == 0)
                {
                    ss = name.LastName;
                }
                else
                {
                    ss = sFirst + ". " + name.LastName;
                }
                if (strRet.Length > 0)
                {
                    if (counter == names.Count)
                    {
                        strRet = strRet + ", and " + ss;
                    }
                    else
                    {
                        strRet = strRet + ", " + ss;
                    }
                }
                else
                {
                    strRet = ss;
                }
            }
            // As in GetMLA7CitationNames, two names lose every comma, including any inside the
            // name parts.
            if (names.Count == 2) strRet = strRet.Replace(",", "");
            return strRet;
        }

    }
}
