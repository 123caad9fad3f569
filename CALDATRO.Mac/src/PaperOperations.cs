/*
 * Implements IPaperOperations on the Mac. Each call is passed, along with its paper and other
 * arguments, to the AppleScripts class of the same purpose. A few methods add C# logic. Creating a
 * paper and adding a figure choose a script by whether the paper's format is MLA. Keyword changes
 * run a check script first. A table of contents update deletes the table and then adds it again.
 * Annotations are added one visible reference at a time. The only state kept is the list of open
 * Word documents from the last refresh.
 */
using System;
using System.Collections.Generic;
using CALDATRO.Client;
using CALDATRO.Mac.AppleScripts;

namespace CALDATRO.Mac
{
	// Each operation on a paper's Word document runs the AppleScript that does that work.
	public class PaperOperations : IPaperOperations
	{
		/// <summary>
		/// Holds the result of the last open-documents script run. Each refresh replaces the whole
		/// list rather than editing it.
		/// </summary>
		private List<string> _openWordDocs = new List<string>();

		#region Papers

		public void CreatePaper(Paper myPaper)
		{
			// PaperFormatID is compared with the MLA enum value. Every other ID, including ones
			// outside the enum, uses the general CreateNewPaper script.
			if (myPaper.PaperFormatID == (int)Enums.PaperFormatType.MLA)
			{
				CreateNewPaperMLA.Execute(myPaper);
			}
			else
			{
				CreateNewPaper.Execute(myPaper);
			}
		}

		public void OpenPaper(Paper myPaper)
		{
			AppleScripts.OpenPaper.Execute(myPaper);
		}

		public void ClosePaper(Paper myPaper)
		{
			AppleScripts.ClosePaper.Execute(myPaper);
		}

		public void RenamePaper(Paper myPaper, string newFilePath)
		{
			AppleScripts.RenamePaper.Execute(myPaper.FullFilePath, newFilePath);
		}

		public void CopyPaperForWeb(Paper myPaper)
		{
			AppleScripts.CopyPaperForWeb.Execute(myPaper);
		}

		public List<string> GetOpenWordDocuments()
		{
			// The script runs again on every call, so the result is current. The list returned is
			// the cached field itself, and a later refresh swaps in a new list rather than
			// changing this one.
			RefreshOpenWordDocs();
			return _openWordDocs;
		}

		public void RefreshOpenWordDocs()
		{
			_openWordDocs = AppleScripts.GetOpenWordDocuments.Execute();
		}

		public void SetStyle(Paper myPaper, string myStyle)
		{
			AppleScripts.SetStyle.Execute(myPaper, myStyle);
		}

		public void UpdateDocumentProperty(Paper myPaper, string name, string value)
		{
			AppleScripts.UpdateDocumentProperty.Execute(myPaper, name, value);
		}

		public void UpdateRunningHead(Paper myPaper, string runningHead)
		{
			AppleScripts.UpdateRunningHead.Execute(myPaper, runningHead);
		}

		#endregion

		#region Abstract and Keywords

		public void AddAbstract(Paper myPaper)
		{
			AbstractAdd.Execute(myPaper);
		}

		public void RemoveAbstract()
		{
			AbstractDelete.Execute();
		}

		public bool HasKeywords(Paper myPaper)
		{
			return AppleScripts.HasKeywords.Execute(myPaper);
		}

		// keywords go in the abstract: false when the paper has no abstract
		public bool AddKeywords()
		{
			// The check runs before any edit, so a false result leaves the document as it was.
			if (!KeywordsCheck.Execute())
			{
				return false;
			}
			KeywordsAdd.Execute();
			return true;
		}

		public bool RemoveKeywords()
		{
			// Removal is guarded by the same check as adding, and returns false without running
			// the delete script.
			if (!KeywordsCheck.Execute())
			{
				return false;
			}
			KeywordsDelete.Execute();
			return true;
		}

		#endregion

		#region References

		public List<string> GetReferencesInPaper(Paper myPaper)
		{
			return AppleScripts.GetReferencesInPaper.Execute(myPaper);
		}

		public bool HasManuallyEnteredReferences(Paper myPaper)
		{
			// A paper with no template gets one from PaperTemplateEngine for its PaperType before
			// the script runs. The template is stored on the paper, so later calls on the same
			// paper reuse it.
			myPaper.PaperTemplate = myPaper.PaperTemplate ?? new Engine.PaperTemplateEngine().GetPaperTemplate(myPaper.PaperType);
			return AppleScripts.HasManuallyEnteredReferences.Execute(myPaper);
		}

		public bool HasManuallyEditedAReference(Paper myPaper)
		{
			return AppleScripts.HasManuallyEditedAReference.Execute(myPaper);
		}

		public void CleanReferenceBookmarks(Paper myPaper)
		{
			AppleScripts.CleanReferenceBookmarks.Execute(myPaper);
		}

		public void AddReferences(Paper myPaper, List<Reference> addReferences)
		{
			ReferenceAdd.Execute(myPaper, addReferences);
		}

		public void DeleteReference(Reference myReference)
		{
			ReferenceDelete.Execute(myReference);
		}

		public void RefreshReferences(Paper myPaper)
		{
			AppleScripts.RefreshReferences.Execute(myPaper);
		}

		public void ReferenceSectionCheck(Paper myPaper)
		{
			AppleScripts.ReferenceSectionCheck.Execute(myPaper);
		}

		#endregion

		#region Annotations

		public bool HasAnnotations(Paper myPaper)
		{
			return AppleScripts.HasAnnotations.Execute(myPaper);
		}

		public void AddAnnotations(Paper myPaper)
		{
			// VisibleReferences skips references marked deleted and builds a new list on each
			// read. The annotation script then runs once per reference: three visible references
			// mean three script runs.
			foreach (Reference reference in myPaper.VisibleReferences)
			{
				AnnotationAdd.Execute(reference);
			}
		}

		public void AnnotationSet(Paper myPaper, Reference myRef)
		{
			AppleScripts.AnnotationSet.Execute(myPaper, myRef);
		}

		public void AnnotationMove(Reference myRef, int visibleReferences)
		{
			AppleScripts.AnnotationMove.Execute(myRef, visibleReferences);
		}

		public void AnnotationDelete(Reference myRef)
		{
			AppleScripts.AnnotationDelete.Execute(myRef);
		}

		#endregion

		#region Bookmarks and Citations

		public void CreateNewBookmark(Paper myPaper, string name, string value, int length, string style, bool includeBracketCheck)
		{
			AppleScripts.CreateNewBookmark.Execute(myPaper, name, value, length, style, includeBracketCheck);
		}

		public void UpdateCitationBookmark(Paper myPaper, string name, string value, int length)
		{
			AppleScripts.UpdateCitationBookmark.Execute(myPaper, name, value, length);
		}

		public int GetBookmarkPosition(Paper myPaper, string bookmarkName)
		{
			return AppleScripts.GetBookmarkPosition.Execute(myPaper, bookmarkName);
		}

		public bool BookmarkExists(Paper myPaper, string bookmarkName)
		{
			return AppleScripts.BookmarkExists.Execute(myPaper, bookmarkName);
		}

		public string GetBookmarkValue(Paper myPaper, string name)
		{
			return AppleScripts.GetBookmarkValue.Execute(myPaper, name);
		}

		public void SetBookmark(Paper myPaper, string bookmarkName, string bookmarkValue)
		{
			AppleScripts.SetBookmark.Execute(myPaper, bookmarkName, bookmarkValue);
		}

		public void SetBookmarkWithFormatting(Paper myPaper, string bookmarkName, string bookmarkValue)
		{
			AppleScripts.SetBookmarkWithFormatting.Execute(myPaper, bookmarkName, bookmarkValue);
		}

		public void UpdateCitationsForReference(Paper myPaper, List<Citation> citations)
		{
			AppleScripts.UpdateCitationsForReference.Execute(myPaper, citations);
		}

		public void RemoveCitation(Paper myPaper, List<Citation> existingCitations, Citation citation)
		{
			AppleScripts.RemoveCitation.Execute(myPaper, existingCitations, citation);
		}

		public void RemoveCitationsForReference(Paper myPaper, List<Citation> citations)
		{
			AppleScripts.RemoveCitationsForReference.Execute(myPaper, citations);
		}

		#endregion

		#region Table of Contents, Tables and Figures

		public void AddTOC(Paper myPaper)
		{
			TableOfContentsAdd.Execute(myPaper);
		}

		public void UpdateTOC(Paper myPaper)
		{
			// The update deletes the existing table first and then inserts a new one, so the
			// result reflects the document as it is now. Keeping this order matters.
			TableOfContentsDelete.Execute(myPaper);
			TableOfContentsAdd.Execute(myPaper);
		}

		public void RemoveTOC(Paper myPaper)
		{
			TableOfContentsDelete.Execute(myPaper);
		}

		public void AddTable(Paper myPaper, Table myTable)
		{
			TableAdd.Execute(myPaper, myTable);
		}

		public void AddFigure(Paper myPaper, Figure myFigure)
		{
			// As with CreatePaper, only the MLA format ID picks the MLA script. Every other format
			// ID gets the APA script.
			if (myPaper.PaperFormatID == (int)Enums.PaperFormatType.MLA)
			{
				FigureAddMLA.Execute(myPaper, myFigure);
			}
			else
			{
				FigureAddAPA.Execute(myPaper, myFigure);
			}
		}

		#endregion
	}
}
