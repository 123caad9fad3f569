/*
 * Builds default settings for new papers and applies MLA rules that depend on authorship across a
 * paper's references. GetDefaultsForPaperType names a paper from its type and the current time,
 * and takes format IDs and a template from PaperTemplateEngine. It then sets the running head,
 * which for APA types GetDefaultRunningHead cuts from that title. GetDefaultFileName and
 * GetPaperDisplayName turn names into file and display strings. The three MLA methods change the
 * Reference objects they read, writing author fields or multi-work flags that later calls then
 * see.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CALDATRO.Model;
using System.IO;

namespace CALDATRO.Engine
{
    public class PaperEngine
    {

		//To set the default running head, grab the first 51 chararcters of the title starting at the beginning
		//If the 51st character is a blank space, return the first 50 characters
		//If the 51st character is not a blank space, continue going backwards until you find a blank space
		//Return everthing up to the blank space
		public string GetDefaultRunningHead(string title)
        {
            string runningHead = "";

			// title must not be null. Trimming first also means index 0 of a long title can never
			// be a space, so the backward search below reaches -1 only when the first 50
			// characters hold no space.
			title = title.Trim();
			//grab 51 or less chars
			if(title.Length < 51)
			{
				runningHead = title;
			}
			else if(title.Substring(50,1) == " ")
			{
				runningHead = title.Substring(0,50);
			}
			else
			{
				string substr = "";
				// The search starts at index 49, the last of the first 50 characters, and walks
				// left. position ends one below the index of the space that stopped it.
				int position = 49;
				while(position >= 0 && substr != " ")
				{
					substr = title.Substring(position, 1);
					position--;
				}
				//minus 1 because the position counter was dropped after the check
				//not querying against the target string
				if(position == -1)
					runningHead = title.Substring(0, 50);
				else
					runningHead = title.Substring(0, position + 1);
			}
			
			// Example: a 60-character title whose nearest space at or below index 49 is at index
			// 44 leaves position at 43, so the head is its first 44 characters in upper case.
			return runningHead.Trim().ToUpper();
        }

		/// <summary>
		/// For a type outside the four cases the switch sets nothing, so the format IDs and
		/// template keep Paper's defaults, while Title and the running head are still filled.
		/// customer is read only for the MLA types.
		/// </summary>
		public Paper GetDefaultsForPaperType(Enums.PaperType paperType, Customer customer)
		{
			Paper p = new Paper();
			p.Title = GetDefaultPaperName(paperType);

			PaperTemplateEngine pte = new PaperTemplateEngine();
			switch(paperType)
			{
				case Enums.PaperType.APAResearch:
				{
					p.PaperFormatID = (int)Enums.PaperFormatType.APA;
					p.PaperFormatVersionID = (int)Enums.PaperFormatVersion.APA6;
					p.PaperType = Enums.PaperType.APAResearch;
					p.PaperTemplate = pte.GetPaperTemplate(Enums.PaperType.APAResearch);
					break;
				}
				case Enums.PaperType.APADiscussion:
				{
					p.PaperFormatID = (int)Enums.PaperFormatType.APA;
					p.PaperFormatVersionID = (int)Enums.PaperFormatVersion.APA6;
					p.PaperType = Enums.PaperType.APADiscussion;
					p.PaperTemplate = pte.GetPaperTemplate(Enums.PaperType.APADiscussion);
					break;
				}
				case Enums.PaperType.MLAResearch:
				{
					p.PaperFormatID = (int)Enums.PaperFormatType.MLA;
					p.PaperFormatVersionID = (int)Enums.PaperFormatVersion.MLA8;
					p.PaperType = Enums.PaperType.MLAResearch;
					p.PaperTemplate = pte.GetPaperTemplate(Enums.PaperType.MLAResearch);
					break;
				}
				case Enums.PaperType.MLADiscussion:
				{
					p.PaperFormatID = (int)Enums.PaperFormatType.MLA;
					p.PaperFormatVersionID = (int)Enums.PaperFormatVersion.MLA8;
					p.PaperType = Enums.PaperType.MLADiscussion;
					p.PaperTemplate = pte.GetPaperTemplate(Enums.PaperType.MLADiscussion);
					break;
				}
			}


			// MLA types take the customer's last name as the running head. The other types rely on
			// Title having been set above.
			if(paperType == Enums.PaperType.MLADiscussion || paperType == Enums.PaperType.MLAResearch)
			{
				p.RunningHead = customer.LastName;
			}
			else
			{
				p.RunningHead = GetDefaultRunningHead(p.Title);
			}
			
			return p;
		}

		public string GetDefaultPaperName(Enums.PaperType paperType)
		{
			// The timestamp gives month, day, a one- or two-digit year (format "y") and 12-hour
			// time with an AM/PM designator. Two papers of the same type made in the same second
			// therefore get the same name.
			return GetPaperTypeString(paperType) + " " + DateTime.Now.ToString("M.d.y h:mm:ss tt");
		}

		public string GetPaperDisplayName(Paper paper)
		{
			string name = paper.Title;
			if(paper.PaperType == Enums.PaperType.APADiscussion || paper.PaperType == Enums.PaperType.MLADiscussion)
			{
				// Only discussion types with a non-empty CustomFileName use it, with the extension
				// dropped. CustomFileName must be non-null for those types.
				if(paper.CustomFileName.Length > 0)
				{
					name = Path.GetFileNameWithoutExtension(paper.CustomFileName);
				}
			}
			return name;
		}

		public string GetPaperTypeString(Enums.PaperType paperType)
		{
			// Any value outside the four cases yields "Unknown".
			string paperString = "Unknown";
			switch (paperType)
			{
				case Enums.PaperType.APAResearch:
					{
						paperString = "APA Research Paper";
						break;
					}
				case Enums.PaperType.APADiscussion:
					{
						paperString = "APA Discussion Post";
						break;
					}
				case Enums.PaperType.MLAResearch:
					{
						paperString = "MLA Research Paper";
						break;
					}
				case Enums.PaperType.MLADiscussion:
					{
						paperString = "MLA Discussion Post";
						break;
					}
			}
			return paperString;
		}

		public string GetDefaultFileName (string name)
		{
			// Example: "A.B: C/D" becomes "A_B_ CD.docx". The trim runs before the extension is
			// added, so only the name's outer spaces are removed.
			return name.Replace(".", "_").Replace(":", "_").Replace("/", "").Replace("\\", "").Replace("\"", "").Trim() + ".docx";
		}

		/// <summary>
		/// Runs only for MLA. References is replaced by a list sorted on OrderByValue.
		/// VisibleReferences is then walked in its own order, and each author is compared with the
		/// one just before it, so only adjacent entries match: authors A, A, B, A mark the second
		/// entry only. This method never sets UseMultiWork back to false, and it returns the same
		/// paper instance.
		/// </summary>
		public Paper UpdateMultipleWorksForSameAuthor(Paper paper)
		{
			if(paper.PaperFormatID == (int)Enums.PaperFormatType.MLA)
			{
				paper.References = paper.References.OrderBy(x => x.OrderByValue).ToList();

				if(paper.VisibleReferences.Count > 0)
				{
					string lastAuthor = "";
					string author = "";

					foreach(Reference reference in paper.VisibleReferences)
					{
						ReferenceEngine re = new ReferenceEngine("");
						Reference fullReference = re.GetReference(reference.LegacyReferenceData);

						CitationEngine ce = new CitationEngine("");
						// The author is the first element of the citation ID built from the
						// reference rebuilt from its legacy data. An empty author skips the
						// comparison but still becomes lastAuthor, so it breaks a run.
						author = ce.GetCitationID(fullReference.Rules, (Enums.PaperFormatVersion)paper.PaperFormatVersionID)[0];
						string replaced = reference.Value;
						if(author.Length > 0 && lastAuthor.Length > 0)
						{
							if(author == lastAuthor)
							{
								reference.UseMultiWork = true;
								// Every occurrence of the author text in the value is swapped for
								// three hyphens. Value itself stays unchanged.
								reference.MultiWorkValue = replaced.Replace(author, "---");
							}
						}
						lastAuthor = author;
					}
				}
			}
			return paper;
		}


		/// <summary>
		/// Sets each reference's AuthorString to the text before the first '.' of its Value,
		/// overwriting any earlier value. Returns true when the cited reference shares that string
		/// with at least one other reference. Example: "Doe, A. Book one." and "Doe, A. Book two."
		/// both give "Doe, A", so citing either returns true.
		/// </summary>
		public bool UseMultiWorkCitation(Paper paper, Citation citation)
		{
			bool multiWorkCitation = false;
			if(paper.PaperFormatID == (int)Enums.PaperFormatType.MLA)
			{
				foreach(Reference r in paper.References)
				{
					string[] values = r.Value.Split('.');
					r.AuthorString = values[0];
				}
				List<Reference> refsWithAuthorNames = paper.References.Where(x => x.AuthorString.Trim().Length>0).ToList();
				foreach(Reference thisRef in refsWithAuthorNames)
				{
					if (refsWithAuthorNames.Where(x => x.AuthorString == thisRef.AuthorString).ToList().Count > 1)
					{
						int d = 0;
						int t = 0;
						// When the citation's ReferenceID is 0, both sides are compared by
						// LocalReferenceID instead. The citation's ID decides which ID is read
						// from the reference as well.
						if(citation.ReferenceID == 0)
						{
							d = citation.LocalReferenceID;
							t = thisRef.LocalReferenceID;
						}
						else
						{
							d = citation.ReferenceID;
							t = thisRef.ReferenceID;
						}

						if(d == t)
						{
							multiWorkCitation = true;
						}
					}
				}
			}
			return multiWorkCitation;
		}

		/// <summary>
		/// Also rewrites AuthorString, then splits it at commas: exactly two parts give the last
		/// and first name, and any other count clears both. Returns true when the cited reference's
		/// last name matches another reference with a different first name. Example: "Doe, Ann" and
		/// "Doe, Bo" give true for either.
		/// </summary>
		public bool UseMultiAuthorCitation(Paper paper, Citation citation)
		{
			bool multiWorkCitation = false;
			if(paper.PaperFormatID == (int)Enums.PaperFormatType.MLA)
			{
				foreach(Reference r in paper.References)
				{
					string[] values = r.Value.Split('.');
					r.AuthorString = values[0];
					if(r.AuthorString != null)
					{
						List<string> names = r.AuthorString.Split(',').ToList();
						if(names.Count == 2)
						{
							r.AuthorLastName = names[0];
							r.AuthorFirstName = names[1];
						}
						else
						{
							r.AuthorLastName = "";
							r.AuthorFirstName = "";
						}
					}
				}
				List<Reference> refsWithAuthorNames = paper.References.Where(x => x.AuthorFirstName.Trim().Length>0 && x.AuthorLastName.Trim().Length>0).ToList();
				foreach(Reference thisRef in refsWithAuthorNames)
				{
					// The first name keeps the space after the comma and is trimmed only for the
					// emptiness test. A reference never matches itself because the first names
					// must differ. ID matching follows the same rule as UseMultiWorkCitation.
					if(refsWithAuthorNames.Where(x => x.AuthorFirstName != thisRef.AuthorFirstName && x.AuthorLastName == thisRef.AuthorLastName).ToList().Count > 0)
					{
						int d = 0;
						int t = 0;
						if(citation.ReferenceID == 0)
						{
							d = citation.LocalReferenceID;
							t = thisRef.LocalReferenceID;
						}
						else
						{
							d = citation.ReferenceID;
							t = thisRef.ReferenceID;
						}

						if(d == t)
						{
							multiWorkCitation = true;
						}
					}
				}
			}
			return multiWorkCitation;
		}



    }
}
