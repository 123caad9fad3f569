/*
 * Builds parenthetical citation strings for a reference in APA and MLA variants. GetCitation loads
 * the rules for the reference type from a ReferenceEngine created on first use, fills each rule's
 * Data or Names from the reference, lets the ReferenceEngine mark skips and copies data into
 * duplicate rules. It then dispatches on CitationType, and for MlaPaper also on FormatVersionID,
 * to one formatter. Formatters build identifier text, and for APA a date, from flagged rules. They
 * run special-treatment transforms through SpecialTreatmentEngine, add HTML italic tags or double
 * quotes, and combine the result with location fields of the Citation such as page, verse, line or
 * time range. Each formatter fills Value, SubsequentValue, MultiWorkValue and in one case
 * MultiAuthorValue, and non-empty values are finally wrapped in parentheses except for classical
 * APA.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CALDATRO.Model;

namespace CALDATRO.Engine
{
	/// <summary>
	/// Holds one ReferenceEngine created on first use, so repeated GetCitation calls on the same
	/// instance share it and the rule data string given at construction.
	/// </summary>
	public class CitationEngine
	{
		ReferenceEngine _refEngine;
		/// <summary>
		/// Passed to ReferenceEngine when it is first created; it stays empty unless the
		/// constructor receives something else.
		/// </summary>
		string _ruleData = "";

		public CitationEngine(string ruleData = "")
		{
            // Any argument other than the empty string, null included, replaces the default; the
            // value is read only when GetRefEngine first builds the ReferenceEngine.
            if (ruleData != "")
            {
                _ruleData = ruleData;
            }
		}

		/// <summary>
		/// The steps run in a fixed order: rules must carry the reference's data before
		/// MarkAllSkips and UpdateDuplicates see them, and the formatters read the prepared rules.
		/// The citation returned may be a new object built by an MLA formatter rather than the one
		/// passed in.
		/// </summary>
		public Citation GetCitation(Citation citation)
		{
			List<ReferenceRule> rules = LoadRules(citation.Reference);

			rules = GetRefEngine().MarkAllSkips(rules);

			rules = UpdateDuplicates(rules);

			switch (citation.Reference.CitationType)
			{
			case Enums.CitationType.MlaPaper:
				// For MlaPaper the format version picks the layout: 2 goes to the APA standard
				// form, and 3 and 6 go to the MLA standard form cast to PaperFormatVersion. Any
				// other id leaves the citation unformatted before bracketing.
				switch (citation.Reference.FormatVersionID)
				{
				case 2:
					citation = GetAPAStandardCitation(rules, citation);
					break;

				case 3:
				case 6:
					citation = GetMLAStandardCitation(rules, citation, (Enums.PaperFormatVersion)citation.Reference.FormatVersionID);
					break;
				}

				break;

			case Enums.CitationType.ChapterVerseApa:
				citation = GetAPAChapterVerseCitation(rules, citation);
				break;

			case Enums.CitationType.NoPageOrVerseApa:
				citation = GetAPANoPageOrVerseCitation(rules, citation);
				break;

			case Enums.CitationType.ClassicalApa:
				citation = GetAPAClassicalCitation(rules, citation);
				break;

			case Enums.CitationType.LetterCollectionApa:
				citation = GetAPALetterCollectionCitation(rules, citation);
				break;

			case Enums.CitationType.VersePlayPoemMla:
				citation = GetMLAVersePlaysPoemsCitation(rules, citation);
				break;

			case Enums.CitationType.ClassicalMla:
				citation = GetMLAClassicalCitation(rules, citation, (Enums.PaperFormatVersion)citation.Reference.FormatVersionID);
				break;

			case Enums.CitationType.SacredTextsMla:
				citation = GetMLASacredTextCitation(rules, citation);
				break;

			case Enums.CitationType.MultiVolumeMla:
				citation = GetMLAMultiVolumeCitation(rules, citation);
				break;

			case Enums.CitationType.InterviewMla:
				citation = GetMLAInterviewCitation(rules, citation, (Enums.PaperFormatVersion)citation.Reference.FormatVersionID);
				break;

			case Enums.CitationType.GreekRomanMla:
				citation = GetMLAGreekRoman(rules, citation);
				break;

			case Enums.CitationType.TimeBasedMediaMla:
				citation = GetMLATimeBasedMedia(rules, citation);
				break;

			case Enums.CitationType.MlaPresentation:
			case Enums.CitationType.MlaThesis:
			case Enums.CitationType.MlaReport:
			case Enums.CitationType.MlaLetter:
			case Enums.CitationType.MlaSong:
				citation = GetMLAStandardCitation(rules, citation, (Enums.PaperFormatVersion)citation.Reference.FormatVersionID);
				break;
			}

			// Classical APA skips bracketing altogether, and chapter-verse APA brackets only the
			// subsequent and multi-author values. Every other type, including one that matched no
			// case above, gets all its non-empty values bracketed.
			if (citation.Reference.CitationType != Enums.CitationType.ClassicalApa)
			{
				var forceSubsequentOnlyBrackets = false;

				if (citation.Reference.CitationType == Enums.CitationType.ChapterVerseApa)
				{
					forceSubsequentOnlyBrackets = true;
				}

				citation = AddCitationBrackets(citation, forceSubsequentOnlyBrackets);
			}

			return citation;
		}

		/// <summary>
		/// Starts from the rule list for the reference type and fills it in place: item types 1 and
		/// 2 take a single value, and 5 and 6 take a list of names. Rules of any other item type
		/// keep whatever Data they came with.
		/// </summary>
		private List<ReferenceRule> LoadRules(Reference reference)
		{
			List<ReferenceRule> rules = GetRefEngine().GetRulesForReferenceType(reference.ReferenceTypeID);

			foreach (var rule in rules)
			{
				switch (rule.ItemType)
				{
				case 1:
				case 2:
					// Only the first RuleData entry whose ReferenceRuleID matches is used; with no
					// match, Data is left as it was.
					ReferenceRuleData regData = reference.RuleData.Where(d => d.ReferenceRuleID == rule.ReferenceRuleId).FirstOrDefault();
					if (regData != null)
					{
						rule.Data = regData.Value;
					}

					break;

				case 5:
				case 6:
					// Every matching name entry is copied into a new ReferenceRuleDataName and
					// appended, so Names must already be a list; names already present are kept.
					List<ReferenceRuleDataName> dataName = reference.RuleDataName.Where(dn => dn.ReferenceRuleID == rule.ReferenceRuleId).ToList();
					if (dataName.Count > 0)
					{
						foreach (var item in dataName)
						{
							rule.Names.Add(new ReferenceRuleDataName()
							{
								FirstName = item.FirstName,
								MiddleName = item.MiddleName,
								LastName = item.LastName,
								Identifier = item.Identifier
							});
						}
					}

					break;
				}
			}

			return rules;
		}

		/// <summary>
		/// Joins the Data of date-flagged rules in SortOrder with no separator. When no rule is
		/// flagged CitationDateQ, the plain CitationDate flag picks the rules. Otherwise the first
		/// question rule's Data, read as a boolean, chooses between the CitationDateY and
		/// CitationDateN sets. Example: question Data "True" and Y rules with SortOrder 2 and 1
		/// holding "B" and "A" give "AB".
		/// </summary>
		private string GetCitationDate(List<ReferenceRule> rules)
		{
			List<ReferenceRule> cdQRules = rules.Where(r => r.CitationDateQ == true).ToList();
			List<ReferenceRule> cdRules = new List<ReferenceRule>();

			if (cdQRules.Count == 0)
			{
				cdRules = (from r in rules where r.CitationDate == true orderby r.SortOrder select r).ToList();
			}
			else
			{
				// Convert.ToBoolean treats null as false, accepts "true" or "false" in any case,
				// and throws FormatException for other text.
				if (Convert.ToBoolean(cdQRules[0].Data))
				{
					cdRules = (from r in rules where r.CitationDateY == true orderby r.SortOrder select r).ToList();
				}
				else
				{
					cdRules = (from r in rules where r.CitationDateN == true orderby r.SortOrder select r).ToList();
				}
			}

			string cd = "";

			foreach (var item in cdRules)
			{
				cd += item.Data;
			}

			return cd;
		}

		
		/// <summary>
		/// Returns exactly two strings: index 0 is the primary identifier and index 1 the
		/// subsequent one, and every caller indexes both. Rule selection mirrors GetCitationDate,
		/// with a pair of flags in each branch feeding the two lists.
		/// </summary>
		public List<string> GetCitationID(List<ReferenceRule> rules, Enums.PaperFormatVersion formatVersion)
		{
			List<ReferenceRule> cidQRules = rules.Where(r => r.CitationIDQ == true).ToList();
			List<ReferenceRule> cidRules1 = new List<ReferenceRule>();
			List<ReferenceRule> cidRules2 = new List<ReferenceRule>();

			if (cidQRules.Count == 0)
			{
				cidRules1 = (from r in rules where r.CitationID1 == true orderby r.SortOrder select r).ToList();
				cidRules2 = (from r in rules where r.CitationID2 == true orderby r.SortOrder select r).ToList();
			}
			else
			{
				if (Convert.ToBoolean(cidQRules[0].Data))
				{
					cidRules1 = (from r in rules where r.CitationIDY1 == true orderby r.SortOrder select r).ToList();
					cidRules2 = (from r in rules where r.CitationIDY2 == true orderby r.SortOrder select r).ToList();
				}
				else
				{
					cidRules1 = (from r in rules where r.CitationIDN1 == true orderby r.SortOrder select r).ToList();
					cidRules2 = (from r in rules where r.CitationIDN2 == true orderby r.SortOrder select r).ToList();
				}
			}

			SpecialTreatmentEngine stEngine = new SpecialTreatmentEngine();

			string cid1 = "";
			bool formatIsItalic = false;
			if (cidRules1.Count > 0)
			{
				foreach (var item in cidRules1)
				{
					string cidStr = "";
					cidStr = item.Data;

					//Remove authors for Works Cited and In-Text Citations failsafe. Actual removal is handled in the page helper.
					if ((formatVersion == Enums.PaperFormatVersion.MlaWorksCited || formatVersion == Enums.PaperFormatVersion.MlaParenthetical) && item.ItemTypeId == 224)
					{ 
					}
					else
					{
						//Call citation special text engine
						if (item.CitationSpecialTxId > 0)
						{
							// In the first list, the special treatment is skipped for item type
							// 224 under MLA Works Cited or parenthetical, which leaves the raw
							// Data. Otherwise a citation-specific treatment, passed position 1,
							// takes precedence over the general one.
							cidStr = stEngine.RunCitationSpecialTx(item, 1, formatVersion);
						}
						else if (item.SpecialTxId > 0)
						{
							cidStr = stEngine.RunSpecialTx(item, formatVersion);
						}
					}

					// IsFormatted means the item is left plain, and an unformatted item opens an
					// italic tag. Because formatIsItalic is reset after each item, every
					// unformatted item gets its own closed pair. Example: unformatted "A" then
					// formatted "B" give "<i>A</i>B".
					if (item.IsFormatted)
					{
						if (formatIsItalic)
							cid1 += "</i>";

						formatIsItalic = false;
					}
					else
					{
						if (!formatIsItalic)
							cid1 += "<i>";

						formatIsItalic = true;
					}

                    cid1 += cidStr;

					if (formatIsItalic)
					{
						cid1 += "</i>";
						formatIsItalic = false;
					}


				}
			}

			string cid2 = "";
			if (cidRules2.Count > 0)
			{
				// The second list follows the same steps, except that the special treatment always
				// runs and the citation-specific one is passed position 2.
				foreach (var item in cidRules2)
				{
					string cidStr = "";
					cidStr = item.Data;

					//Call citation special text engine
					if (item.CitationSpecialTxId > 0)
					{
						cidStr = stEngine.RunCitationSpecialTx(item, 2, formatVersion);
					}
					else if (item.SpecialTxId > 0)
					{
						cidStr = stEngine.RunSpecialTx(item, formatVersion);
					}

					if (item.IsFormatted)
					{
						if (formatIsItalic)
							cid2 += "</i>";

						formatIsItalic = false;
					}
					else
					{
						if (!formatIsItalic)
							cid2 += "<i>";

						formatIsItalic = true;
					}

					cid2 += cidStr;

					if (formatIsItalic)
					{
						cid2 += "</i>";
						formatIsItalic = false;
					}
				}
			}

			List<string> cids = new List<string>();

            // A lone empty italic pair, for instance from a single unformatted item with empty
            // text, is reduced to an empty string so the callers' Length checks treat it as
            // absent.
            if (cid1 == "<i></i>") {
                cid1 = "";
            }

            if (cid2 == "<i></i>") {
                cid2 = "";
            }

			cids.Add(cid1);
			cids.Add(cid2);

			return cids;
		}

		/// <summary>
		/// Finds a byline for the MLA alternate forms. The format version fixes which item type ids
		/// are searched among the rules with item type 1, and any other version returns an empty
		/// string. When several matching rules have non-empty Data, the last one in list order
		/// wins.
		/// </summary>
		private string GetCitationAlternateID(List<ReferenceRule> rules, Enums.PaperFormatVersion formatVersion)
		{
			string cid = "";

			List<int> authorIds = new List<int>(); 
			int itemType = 0;

			switch (formatVersion){
				case Enums.PaperFormatVersion.MlaParenthetical:
					//Get Byline
					authorIds.Add(531);
					itemType = 1;
					break;

				case Enums.PaperFormatVersion.MlaWorksCited:
					//Get Byline
					authorIds.Add(500); 
					authorIds.Add(841);
					itemType = 1;
					break;
			}

			if (authorIds.Count == 0)
			{
				return "";
			}

			List<ReferenceRule> cidRules = rules.Where(r => r.ItemType == itemType && authorIds.Contains(r.ItemTypeId)).ToList();
			ReferenceRule rule = new ReferenceRule();
			bool foundData = false;
			foreach (ReferenceRule arule in cidRules)
			{
				if (arule.Data != null && arule.Data.Length > 0)
				{
					rule = arule;
					foundData = true;
				}
			}
			
			// A rule whose id is in this list is emitted bare. Other rules are wrapped in double
			// quotes when IsFormatted and in italic tags when not.
			List<int> noItalics = new List<int>(new int[] {841});

			if(!foundData)
			{
				return "";
			}
			if (!noItalics.Contains(rule.ItemTypeId))
			{
				if (rule.IsFormatted)
				{
					// Character code 34 is the double quote.
					cid = Convert.ToChar(34).ToString();
				}
				else
				{
					cid = "<i>";
				}
			}

			cid += rule.Data;

			if (!noItalics.Contains(rule.ItemTypeId))
			{
				if (rule.IsFormatted)
				{
					cid += Convert.ToChar(34).ToString();
				}
				else
				{
					cid += "</i>";
				}
			}

			// An empty wrapper pair collapses to an empty string.
			if (cid == "<i></i>" || cid == Convert.ToChar(34).ToString() + Convert.ToChar(34).ToString()) {
				cid = "";
			}

            return cid;
		}

		/// <summary>
		/// Builds the multi-author text from the first identifier list only, chosen by the same
		/// question-flag logic as GetCitationID. Each rule's Names go through
		/// GetMLAMultiAuthorCitationNames, and unformatted rules are italicized one by one. Special
		/// treatments on Data are not applied here.
		/// </summary>
		private string GetMultiAuthorCitationID(List<ReferenceRule> rules)
		{
			List<ReferenceRule> cidQRules = rules.Where(r => r.CitationIDQ == true).ToList();
			List<ReferenceRule> cidRules1 = new List<ReferenceRule>();
			List<ReferenceRule> cidRules2 = new List<ReferenceRule>();

			if (cidQRules.Count == 0)
			{
				cidRules1 = (from r in rules where r.CitationID1 == true orderby r.SortOrder select r).ToList();
				cidRules2 = (from r in rules where r.CitationID2 == true orderby r.SortOrder select r).ToList();
			}
			else
			{
				if (Convert.ToBoolean(cidQRules[0].Data))
				{
					cidRules1 = (from r in rules where r.CitationIDY1 == true orderby r.SortOrder select r).ToList();
					cidRules2 = (from r in rules where r.CitationIDY2 == true orderby r.SortOrder select r).ToList();
				}
				else
				{
					cidRules1 = (from r in rules where r.CitationIDN1 == true orderby r.SortOrder select r).ToList();
					cidRules2 = (from r in rules where r.CitationIDN2 == true orderby r.SortOrder select r).ToList();
				}
			}

			SpecialTreatmentEngine spEngine = new SpecialTreatmentEngine();

			string cid1 = "";
			bool formatIsItalic = false;

			if (cidRules1.Count > 0)
			{
				foreach (var item in cidRules1)
				{
					if (item.IsFormatted)
					{
						if (formatIsItalic)
							cid1 += "</i>";

						formatIsItalic = false;
					}
					else
					{
						if (!formatIsItalic)
							cid1 += "<i>";

						formatIsItalic = true;
					}

					cid1 += spEngine.GetMLAMultiAuthorCitationNames(item.Names);

					if (formatIsItalic)
					{
						cid1 += "</i>";
						formatIsItalic = false;
					}
				}
			}

			return cid1;
		}

		/// <summary>
		/// Joins an identifier and a location with a comma, trimming only the identifier, and a
		/// trailing double quote moves the comma inside the quote. Examples: Smith with "p. 4"
		/// gives "Smith, p. 4", and a quoted "Title" gives "Title," inside the quotes followed by "
		/// p. 4". An empty identifier returns the location unchanged.
		/// </summary>
		private String SetCommaInCitation(String id, String location)
		{
			String citation = "";
			id = id.Trim();
			if (id.Length > 0){
				if (id.Substring(id.Length - 1) == Convert.ToChar(34).ToString())
				{ 
					id = id.Substring(0, id.Length - 1) + "," + Convert.ToChar(34).ToString(); 
				}else{
					id = id + ",";
				}
				citation = id + " " + location;
			}
			else
			{
				citation = location;
			}
			return citation;
		}

		/// <summary>
		/// Appends a comma unless the text is empty or already ends with a semicolon, so the
		/// classical builder writes "; vol. 2" after a page but ", vol. 2" after other parts.
		/// </summary>
		private String AddCommaToClassicalInfoString(String infoString)
		{
			if (Right(infoString, 1) != ";" && infoString.Length > 0)
			{
				infoString = infoString + ",";
			}
			return infoString;
		}

		/// <summary>
		/// Returns the last length characters, or an empty string when the value is shorter than
		/// that; the value must not be null.
		/// </summary>
		public string Right(string value, int length)
		{
			if (value.Length < length)
			{
				return "";
			}
			return value.Substring(value.Length - length);
		}

		/// <summary>
		/// Wraps each non-empty value in parentheses, and with subsequentOnly, Value and
		/// MultiWorkValue are left bare. Every value this method checks must be non-null, with
		/// empty meaning absent.
		/// </summary>
		private Citation AddCitationBrackets(Citation myCitation, bool subsequentOnly)
		{
			if (!subsequentOnly)
			{
				if (myCitation.Value.Length > 0)
				{
					myCitation.Value = "(" + myCitation.Value + ")";
				}
				if (myCitation.MultiWorkValue.Length > 0)
				{
					myCitation.MultiWorkValue = "(" + myCitation.MultiWorkValue + ")";
				}
			}

			if (myCitation.SubsequentValue.Length > 0)
			{
				myCitation.SubsequentValue = "(" + myCitation.SubsequentValue + ")";
			}
			if (myCitation.MultiAuthorValue.Length > 0)
			{
				myCitation.MultiAuthorValue = "(" + myCitation.MultiAuthorValue + ")";
			}

			return myCitation;
		}
		//Take the data from the non duplicate rule and apply it to a duplicate rule.
		private List<ReferenceRule> UpdateDuplicates(List<ReferenceRule> rules)
		{
			// Duplicates are matched to non-duplicates by ItemType and ItemTypeId together. With
			// several matches the last one's Data wins, and with none the duplicate keeps its own
			// Data. Rules are changed in place and the same list is returned.
			List<ReferenceRule> dupRules = rules.Where(x => x.IsDuplicate == true).ToList();

			if (dupRules.Count > 0)
			{

				foreach (var dupRule in dupRules)
				{

					List<ReferenceRule> nDupRules = rules.Where(x => x.ItemType == dupRule.ItemType && x.ItemTypeId == dupRule.ItemTypeId && x.IsDuplicate == false).ToList();

					foreach (var nDupRule in nDupRules)
					{
						dupRule.Data = nDupRule.Data;
					}
				}
			}

			return rules;
		}

		/// <summary>
		/// Creates the ReferenceEngine on first use with the stored rule data and returns the same
		/// instance on later calls.
		/// </summary>
		private ReferenceEngine GetRefEngine()
		{
			if (_refEngine == null)
			{
				_refEngine = new ReferenceEngine(_ruleData);
			}

			return _refEngine;
		}

		#region Format Citations
		/// <summary>
		/// Builds the APA form as identifier, date, then location. The date goes in front of the
		/// location when it is non-blank, or stands alone when there is no location. Example:
		/// identifier Smith, date D and page 12 give "Smith, D, p. 12". Location types not listed
		/// here, such as Sec, leave the quote empty.
		/// </summary>
		private Citation GetAPAStandardCitation(List<ReferenceRule> rules, Citation citation)
		{
			string cd = "";
			cd = GetCitationDate(rules);

			List<string> cids = new List<string>();
			cids = GetCitationID(rules,Enums.PaperFormatVersion.Apa);

			string quote = "";

			switch (citation.QuotationLocationType)
			{
				case Enums.CitationQuotationLocationType.None:
					quote = "";
					break;

				case Enums.CitationQuotationLocationType.Page:
					quote = "p. " + citation.QuotationLocationValue;
					break;

				case Enums.CitationQuotationLocationType.Paragraph:
					quote = "para. " + citation.QuotationLocationValue;
					break;

				case Enums.CitationQuotationLocationType.Chapter:
					quote = "Chapter " + citation.QuotationLocationValue;
					break;

				case Enums.CitationQuotationLocationType.Figure:
					quote = "figure " + citation.QuotationLocationValue;
					break;

				case Enums.CitationQuotationLocationType.Table:
					quote = "table " + citation.QuotationLocationValue;
					break;

				case Enums.CitationQuotationLocationType.Expression:
					quote = "expression " + citation.QuotationLocationValue;
					break;

				case Enums.CitationQuotationLocationType.Other:
					quote = citation.QuotationLocationLabel + " " + citation.QuotationLocationValue;
					break;
			}

			if (quote.Length == 0)
			{
				quote = cd;
			}
			else
			{
				if (cd.Trim().Length > 0)
				{
					quote = cd + ", " + quote;
				}
			}

			// Both identifiers share the same quote. A subsequent form identical to the first is
			// cleared so that only a differing one is kept.
			String val = SetCommaInCitation(cids[0], quote);
			String subVal = SetCommaInCitation(cids[1], quote);

			if (val == subVal)
			{
				subVal = "";
			}

			citation.Value = val;
			citation.SubsequentValue = subVal;
			citation.MultiWorkValue = "";

			return citation;
		}

		/// <summary>
		/// Puts the chapter and verse before the identifier, as "Abbr Chapter:Verse Identifier",
		/// and the colon and spaces are written even when the parts are empty. Example: Gen., 1 and
		/// 3 with identifier Smith give "Gen. 1:3 Smith". GetCitation later brackets only the
		/// subsequent form for this type, so Value stays bare.
		/// </summary>
		private Citation GetAPAChapterVerseCitation(List<ReferenceRule> rules, Citation citation)
		{
			List<string> cids = new List<string>();
			cids = GetCitationID(rules, Enums.PaperFormatVersion.Apa);

			string chapVerse = "";

			chapVerse = citation.ChapterVerseAbbreviation + " " + citation.ChapterVerseChapter + ":" + citation.ChapterVerseVerse;

			string val = "";

			if (cids[0].Length > 0)
			{
				val = chapVerse + " " + cids[0];
			}
			else
			{
				val = chapVerse;
			}

			string subVal = "";

			if (cids[1].Length > 0)
			{
				subVal = chapVerse + " " + cids[1];
			}
			else
			{
				subVal = chapVerse;
			}
			if (val == subVal)
			{
				subVal = "";
			}

			citation.Value = val;
			citation.SubsequentValue = subVal;
			citation.MultiWorkValue = "";

			return citation;
		}

		/// <summary>
		/// Joins the identifier and the date with a comma when a date exists, and the separator is
		/// added even if the identifier is empty.
		/// </summary>
		private Citation GetAPANoPageOrVerseCitation(List<ReferenceRule> rules, Citation citation)
		{
			string cd = "";
			cd = GetCitationDate(rules);

			List<string> cids = new List<string>();
			cids = GetCitationID(rules, Enums.PaperFormatVersion.Apa);

			string val = "";
			string subVal = "";

			if (cd.Length > 0)
			{
				val = cids[0] + ", " + cd;
				subVal = cids[1] + ", " + cd;
			}
			else
			{
				val = cids[0];
				subVal = cids[1];
			}


			if (val == subVal)
			{
				subVal = "";
			}

			citation.Value = val;
			citation.SubsequentValue = subVal;
			citation.MultiWorkValue = "";

			return citation;
		}

		/// <summary>
		/// Prefixes ClassicalWorkLocation and a space to the identifier, then adds the date after a
		/// comma. Example: location L, identifier Smith and date D give "L Smith, D". GetCitation
		/// never brackets this type.
		/// </summary>
		private Citation GetAPAClassicalCitation(List<ReferenceRule> rules, Citation citation)
		{
			string cd = "";
			cd = GetCitationDate(rules);

			List<string> cids = new List<string>();
			cids = GetCitationID(rules,Enums.PaperFormatVersion.Apa);

			string val = "";
			string subVal = "";

			if (cd.Length > 0)
			{
				val = citation.ClassicalWorkLocation + " " + cids[0] + ", " + cd;
				subVal = citation.ClassicalWorkLocation + " " + cids[1] + ", " + cd;
			}
			else
			{
				val = citation.ClassicalWorkLocation + " " + cids[0];
				subVal = citation.ClassicalWorkLocation + " " + cids[1];
			}

			if (val == subVal)
			{
				subVal = "";
			}

			citation.Value = val;
			citation.SubsequentValue = subVal;
			citation.MultiWorkValue = "";

			return citation;
		}

		/// <summary>
		/// Orders the parts as identifier, date, letter. The letter text is used only when
		/// LetterSpecific is set and LetterFromTo is non-blank, and LetterDate is appended after a
		/// comma when non-blank. Example: identifier Smith, no date and letter text "to X" give
		/// "Smith, to X".
		/// </summary>
		private Citation GetAPALetterCollectionCitation(List<ReferenceRule> rules, Citation citation)
		{
			string letter = "";

			if (citation.LetterSpecific && citation.LetterFromTo.Trim().Length > 0)
			{
				letter = citation.LetterFromTo.Trim();

				if (citation.LetterDate.Trim().Length > 0)
				{
					letter = letter + ", " + citation.LetterDate.Trim();
				}
			}

			string cd = "";
			cd = GetCitationDate(rules);

			List<string> cids = new List<string>();
			cids = GetCitationID(rules, Enums.PaperFormatVersion.Apa);

			string val = "";
			string subVal = "";

			if (cd.Length > 0)
			{
				val = cids[0] + ", " + cd;
				subVal = cids[1] + ", " + cd;
			}
			else
			{
				val = cids[0];
				subVal = cids[1];
			}

			if (letter.Length > 0)
			{
				val = val + ", " + letter;
				subVal = subVal + ", " + letter;
			}

			if (val == subVal)
			{
				subVal = "";
			}

			citation.Value = val;
			citation.SubsequentValue = subVal;
			citation.MultiWorkValue = "";

			return citation;
		}

		/// <summary>
		/// Builds up to three MLA forms on a new Citation: Value is the identifier plus the
		/// location, MultiWorkValue adds a byline, and MultiAuthorValue uses the multi-author
		/// names. SubsequentValue is always empty. A byline equal to the identifier is dropped so
		/// that the multi-work form is not built from a repeat.
		/// </summary>
		private Citation GetMLAStandardCitation(List<ReferenceRule> rules, Citation citationData, Enums.PaperFormatVersion formatVersion)
		{
			Citation myCitation = new Citation();

			List<string> cids = new List<string>();
			cids = GetCitationID(rules, formatVersion);

			string byline = "";
			byline = GetCitationAlternateID(rules, formatVersion);
			if(cids[0] == byline){
				byline = "";
			}

			string quote = "";

			bool quoteHasComma = true;

			switch (citationData.QuotationLocationType)
			{
				case Enums.CitationQuotationLocationType.None:
					quote = "";
					break;

				case Enums.CitationQuotationLocationType.Page:
					// Page locations are attached with no comma and no label, through a leading
					// space, so Smith with page 12 gives "Smith 12". Every other label goes
					// through SetCommaInCitation, as in "Smith, par. 3".
					quoteHasComma = false;
					quote = " " + citationData.QuotationLocationValue;
					break;

				case Enums.CitationQuotationLocationType.Paragraph:
					quote = "par. " + citationData.QuotationLocationValue;
					break;

				case Enums.CitationQuotationLocationType.Chapter:
					quote = "ch. " + citationData.QuotationLocationValue;
					break;

				case Enums.CitationQuotationLocationType.Figure:
					quote = "fig. " + citationData.QuotationLocationValue;
					break;

				case Enums.CitationQuotationLocationType.Table:
					quote = "tbl. " + citationData.QuotationLocationValue;
					break;

				case Enums.CitationQuotationLocationType.Expression:
					quote = "exp. " + citationData.QuotationLocationValue;
					break;

				case Enums.CitationQuotationLocationType.Other:
					quote = citationData.QuotationLocationLabel + " " + citationData.QuotationLocationValue;
					break;

				case Enums.CitationQuotationLocationType.Sec:
					quote = "sec. " + citationData.QuotationLocationValue;
					break;
			}

			string intextQuote = "";

			if (quote.Length > 0)
			{
				if (quoteHasComma){
					intextQuote = SetCommaInCitation(cids[0], quote);
				}else{
					intextQuote = cids[0] + quote;
				}
			}
			else
			{
				intextQuote = cids[0];
			}

			string worksCqQuote = "";

			// The multi-work form exists only with a byline. Examples with identifier Smith and
			// byline B: paragraph 3 gives "Smith, B, par. 3", page 12 gives "Smith, B 12", and no
			// location gives "Smith, B".
			if (byline.Length > 0)
			{
				if (quote.Length > 0)
				{
					if (quoteHasComma)
					{
						worksCqQuote = SetCommaInCitation(cids[0], byline + ", " + quote);
					}
					else
					{
						worksCqQuote = cids[0] + ", " + byline + quote;
					}
				}
				else
				{
					worksCqQuote = cids[0] + ", " + byline;
				}
			}

			string multiAuthorString = GetMultiAuthorCitationID(rules);

			string parentheticalCqQuote = "";

			if (multiAuthorString.Length > 0)
			{
				if (quote.Length > 0)
				{
					// The quote is trimmed to drop the leading space of page locations, so names N
					// with page 12 give "N 12".
					parentheticalCqQuote = multiAuthorString + " " + quote.Trim();
				}
				else
				{
					parentheticalCqQuote = multiAuthorString;
				}
			}

			myCitation.Value = intextQuote;
			myCitation.MultiWorkValue = worksCqQuote;
			myCitation.SubsequentValue = "";
			myCitation.MultiAuthorValue = parentheticalCqQuote;

			return myCitation;
		}

		private Citation GetMLAVersePlaysPoemsCitation(List<ReferenceRule> rules, Citation citationData)
		{
			Citation myCitation = new Citation();

			List<string> cids = new List<string>();
			cids = GetCitationID(rules, Enums.PaperFormatVersion.MlaParenthetical);

			string interTextQuote = "";

			if (citationData.VersePlayPoemAct != null && citationData.VersePlayPoemAct.Length > 0)
			{
				interTextQuote = " " + citationData.VersePlayPoemAct;
			}

			if (citationData.VersePlayPoemScene != null && citationData.VersePlayPoemScene.Length > 0)
			{
				if (interTextQuote.Length > 0)
				{
					interTextQuote = interTextQuote + "." + citationData.VersePlayPoemScene;
				}
				else
				{
					interTextQuote = " " + citationData.VersePlayPoemScene;
				}
			}

			if (citationData.VersePlayPoemCanto != null && citationData.VersePlayPoemCanto.Length > 0)
			{
				if (interTextQuote.Length > 0)
				{
					interTextQuote = interTextQuote + "." + citationData.VersePlayPoemCanto;
				}
				else
				{
					interTextQuote = " " + citationData.VersePlayPoemCanto;
				}
			}

			if (citationData.VersePlayPoemBook != null && citationData.VersePlayPoemBook.Length > 0)
			{
				if (interTextQuote.Length > 0)
				{
					interTextQuote = interTextQuote + "." + citationData.VersePlayPoemBook;
				}
				else
				{
					interTextQuote = " " + citationData.VersePlayPoemBook;
				}
			}

			if (citationData.VersePlayPoemPart != null && citationData.VersePlayPoemPart.Length > 0)
			{
				if (interTextQuote.Length > 0)
				{
					interTextQuote = interTextQuote + "." + citationData.VersePlayPoemPart;
				}
				else
				{
					interTextQuote = " " + citationData.VersePlayPoemPart;
				}
			}

			if (citationData.VersePlayPoemLine != null && citationData.VersePlayPoemLine.Length > 0)
			{
				if (interTextQuote.Length > 0)
				{
					interTextQuote = interTextQuote + "." + citationData.VersePlayPoemLine;
				}
				else if (citationData.VersePlayPoemLine.Contains("-"))
				{
					interTextQuote = " lines " + citationData.VersePlayPoemLine;
				}
				else
				{
					interTextQuote = " line " + citationData.VersePlayPoemLine;
				}
			}

			string worksCQuote = "";
			worksCQuote = cids[0] + interTextQuote;

			string subCitationText = "";
			if (interTextQuote.Length > 0)
			{
				if (interTextQuote.StartsWith(" lines "))
				{
					interTextQuote = interTextQuote.Replace(" lines", "");
					subCitationText = cids[0] + interTextQuote;
				}

				if (interTextQuote.StartsWith(" line "))
				{
					interTextQuote = interTextQuote.Replace(" line", "");
					subCitationText = cids[0] + interTextQuote;
				}
			}

			myCitation.Value = worksCQuote;
			myCitation.MultiWorkValue = "";
			myCitation.SubsequentValue = subCitationText;

			return myCitation;
		}

		/// <summary>
		/// Joins page, column and line with dots and no leading space, using identifiers built for
		/// MLA Works Cited. Value is "identifier, location", or either part alone. SubsequentValue
		/// uses the second identifier and stays empty when that identifier is empty or the result
		/// matches Value. Example: Name with 327, a and 5 gives "Name, 327.a.5".
		/// </summary>
		private Citation GetMLAGreekRoman(List<ReferenceRule> rules, Citation citationData)
		{
			Citation myCitation = new Citation();

			List<string> cids = new List<string>();
			cids = GetCitationID(rules, Enums.PaperFormatVersion.MlaWorksCited);

			string interTextQuote = "";

			if (citationData.GreekRomanPageNumber != null && citationData.GreekRomanPageNumber.Length > 0)
			{
				interTextQuote = citationData.GreekRomanPageNumber;
			}

			if (citationData.GreekRomanColumn != null && citationData.GreekRomanColumn.Length > 0)
			{
				if (interTextQuote.Length > 0)
				{ 
				interTextQuote = interTextQuote + ".";
				}
				interTextQuote = interTextQuote + citationData.GreekRomanColumn;
			}

			if (citationData.GreekRomanLine != null && citationData.GreekRomanLine.Length > 0)
			{
				if (interTextQuote.Length > 0)
				{
					interTextQuote = interTextQuote + ".";
				}
				interTextQuote = interTextQuote + citationData.GreekRomanLine;
			}

			string worksCQuote = "";

			if (cids[0].Length > 0)
			{
				if (interTextQuote.Trim().Length > 0)
				{ 
					worksCQuote = cids[0] + ", " + interTextQuote;
				}
				else
				{
					worksCQuote = cids[0];
				}
			}
			else
			{
				worksCQuote = interTextQuote;
			}

			string subCitationText = "";

			if (cids[1].Length > 0)
			{
				if (interTextQuote.Trim().Length > 0)
				{
					subCitationText = cids[1] + ", " + interTextQuote;
				}
				else
				{
					subCitationText = cids[1];
				}
			}

			if (worksCQuote == subCitationText)
			{
				subCitationText = "";
			}

			myCitation.Value = worksCQuote;
			myCitation.MultiWorkValue = "";
			myCitation.SubsequentValue = subCitationText;

			return myCitation;
		}
		/// <summary>
		/// Identifiers always use the parenthetical format, and formatVersion only chooses "book"
		/// for Works Cited instead of "bk.". The page ends with a semicolon, which suppresses the
		/// comma before the next part and is trimmed when nothing follows. Example: page 12, volume
		/// 2 and book 3 give "Name 12; vol. 2, bk. 3", while page 12 alone gives "Name 12". The
		/// passed citation is updated and returned.
		/// </summary>
		private Citation GetMLAClassicalCitation(List<ReferenceRule> rules, Citation citation, Enums.PaperFormatVersion formatVersion)
		{
			List<string> cids = new List<string>();
			cids = GetCitationID(rules,Enums.PaperFormatVersion.MlaParenthetical);

			string classicalString = "";

			//Line OR Page OR page/line
			if (citation.ClassicalPage != null && citation.ClassicalPage.Length > 0)
			{
				classicalString = " " + citation.ClassicalPage + ";";
			}

			//Volume
			if (citation.ClassicalVolume != null && citation.ClassicalVolume.Length > 0)
			{
				classicalString = AddCommaToClassicalInfoString(classicalString);
				classicalString = classicalString + " vol. " + citation.ClassicalVolume;
			}

			//Book
			if (citation.ClassicalBook != null && citation.ClassicalBook.Length > 0)
			{
				classicalString = AddCommaToClassicalInfoString(classicalString);
				string bk = "bk.";
				if (formatVersion == Enums.PaperFormatVersion.MlaWorksCited)
				{
					bk = "book";
				}
				classicalString = classicalString + " " + bk + " " + citation.ClassicalBook;
			}

			//Part
			if (citation.ClassicalPart != null && citation.ClassicalPart.Length > 0)
			{
				classicalString = AddCommaToClassicalInfoString(classicalString);
				classicalString = classicalString + " pt. " + citation.ClassicalPart;
			}

			//Chapter
			if (citation.ClassicalChapter != null && citation.ClassicalChapter.Length > 0)
			{
				classicalString = AddCommaToClassicalInfoString(classicalString);
				classicalString = classicalString + " ch. " + citation.ClassicalChapter;
			}

			//Section
			if (citation.ClassicalSection != null && citation.ClassicalSection.Length > 0)
			{
				classicalString = AddCommaToClassicalInfoString(classicalString);
				classicalString = classicalString + " sec. " + citation.ClassicalSection;
			}

			//Paragraph
			if (citation.ClassicalParagraph != null && citation.ClassicalParagraph.Length > 0)
			{
				classicalString = AddCommaToClassicalInfoString(classicalString);
				classicalString = classicalString + " par. " + citation.ClassicalParagraph;
			}



			string worksCqQuote = "";
			worksCqQuote =  cids[0] + classicalString.TrimEnd(';');


			citation.Value = worksCqQuote;
			citation.MultiWorkValue = "";
			citation.SubsequentValue = "";

			return citation;
		}

		/// <summary>
		/// Builds "Abbr chapter.verse" from the parts that are present, and with no abbreviation
		/// the text starts with a space. Value places it after the identifier and a comma, and
		/// SubsequentValue is the location text alone, cleared when it equals Value. Example:
		/// Smith, Gen., 1 and 3 give Value "Smith, Gen. 1.3" and SubsequentValue "Gen. 1.3".
		/// </summary>
		private Citation GetMLASacredTextCitation(List<ReferenceRule> rules, Citation citationData)
		{
			Citation myCitation = new Citation();

			List<string> cids = new List<string>();
			cids = GetCitationID(rules, Enums.PaperFormatVersion.MlaParenthetical);

			string bookAbbr = "";
			string chapVerse = "";

			//"Book Abbreviation"
			if (citationData.ChapterVerseAbbreviation != null && citationData.ChapterVerseAbbreviation.Length > 0)
			{
				bookAbbr = citationData.ChapterVerseAbbreviation;
			}

			//"Chapter" 
			if (citationData.ChapterVerseChapter != null && citationData.ChapterVerseChapter.Length > 0)
			{
				chapVerse = citationData.ChapterVerseChapter;
			}

			//"Verse"
			if (citationData.ChapterVerseVerse != null && citationData.ChapterVerseVerse.Length > 0)
			{

				if(chapVerse.Length == 0){
					chapVerse = citationData.ChapterVerseVerse;
				}else{
					chapVerse = chapVerse + "." + citationData.ChapterVerseVerse;
				}
			}

			if (chapVerse.Length > 0){
				bookAbbr = bookAbbr + " " + chapVerse;
			}

			string worksCQuote = "";

			if (cids[0].Length > 0)
			{
				if (bookAbbr.Length > 0)
				{
					worksCQuote = cids[0] + ", " + bookAbbr;
				}
				else
				{
					worksCQuote = cids[0];
				}
			}
			else
			{
				worksCQuote = bookAbbr;
			}

			string subCitationText = "";

			subCitationText = bookAbbr;

			if (worksCQuote == subCitationText)
			{
				subCitationText = "";
			}

			myCitation.Value = worksCQuote;
			myCitation.MultiWorkValue = "";
			myCitation.SubsequentValue = subCitationText;

			return myCitation;
		}

		private Citation GetMLAMultiVolumeCitation(List<ReferenceRule> rules, Citation citation)
		{
			List<string> mAuthorIds = new List<string>();
			List<string> cids = new List<string>();
			cids = GetCitationID(rules, Enums.PaperFormatVersion.MlaParenthetical);

			//Letter spec + Page Numbers (or page range)
			String volume = "";
			// The separator is written even when the fields are empty; Name with 2 and 45 gives
			// Value "Name 2: 45" on the passed citation.
			volume = citation.MultiVolumeLetterNumber + ": " + citation.MultiVolumePages;

			string intextQuote = "";

			intextQuote = cids[0] + " " + volume;

			citation.Value = intextQuote;
			citation.MultiWorkValue = "";
			citation.SubsequentValue = "";

			return citation;
		}

		/// <summary>
		/// Value is the bare identifier. MultiWorkValue adds the byline after a comma and is built
		/// only when a byline exists that differs from the identifier.
		/// </summary>
		private Citation GetMLAInterviewCitation(List<ReferenceRule> rules, Citation citationData, Enums.PaperFormatVersion formatVersion)
		{
			Citation myCitation = new Citation();

			List<string> cids = new List<string>();
			cids = GetCitationID(rules, formatVersion);

			string byline = "";
			byline = GetCitationAlternateID(rules, formatVersion);
			if (cids[0] == byline)
			{
				byline = "";
			}

			string interText = "";
			if (byline.Length > 0)
			{ 
				interText = cids[0] + ", " + byline;
			}

			myCitation.Value = cids[0];
			myCitation.MultiWorkValue = interText;
			myCitation.SubsequentValue = "";

			return myCitation;
		}

		/// <summary>
		/// Formats a start-end timestamp after the first Works Cited identifier. Each supplied part
		/// is trimmed and padded to two digits, and missing parts default to 00. When no part is
		/// supplied, Value is the identifier alone.
		/// </summary>
		private Citation GetMLATimeBasedMedia(List<ReferenceRule> rules, Citation citationData)
		{
			Citation myCitation = new Citation();

			List<string> cids = new List<string>();
			cids = GetCitationID(rules, Enums.PaperFormatVersion.MlaWorksCited);

			string intextQuote = "";

			string hourStart = "00";
			string minStart = "00";
			string secStart = "00";

			string hourEnd = "00";
			string minEnd = "00";
			string secEnd = "00";

			bool hasData = false;

			if (citationData.TimeBasedMediaHoursStart != null && citationData.TimeBasedMediaHoursStart.Trim().Length > 0)
			{
				hourStart = citationData.TimeBasedMediaHoursStart.Trim();
				hourStart = PadTimeWithZero(hourStart);
				hasData = true;
			}
			if (citationData.TimeBasedMediaMinutesStart != null && citationData.TimeBasedMediaMinutesStart.Trim().Length > 0)
			{
				minStart = citationData.TimeBasedMediaMinutesStart.Trim();
				minStart = PadTimeWithZero(minStart);
				hasData = true;
			}
			if (citationData.TimeBasedMediaSecondsStart != null && citationData.TimeBasedMediaSecondsStart.Trim().Length > 0)
			{
				secStart = citationData.TimeBasedMediaSecondsStart.Trim();
				secStart = PadTimeWithZero(secStart);
				hasData = true;
			}

			if (citationData.TimeBasedMediaHoursEnd != null && citationData.TimeBasedMediaHoursEnd.Trim().Length > 0)
			{
				hourEnd = citationData.TimeBasedMediaHoursEnd.Trim();
				hourEnd = PadTimeWithZero(hourEnd);
				hasData = true;
			}
			if (citationData.TimeBasedMediaMinutesEnd != null && citationData.TimeBasedMediaMinutesEnd.Trim().Length > 0)
			{
				minEnd = citationData.TimeBasedMediaMinutesEnd.Trim();
				minEnd = PadTimeWithZero(minEnd);
				hasData = true;
			}
			if (citationData.TimeBasedMediaSecondsEnd != null && citationData.TimeBasedMediaSecondsEnd.Trim().Length > 0)
			{
				secEnd = citationData.TimeBasedMediaSecondsEnd.Trim();
				secEnd = PadTimeWithZero(secEnd);
				hasData = true;
			}



			// With the same hour and minute at both ends, only the end seconds are repeated: start
			// 0:1:5 and end 0:1:30 give "00:01:05-30". Otherwise the full end time is written.
			if (hourStart == hourEnd && minStart == minEnd)
			{
				intextQuote = hourStart + ":" + minStart + ":" + secStart + "-" + secEnd;
			}
			else
			{
				intextQuote = hourStart + ":" + minStart + ":" + secStart + "-" + hourEnd + ":" + minEnd + ":" + secEnd;
			}

			// An end of all zeros is dropped, so start 1:2:3 with no end first gives
			// "01:02:03-00:00:00" and then "01:02:03".
			if (intextQuote.EndsWith("-00:00:00")){
				intextQuote = intextQuote.Replace("-00:00:00","");
			}

			if( hasData ){
				myCitation.Value = cids[0] + " " + intextQuote;
			}else{
				myCitation.Value = cids[0];
			}
			myCitation.MultiWorkValue = "";
			myCitation.SubsequentValue = "";

			return myCitation;
		}

		/// <summary>
		/// Prefixes a zero only to single-character input, and longer text passes through
		/// unchanged.
		/// </summary>
		private string PadTimeWithZero (string time){

			if (time.Length == 1)
			{
				time = "0" + time;
			}
			return time;
		}

		#endregion
	}
}
