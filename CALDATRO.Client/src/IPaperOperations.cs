/*
 * Document operations on papers, grouped into paper lifecycle, references, annotations, bookmarks,
 * citations, document properties, table of contents, tables and figures. All but four members take
 * the Paper they act on: DeleteReference, AnnotationMove and AnnotationDelete work from a
 * Reference alone, and GetOpenWordDocuments takes nothing. Only the Get, Has and Exists members
 * return a value; the rest are void.
 */
using System.Collections.Generic;
using CALDATRO.Model;

namespace CALDATRO.Client
{
    public interface IPaperOperations
    {
        void CreatePaper(Paper myPaper);

        void OpenPaper(Paper myPaper);

        void ClosePaper(Paper myPaper);

        void RenamePaper(Paper myPaper, string newFilePath);

        void CopyPaperForWeb(Paper myPaper);

        /// <summary>
        /// The one member with no parameters; it returns plain strings, not Paper objects.
        /// </summary>
        List<string> GetOpenWordDocuments();

        List<string> GetReferencesInPaper(Paper myPaper);

        bool HasManuallyEnteredReferences(Paper myPaper);

        bool HasManuallyEditedAReference(Paper myPaper);

        void CleanReferenceBookmarks(Paper myPaper);

        bool HasAnnotations(Paper myPaper);

        void AddReferences(Paper myPaper, List<Reference> addReferences);

        void DeleteReference(Reference myReference);

        void RefreshReferences(Paper myPaper);

        void ReferenceSectionCheck(Paper myPaper);

        void AnnotationSet(Paper myPaper, Reference myRef);

        void AnnotationMove(Reference myRef, int visibleReferences);

        void AnnotationDelete(Reference myRef);

        /// <summary>
        /// Bookmarks are addressed by a string name inside a given paper; the members from here to
        /// SetBookmarkWithFormatting create, locate, test, read and overwrite them.
        /// </summary>
        void CreateNewBookmark(Paper myPaper, string name, string value, int length, string style, bool includeBracketCheck);

        void UpdateCitationBookmark(Paper myPaper, string name, string value, int length);

        int GetBookmarkPosition(Paper myPaper, string bookmarkName);

        bool BookmarkExists(Paper myPaper, string bookmarkName);

        string GetBookmarkValue(Paper myPaper, string name);

        void SetBookmark(Paper myPaper, string bookmarkName, string bookmarkValue);

        void SetBookmarkWithFormatting(Paper myPaper, string bookmarkName, string bookmarkValue);

        /// <summary>
        /// The citation members take whole lists; RemoveCitation gets the current list alongside
        /// the one citation to remove.
        /// </summary>
        void UpdateCitationsForReference(Paper myPaper, List<Citation> citations);

        void RemoveCitation(Paper myPaper, List<Citation> existingCitations, Citation citation);

        void RemoveCitationsForReference(Paper myPaper, List<Citation> citations);

        void UpdateDocumentProperty(Paper myPaper, string name, string value);

        void UpdateRunningHead(Paper myPaper, string runningHead);

        void AddTOC(Paper myPaper);

        void UpdateTOC(Paper myPaper);

        void RemoveTOC(Paper myPaper);

        void AddTable(Paper myPaper, Table myTable);

        void AddFigure(Paper myPaper, Figure myFigure);
    }
}
