/*
 * Keeps each paper's stored rows and its document in step, for the customer on the current
 * license. Stored rows come from repositories made per call by _context.RepositoryFactory. The
 * document is reached through _context.PaperOperations and files through _context.FileOperations.
 * Most public methods first call ClearErrors, so errors added with AddError describe only the
 * latest call, and then write their inputs to _context.DebugLog. Reference and citation edits
 * change the repository rows first and then push the change into the document. The document's
 * reference IDs taken before an edit are compared with the visible references after it, to decide
 * whether the reference page must be rewritten. Export methods stamp unsynced rows with the unique
 * IDs of their paper and reference, and import methods match incoming rows on those unique IDs to
 * insert or update them as synced.
 */
using System;
using CALDATRO.Client.Repositories;
using CALDATRO.Engine;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using static CALDATRO.Model.Enums;

namespace CALDATRO.Client
{
    public partial class PaperService : BaseService
    {
        /// <summary>
        /// Source of every repository, the document and file operations, license, customer,
        /// platform and debug log used below; it is assigned once in the constructor and never
        /// replaced.
        /// </summary>
        private IAppContext _context;

        /// <summary>
        /// Only stores the context; repositories are not created here but asked from the factory
        /// inside each method, so each call works with fresh repository objects.
        /// </summary>
        public PaperService(IAppContext context)
        {
            _context = context;
        }

        /// <summary>
        /// Loads one paper by local ID and fills in its references, table of contents, citations
        /// and live file state. Citations are queried once for the whole paper and then handed out
        /// to references in memory. AddCitationToPaper, CreateTOC and DeleteTOC reload papers
        /// through this method, so anything added here also reaches them.
        /// </summary>
        public Paper GetPaper(int localPaperId)
        {
            ClearErrors();
            _context.DebugLog.LogMessage("GetPaper: " + localPaperId.ToString());

            IPaperRepository paperRepo = _context.RepositoryFactory.NewPaperRepository(_context);
            IPaperReferenceRepository paperRefRepo = _context.RepositoryFactory.NewPaperReferenceRepository(_context);
            IPaperCitationRepository citationRepo = _context.RepositoryFactory.NewPaperCitationRepository(_context);
            IPaperTableOfContentsRepository tocRepo = _context.RepositoryFactory.NewPaperTOCRepository(_context);

            Paper paper = paperRepo.Get(localPaperId);
            _context.DebugLog.LogObject( "GetPaper", paper );

            paper.References = paperRefRepo.GetReferencesForPaper(localPaperId);
            paper.TableOfContents = tocRepo.GetByPaper(paper.LocalPaperID);

            // Log text gets one "[id][plain value]" line per reference, with a newline before
            // every entry but the first, so two references give exactly two lines and no trailing
            // newline.
            string output = "";
            foreach (Reference r in paper.References)
            {
                if (output.Length > 0) { output += Environment.NewLine; }
                output += "[" + r.LocalReferenceID.ToString() + "][" + r.ValueWithoutFormatting + "]";
            }
            _context.DebugLog.LogMessage("GetPaper-References" + Environment.NewLine + output );

            paper.Citations = citationRepo.GetCitationsForPaper(localPaperId);
            output = "";
            foreach (Citation c in paper.Citations)
            {
                if (output.Length > 0) { output += Environment.NewLine; }
                output += "[" + c.LocalPaperCitationID.ToString() + "][" + c.Value + "]";
            }
            _context.DebugLog.LogMessage("GetPaper-Citations" + Environment.NewLine + output);

            // Groups citations by LocalReferenceID: citations for reference IDs 3, 3 and 7 give
            // reference 3 a list of two and reference 7 a list of one, while a reference with no
            // citation gets an empty list rather than null.
            foreach (Reference reference in paper.References)
            {
                reference.Citations = paper.Citations.Where(x => x.LocalReferenceID == reference.LocalReferenceID).ToList();
            }

            if (paper != null)
            {
                PaperEngine paperEngine = new PaperEngine();
                // Modified date and existence are read from the file system on every load, not
                // from the stored row, so they describe the file as it is at this moment.
                paper.LastModifiedDate = GetLastModifiedDate(paper.FullFilePath);
                paper.FileExists = DoesPaperFileExist(paper.FullFilePath);
                // Display name is derived by PaperEngine from the loaded paper at each load rather
                // than kept in the repository.
                paper.DisplayName = paperEngine.GetPaperDisplayName(paper);

                PaperTemplateEngine paperTemplateEngine = new PaperTemplateEngine();
                // Template is looked up from PaperType each time; other methods here do the same
                // lookup when they need template flags.
                paper.PaperTemplate = paperTemplateEngine.GetPaperTemplate(paper.PaperType);
            }

            return paper;
        }

        /// <summary>
        /// Builds a new paper from PaperEngine's defaults for the type, stamps creation metadata
        /// from the context, and copies student name and institution from the license customer's
        /// row. It saves the paper and only then asks the document layer to create the file. The
        /// file gets its folder from customer settings and its name from the default title.
        /// </summary>
        public Paper CreatePaper( Enums.PaperType paperType, Enums.PaperCreationLocation location )
        {
            ClearErrors();
            _context.DebugLog.LogObject("CreatePaper", paperType);

            PaperEngine paperEngine = new PaperEngine();
            Paper newPaper = paperEngine.GetDefaultsForPaperType(paperType, _context.Customer);
            newPaper.Title = newPaper.Title;
            newPaper.RunningHead = newPaper.RunningHead;
            newPaper.CreatedDate = DateTime.Now;
            newPaper.LastOpenDate = DateTime.Now;
            // CustomerID comes from the license, not from _context.Customer, and the customer row
            // fetched with it supplies StudentName and Institution just below.
            newPaper.CustomerID = _context.License.CustomerID;
            // This Guid, not LocalPaperID, is what export stamps on links, citations and tables of
            // contents and what ImportPapers matches on across stores.
            newPaper.PaperUniqueID = Guid.NewGuid(); //note this is different than a Reference ID
            newPaper.CreatedInVersion = _context.ApplicationVersion;
            newPaper.CreatedOnPlatform = _context.Platform;
            newPaper.CreatedOnLicenseID = _context.License.LicenseID;
            newPaper.CreationLocation = location;
            newPaper.CreatedInSessionID = _context.SessionID;

            Customer customer = _context.RepositoryFactory.NewCustomerRepository(_context).Get( newPaper.CustomerID );
            newPaper.StudentName = customer.FullName;
            newPaper.Institution = customer.Institution;

            // Folder is the customer's DefaultFilePath; the file name is built by PaperEngine from
            // the default title, so both are set before the document layer is asked to create the
            // file.
            newPaper.FilePath = GetDefaultFilePath();
            newPaper.FileName = paperEngine.GetDefaultFileName(newPaper.Title);
            // Empty CustomFileName marks the file name as following the title: UpdateTitlePage
            // renames the file on a title change only while this stays empty, and RenamePaper
            // fills it in.
            newPaper.CustomFileName = "";
            newPaper.IsComplete = false;
            newPaper.Teacher = "";
            newPaper.CourseName = "";
            newPaper.CourseNumber = "";
            newPaper.TitlePageDate = "";

            newPaper.DisplayName = paperEngine.GetPaperDisplayName(newPaper);

            IPaperRepository paperRepo = _context.RepositoryFactory.NewPaperRepository(_context);
            // Insert returns the stored paper, and its LocalPaperID decides below whether a
            // document is created.
            newPaper = paperRepo.Insert(newPaper);

            _context.DebugLog.LogObject("CreatePaper", newPaper);

            // Document creation is skipped when the insert returned ID 0 or less, so a paper that
            // was not stored gets no file.
            if (newPaper.LocalPaperID > 0)
            {
                IPaperOperations paperOperations = _context.PaperOperations;
                paperOperations.CreatePaper(newPaper);
            }

            return newPaper;
        }

        /// <summary>
        /// Returns the license customer's papers after filtering, searching, sorting and limiting,
        /// in that order. It then loads references, citations, template, display name and type
        /// string for the papers that remain. A null filter, search or limit skips that step.
        /// Because the limit comes after sorting, a limit of 5 with TitleASC gives the first five
        /// titles in alphabetical order.
        /// </summary>
        public List<Paper> GetPapers(Enums.PaperSortOrder sort, PaperFilter filter = null, string search = null, int? limit = null )
        {
            ClearErrors();
            _context.DebugLog.LogObject("GetPapers-Sort", sort);
            if (filter != null)
            {
                _context.DebugLog.LogObject("GetPapers-Filter", filter);
            }
            else
            {
                _context.DebugLog.LogMessage("GetPapers-Filter: None");
            }
            if (search != null)
            {
                _context.DebugLog.LogMessage("GetPapers-Search: " + search);
            }
            else
            {
                _context.DebugLog.LogMessage("GetPapers-Search: None");
            }
            if (limit != null)
            {
                _context.DebugLog.LogMessage("GetPapers-Limit: " + limit.ToString());
            }
            else
            {
                _context.DebugLog.LogMessage("GetPapers-Limit: None");
            }

            IPaperRepository paperRepo = _context.RepositoryFactory.NewPaperRepository(_context);
            // Starts from every paper of the license customer; each later step narrows or reorders
            // this list in memory.
            List<Paper> papers = paperRepo.All(_context.License.CustomerID);
            // Open-document list is fetched at most once per call: by the IsOpen filter when one
            // is given, otherwise lazily by the status sorts.
            List<string> openWords = null;

            if (filter != null)
            {
                // Filter By Format Type
                if (filter.ShowAPA == false || filter.ShowMLA == false)
                {
                    // Both format flags off leaves nothing to show, so an empty list is returned
                    // at once, skipping search, sorting and detail loading.
                    if( filter.ShowAPA == false && filter.ShowMLA == false )
                    {
                        //Nothing To Show!
                        return new List<Paper>();
                    }

                    // Exactly one format flag is off here, so one of these two branches runs: APA
                    // off keeps only MLA papers, MLA off keeps only APA papers, compared through
                    // PaperFormatID.
                    if( filter.ShowAPA == false )
                    {
                        papers = papers.Where(x => x.PaperFormatID == (int)Enums.PaperFormatType.MLA).ToList();
                    }

                    if( filter.ShowMLA == false )
                    {
                        papers = papers.Where(x => x.PaperFormatID == (int)Enums.PaperFormatType.APA).ToList();
                    }
                }

                // Filter By Paper Type
                if (filter.ShowDiscussionPosts == false || filter.ShowResearchPapers == false)
                {
                    if (filter.ShowDiscussionPosts == false && filter.ShowResearchPapers == false)
                    {
                        //Nothing To Show!
                        return new List<Paper>();
                    }

                    // Same pattern as the format flags: with only discussion posts off, the APA
                    // and MLA research paper types are kept; with only research papers off, the
                    // two discussion post types are kept.
                    if (filter.ShowDiscussionPosts == false)
                    {
                        papers = papers.Where(x => x.PaperType == Enums.PaperType.APAResearchPaper || x.PaperType == Enums.PaperType.MLAResearchPaper ).ToList();
                    }

                    if (filter.ShowResearchPapers == false)
                    {
                        papers = papers.Where(x => x.PaperType == Enums.PaperType.APADiscussionPost || x.PaperType == Enums.PaperType.MLADiscussionPost).ToList();
                    }
                }

                //Filter by Is Open
                if (filter.IsOpen != null )
                {
                    //List of file names open in Word Documents
                    openWords = _context.PaperOperations.GetOpenWordDocuments();
                    // IsOpen true keeps papers whose FullFilePath is in the open list and false
                    // keeps the rest; List.Contains compares paths as exact, case-sensitive
                    // strings.
                    List<Paper> filteredPapers = new List<Paper>();

                    if (filter.IsOpen == true)
                    {
                        foreach (Paper paper in papers)
                        {
                            if (openWords.Contains(paper.FullFilePath))
                            {
                                filteredPapers.Add(paper);
                            }
                        }
                    }
                    else
                    {
                        foreach (Paper paper in papers)
                        {
                            if (!openWords.Contains(paper.FullFilePath))
                            {
                                filteredPapers.Add(paper);
                            }
                        }
                    }

                    papers = filteredPapers;
                }
            }

            if (search != null)
            {
                // Case-insensitive substring match on Title alone, done by lowering both sides; an
                // empty search string matches every title.
                papers = papers.Where(x => x.Title.ToLower().Contains(search.ToLower())).ToList();
            }

            // File state is refreshed for the remaining papers before sorting, because the
            // LastModified sorts and the status rank read LastModifiedDate and FileExists.
            foreach (Paper paper in papers)
            {
                paper.LastModifiedDate = GetLastModifiedDate(paper.FullFilePath);
                paper.FileExists = DoesPaperFileExist(paper.FullFilePath);
            }

            // A sort value not handled by any branch leaves the papers in the repository's order.
            if (sort == Enums.PaperSortOrder.LastModifiedASC)
            {
                // Null modified dates compare lower than any date, so papers without one come
                // first in ascending order and last in descending.
                papers = papers.OrderBy( x => x.LastModifiedDate ).ToList();
            }
            else if( sort == Enums.PaperSortOrder.LastModifiedDESC )
            {
                papers = papers.OrderByDescending(x => x.LastModifiedDate).ToList();
            }
            else if (sort == Enums.PaperSortOrder.TitleASC)
            {
                // Title sorts use the default string comparer, which is culture-aware rather than
                // ordinal.
                papers = papers.OrderBy( x => x.Title ).ToList();
            }
            else if (sort == Enums.PaperSortOrder.TitleDESC)
            {
                papers = papers.OrderByDescending(x => x.Title).ToList();
            }
            else if (sort == Enums.PaperSortOrder.DateOpenedDescending)
            {
                // LastOpenDate is the stored value that CreatePaper and OpenPaper set, not a
                // file-system date.
                papers = papers.OrderByDescending(x => x.LastOpenDate).ToList();
            }
            else if (sort == Enums.PaperSortOrder.Status_Title || sort == Enums.PaperSortOrder.APA_MLA_Title_Status)
            {
                //Status: open in Word, then closed, then missing
                openWords = openWords ?? _context.PaperOperations.GetOpenWordDocuments();
                // Status rank is 0 when the path is in the open list, 1 when the file exists, and
                // 2 otherwise; an open, a closed and a missing paper sort as 0, 1, 2.
                Func<Paper, int> status = x => openWords.Contains(x.FullFilePath) ? 0 : (x.FileExists ? 1 : 2);
                // Status_Title orders by rank, then title; APA_MLA_Title_Status orders by
                // PaperFormatID, then title, then rank, so rank only separates papers with the
                // same format and title.
                papers = (sort == Enums.PaperSortOrder.Status_Title)
                    ? papers.OrderBy(status).ThenBy(x => x.Title).ToList()
                    : papers.OrderBy(x => x.PaperFormatID).ThenBy(x => x.Title).ThenBy(status).ToList();
            }

            if (limit != null)
            {
                // Take returns every paper when the limit exceeds the count, and none when the
                // limit is 0 or negative.
                papers = papers.Take(limit.Value).ToList();
            }

            PaperTemplateEngine paperTemplateEngine = new PaperTemplateEngine();
            IPaperReferenceRepository paperRefRepo = _context.RepositoryFactory.NewPaperReferenceRepository(_context);
            IPaperCitationRepository paperCitationRepo = _context.RepositoryFactory.NewPaperCitationRepository(_context);
            // Details are loaded per remaining paper, one reference and one citation query each,
            // so their cost grows with the filtered and limited list rather than the whole
            // library.
            foreach (Paper paper in papers)
            {
                // Unlike GetPaper, citations are not attached to each reference here and no table
                // of contents is loaded.
                paper.References = paperRefRepo.GetReferencesForPaper(paper.LocalPaperID);
                paper.Citations = paperCitationRepo.GetCitationsForPaper(paper.LocalPaperID);
                PaperEngine paperEngine = new PaperEngine();

				paper.PaperTemplate = paperTemplateEngine.GetPaperTemplate(paper.PaperType);
                paper.DisplayName = paperEngine.GetPaperDisplayName(paper);
                paper.PaperTypeString = paperEngine.GetPaperTypeString(paper.PaperType);
            }

            string output = "";
            foreach (Paper p in papers)
            {
                if (output.Length > 0) { output += Environment.NewLine; }
                output += p.LocalPaperID.ToString() + " - " + p.Title;
            }

            if (papers.Count == 0)
            {
                _context.DebugLog.LogMessage("GetPapers : None");
            }
            else
            {
                _context.DebugLog.LogMessage("GetPapers : " + papers.Count.ToString() + Environment.NewLine + output );
            }

            return papers;
        }

        /// <summary>
        /// Stores the open time in the repository before asking the document layer to open the
        /// file, so the DateOpenedDescending sort in GetPapers sees the new time on its next call.
        /// </summary>
        public void OpenPaper(Paper paper)
        {
            ClearErrors();
            _context.DebugLog.LogMessage("OpenPaper : " + paper.LocalPaperID.ToString() + " - " + paper.Title );

            IPaperRepository paperRepo = _context.RepositoryFactory.NewPaperRepository(_context);
            paperRepo.MarkPaperOpened(paper.LocalPaperID, DateTime.Now);

            IPaperOperations paperOperations = _context.PaperOperations;
            paperOperations.OpenPaper(paper);
        }  

        /// <summary>
        /// Links one library reference to a paper, rewrites the document's reference page only when
        /// its set of references changes, and then refreshes multi-work bookmarks. Asking to add a
        /// reference that is already linked returns early without an error.
        /// </summary>
        public void AddReferenceToPaper(int localPaperId, int localReferenceId )
        {
            ClearErrors();
            _context.DebugLog.LogMessage("AddReferenceToPaper : " + localPaperId.ToString() + " - " + localReferenceId.ToString() );

            IPaperRepository paperRepo = _context.RepositoryFactory.NewPaperRepository(_context);
            IReferenceRepository refRepo = _context.RepositoryFactory.NewReferenceRepository(_context);
            IPaperReferenceRepository paperRefRepo = _context.RepositoryFactory.NewPaperReferenceRepository(_context);

            Reference alreadyInPaper = paperRefRepo.GetByPaperAndReference( localPaperId, localReferenceId );
            // The lookup result is read directly, and a positive LocalPaperReferenceID is taken to
            // mean the link already exists.
            if( alreadyInPaper.LocalPaperReferenceID > 0 )
            {
                _context.DebugLog.LogMessage("AddReferenceToPaper : Reference Already In Paper");
                // Already In Paper!
                return;
            }

            Paper paper = paperRepo.Get(localPaperId);
            Reference reference = refRepo.Get( localReferenceId );

            // Manually entered references do not block the add: the file and database are backed
            // up, a ManuallyEnteredReferenceFound error is recorded, and the method carries on.
            if ( _context.PaperOperations.HasManuallyEnteredReferences(paper))
            {
                _context.DebugLog.LogMessage("AddReferenceToPaper : Has Manually Entered References" );
                MakeBackupCopyOfPaper(paper.FilePath, paper.FileName, "" );
                AddError("Manual Reference Data Found", ErrorMessageType.ManuallyEnteredReferenceFound);
            }

            //Before we make any changes, get the reference list.
            List<string> existingReferences = _context.PaperOperations.GetReferencesInPaper(paper);


            //Add Reference To Paper
            reference.PaperID = paper.PaperID;
            // The reference object itself becomes the new link row: it gets the paper's IDs, the
            // time it was added, an empty EncryptedID and a fresh PaperReferenceUniqueID before
            // insertion.
            reference.LocalPaperID = localPaperId;
            reference.AddedToPaperDate = DateTime.Now;
            reference.EncryptedID = "";
            reference.PaperReferenceUniqueID = Guid.NewGuid().ToString();
            paperRefRepo.Insert( reference );
            // References are reloaded after the insert so VisibleReferences includes the new link
            // when it is compared with the list the document held before.
            paper.References = paperRefRepo.GetReferencesForPaper(localPaperId);

            PaperTemplateEngine paperTemplateEngine = new PaperTemplateEngine();
            paper.PaperTemplate = paperTemplateEngine.GetPaperTemplate(paper.PaperType);

            // Only the new reference is passed to AddReferences; when the document already held
            // the same unique IDs, nothing is inserted into it.
            if ( HasReferencePageChanges(existingReferences, paper.VisibleReferences) )
            {
                List<Reference> references = new List<Reference>();
                references.Add(reference);
                _context.PaperOperations.AddReferences( paper, references );
            }

            // Runs after every add that got past the duplicate check, whether or not the reference
            // page was rewritten.
            UpdateMultiWorkReferences(paper);
        }

        /// <summary>
        /// Unlinks a reference from a paper and deletes its citations from the document and the
        /// repository. It takes the reference out of the document only if the visible references
        /// then differ from what the document held before. Unlike the add path, there is no early
        /// return when the reference was not linked.
        /// </summary>
        public void RemoveReferenceFromPaper(int localPaperId, int localReferenceId )
        {
            ClearErrors();
            _context.DebugLog.LogMessage("RemoveReferenceFromPaper : " + localPaperId.ToString() + " - " + localReferenceId.ToString());

            IPaperRepository paperRepo = _context.RepositoryFactory.NewPaperRepository(_context);
            Paper paper = paperRepo.Get(localPaperId);

            if ( _context.PaperOperations.HasManuallyEnteredReferences(paper) )
            {
                _context.DebugLog.LogMessage("RemoveReferenceFromPaper : Has Manually Entered References" );
                MakeBackupCopyOfPaper(paper.FilePath, paper.FileName, "");
                AddError("Manual Reference Data Found", ErrorMessageType.ManuallyEnteredReferenceFound);
            }

            //Before we make any changes, get the reference list.
            List<string> existingReferences = _context.PaperOperations.GetReferencesInPaper(paper);

            //Remove Reference
            IPaperReferenceRepository paperRefRepo = _context.RepositoryFactory.NewPaperReferenceRepository(_context);
            // Link is deleted and references reloaded before the citation cleanup, so
            // paper.References already lacks the removed reference when the comparison runs.
            paperRefRepo.Delete(localPaperId, localReferenceId );
            paper.References = paperRefRepo.GetReferencesForPaper(localPaperId);

            //Remove Any Citations Associated With The Reference
            IPaperCitationRepository paperCitationRepo = _context.RepositoryFactory.NewPaperCitationRepository(_context);
            List<Citation> allCitations = paperCitationRepo.GetCitationsForPaper(localPaperId);
            // Citations of the removed reference are picked from the paper's full citation list by
            // LocalReferenceID; when there is none, neither the document nor the citation rows are
            // touched.
            List<Citation> citationsToRemove = allCitations.Where(x => x.LocalReferenceID == localReferenceId).ToList();

            // Citations leave the document first, and then their rows are deleted by paper and
            // reference, which covers the same set just selected.
            if ( citationsToRemove.Count > 0 )
            {
                _context.PaperOperations.RemoveCitationsForReference( paper, citationsToRemove );
                paperCitationRepo.DeleteByPaperAndReference(localPaperId, localReferenceId);
            }

            //Sync Paper Up To Preview
            if( HasReferencePageChanges(existingReferences, paper.VisibleReferences) )
            {
                // Reference is read from the library repository because its link row is already
                // gone; its annotations are deleted before DeleteReference takes it out of the
                // document.
                PaperTemplateEngine paperTemplateEngine = new PaperTemplateEngine();
                paper.PaperTemplate = paperTemplateEngine.GetPaperTemplate(paper.PaperType);

                IReferenceRepository refRepo = _context.RepositoryFactory.NewReferenceRepository(_context);
                Reference refToRemove = refRepo.Get(localReferenceId);
                _context.PaperOperations.AnnotationDelete(refToRemove);

                //Make Sure The Reference Is Deleted
                _context.PaperOperations.DeleteReference(refToRemove);
            }

        }

        /// <summary>
        /// Formats the citation from its reference, stores it, and inserts its text at a new
        /// bookmark. When the style has a subsequent form, it rewrites every bookmark of that
        /// reference so the earliest in the document shows the full value and later ones the
        /// subsequent value. An empty formatted value returns the citation unsaved with a Warning.
        /// </summary>
        public Citation AddCitationToPaper( Citation citation )
        {
            ClearErrors();
            _context.DebugLog.LogMessage("AddCitationToPaper: [" + citation.LocalPaperID.ToString() + "][" + citation.LocalReferenceID.ToString() + "]");

            FormatCitation(citation);

            _context.DebugLog.LogMessage("AddCitationToPaper-Value: [" + citation.Value + "]");
            _context.DebugLog.LogMessage("AddCitationToPaper-SubsequentValue: [" + citation.SubsequentValue + "]");
            _context.DebugLog.LogMessage("AddCitationToPaper-MultiWorkValue: [" + citation.MultiWorkValue + "]");
            _context.DebugLog.LogMessage("AddCitationToPaper-MultiAuthorValue: [" + citation.MultiAuthorValue + "]");

            // Empty Value after FormatCitation means the engine produced no citation text; nothing
            // is stored and no bookmark is made.
            if (citation.Value.Length == 0)
            {
                _context.DebugLog.LogMessage("AddCitationToPaper : Empty Citation");
                AddError("The citation you entered is empty.", ErrorMessageType.Warning );
                return citation;
            }
            
            IPaperCitationRepository paperCitationRepository = _context.RepositoryFactory.NewPaperCitationRepository(_context);
            List<Citation> existingCitations = paperCitationRepository.GetCitationsForPaper(citation.LocalPaperID).Where(x => x.LocalReferenceID == citation.LocalReferenceID).ToList();

            //Insert Into Database
            citation.CreatedDate = DateTime.Now;
            citation.CitationUniqueID = Guid.NewGuid().ToString();
            // Insert comes before the reload and the later citation query, so both include this
            // new citation.
            paperCitationRepository.Insert(citation);

            // Paper is reloaded through GetPaper so UseMultiWorkCitation and
            // UseMultiAuthorCitation see it with references, citations and file state filled in.
            Paper paper = GetPaper(citation.LocalPaperID);
            PaperTemplateEngine ptEngine = new PaperTemplateEngine();
            PaperTemplate paperTemplate = ptEngine.GetPaperTemplate(paper.PaperType);
            //Insert Into Paper
            
            PaperEngine paperEngine = new PaperEngine();
            bool useMultiWork = paperEngine.UseMultiWorkCitation(paper, citation);
            bool useMultiAuthor = paperEngine.UseMultiAuthorCitation(paper, citation);

            // Multi-work and multi-author text take precedence over the plain Value; only when
            // neither applies is Value inserted. Each call passes the length of the unformatted
            // text and the template's default style.
            if (useMultiWork | useMultiAuthor )
            {
                if (useMultiWork)
                {
                    _context.PaperOperations.CreateNewBookmark(paper, citation.BookmarkName, citation.MultiWorkValue, citation.MultiWorkValueWithoutFormatting.Length, paperTemplate.DefaultStyleName, true);
                }
                if (useMultiAuthor)
                {
                    _context.PaperOperations.CreateNewBookmark(paper, citation.BookmarkName, citation.MultiAuthorValue, citation.MultiAuthorValueWithoutFormatting.Length, paperTemplate.DefaultStyleName, true);
                }
            }
            else
            {
                _context.PaperOperations.CreateNewBookmark(paper, citation.BookmarkName, citation.Value, citation.ValueWithoutFormatting.Length, paperTemplate.DefaultStyleName, true);
            }

            //Subsequent Citation Handling
            if (citation.SubsequentValue.Length > 0)
            {
                // Citations for this reference are queried again, now including the new one; with
                // a single citation there is nothing to reorder.
                List<Citation> citations = paperCitationRepository.GetCitationsForPaper(citation.LocalPaperID).Where(x => x.LocalReferenceID == citation.LocalReferenceID).ToList();
                if (citations.Count > 1)
                {
                    //Multiple Bookmarks For This Reference, we want to base off the lowest location
                    foreach (Citation c in citations)
                    {
                        // Each citation's position is read from its bookmark in the document and
                        // kept on the object for the sort below; position 0 is handled as a
                        // bookmark that is not found.
                        int location = _context.PaperOperations.GetBookmarkPosition(paper, c.BookmarkName);
                        c.Location = location;
                    }
                    // Ascending sort by position: positions 0, 120 and 45 become 0, 45, 120, and
                    // the citation at 45 then becomes the base.
                    citations = citations.OrderBy(x => x.Location).ToList();

                    Citation baseCitation = null;
                    foreach (Citation c in citations)
                    {
                        if (baseCitation == null && c.Location > 0)
                        {
                            baseCitation = c;
                        }
                        if (c.Location == 0)
                        {
                            // A citation whose bookmark reports position 0 has its row deleted but
                            // stays in the in-memory list; the rewrite loop below skips it because
                            // it requires Location > 0.
                            paperCitationRepository.Delete(c.LocalPaperCitationID);
                        }
                    }

                    if (baseCitation != null)
                    {
                        // The earliest placed citation gets its full Value; when every bookmark
                        // reports 0 there is no base and no bookmark is rewritten.
                        _context.PaperOperations.UpdateCitationBookmark(paper, baseCitation.BookmarkName, baseCitation.Value, baseCitation.ValueWithoutFormatting.Length);
                    }

                    foreach (Citation c in citations)
                    {
                        // Every other placed citation, told apart from the base by
                        // CitationUniqueID, is rewritten with its SubsequentValue.
                        if (baseCitation != null && c.CitationUniqueID != baseCitation.CitationUniqueID)
                        {
                            if (c.Location > 0)
                            {
                                _context.PaperOperations.UpdateCitationBookmark(paper, c.BookmarkName, c.SubsequentValue, c.SubsequentValueWithoutFormatting.Length);
                            }
                        }
                    }
                }
            }
            
            return citation;
        }

        /// <summary>
        /// Deletes the citation row first and then gives the document layer the paper, the
        /// citations still left for the same reference, and the removed citation. The row is read
        /// before deletion because its paper and reference IDs are needed afterwards. Unlike the
        /// other public methods, this does not call ClearErrors.
        /// </summary>
        public void RemoveCitationFromPaper(int localCitationId )
        {
            _context.DebugLog.LogMessage("RemoveCitationFromPaper : " + localCitationId.ToString() );
            IPaperCitationRepository paperCitationRepo = _context.RepositoryFactory.NewPaperCitationRepository(_context);
            Citation citation = paperCitationRepo.Get(localCitationId);
            paperCitationRepo.Delete(localCitationId);

            // Remaining citations are read after the delete, so the removed one is not among them.
            List<Citation> existingCitations = paperCitationRepo.GetCitationsForPaper(citation.LocalPaperID);
            existingCitations = existingCitations.Where(x => x.LocalReferenceID == citation.LocalReferenceID).ToList();

            IPaperRepository paperRepo = _context.RepositoryFactory.NewPaperRepository(_context);
            Paper paper = paperRepo.Get(citation.LocalPaperID);
            _context.PaperOperations.RemoveCitation(paper, existingCitations, citation);
        }

        /// <summary>
        /// Reformats and saves the edited citation, then gives all of that reference's citations in
        /// the paper, edited one included, to UpdateCitationsForReference to rewrite their
        /// bookmarks.
        /// </summary>
        public void EditCitation(Citation citation)
        {
            ClearErrors();
            _context.DebugLog.LogMessage("EditCitation: [" + citation.LocalPaperCitationID.ToString() + "]");
            FormatCitation(citation);

            _context.DebugLog.LogMessage("EditCitation-Value: [" + citation.Value + "]");
            _context.DebugLog.LogMessage("EditCitation-SubsequentValue: [" + citation.SubsequentValue + "]");
            _context.DebugLog.LogMessage("EditCitation-MultiWorkValue: [" + citation.MultiWorkValue + "]");

            IPaperCitationRepository paperCitationRepository = _context.RepositoryFactory.NewPaperCitationRepository(_context);

            //Updata Database
            paperCitationRepository.Update(citation);

            // Citations are read after Update, so the list carries the edited values.
            List<Citation> existingCitations = paperCitationRepository.GetCitationsForPaper(citation.LocalPaperID);
            existingCitations = existingCitations.Where(x => x.LocalReferenceID == citation.LocalReferenceID).ToList();

            IPaperRepository paperRepo = _context.RepositoryFactory.NewPaperRepository(_context);
            Paper paper = paperRepo.Get(citation.LocalPaperID);

            //Update Paper
            _context.PaperOperations.UpdateCitationsForReference(paper, existingCitations);
        }

        /// <summary>
        /// The citation's values, formatted by the citation engine from its reference
        /// </summary>
        private void FormatCitation(Citation citation)
        {
            // Reference is loaded through ReferenceService and attached to the citation, which is
            // the object CitationEngine formats from.
            ReferenceService service = new ReferenceService(_context);
            citation.Reference = service.GetReference(citation.LocalReferenceID);

            CitationEngine citationEngine = new CitationEngine("");
            // Only these four values are written back, onto the caller's citation, which is
            // changed in place and used by the caller afterwards.
            Citation newCitation = citationEngine.GetCitation(citation);
            citation.Value = newCitation.Value;
            citation.SubsequentValue = newCitation.SubsequentValue;
            citation.MultiWorkValue = newCitation.MultiWorkValue;
            citation.MultiAuthorValue = newCitation.MultiAuthorValue;
        }
    }

    public partial class PaperService : BaseService
    {
        /// <summary>
        /// Delegates fully to the document layer; only the error reset and logging happen here.
        /// </summary>
        public void CopyPaperForWeb(Paper paper)
        {
            ClearErrors();
            _context.DebugLog.LogMessage("CopyPaperForWeb: [" + paper.LocalPaperID + "]");
            _context.PaperOperations.CopyPaperForWeb(paper);
        }

        /// <summary>
        /// Compares each title-page field of the edited paper with the stored row. For each change
        /// it updates the stored value and, when the template has a title page, the matching
        /// document bookmark. Title and student name also set the document's Title and Author
        /// properties. A title change renames the file while CustomFileName is empty. Missing
        /// bookmarks add MissingBookmark errors but do not stop the update; the stored row is saved
        /// as unsynced and returned.
        /// </summary>
        public Paper UpdateTitlePage(Paper paper)
        {
            ClearErrors();
            _context.DebugLog.LogMessage("UpdateTitlePage: [" + paper.LocalPaperID + "]");

            // A blank or all-space title is rejected before anything is read or written, and the
            // caller's paper comes back unchanged.
            if (paper.Title.Trim().Length == 0)
            {
                AddError("Title is required.", ErrorMessageType.General);
                return paper;
            }

            IPaperRepository paperRepo = _context.RepositoryFactory.NewPaperRepository(_context);
            Paper originalPaper = paperRepo.Get(paper.LocalPaperID);
            PaperEngine paperEngine = new PaperEngine();

            PaperTemplateEngine paperTemplateEngine = new PaperTemplateEngine();
            // Template comes from the stored paper's type, not from the edited object.
            PaperTemplate paperTemplate = paperTemplateEngine.GetPaperTemplate(originalPaper.PaperType);

            // Trimmed new title is compared with the stored title, so adding only leading or
            // trailing spaces does not count as a change.
            if (originalPaper.Title != paper.Title.Trim())
            {
                _context.DebugLog.LogMessage("UpdateTitlePage-TitleChange: [" + originalPaper.Title + "][" + paper.Title.Trim() + "]");
                originalPaper.Title = paper.Title.Trim();

                // File renaming follows the title only while CustomFileName is empty; after
                // RenamePaper has set a name, the file keeps it.
                if (originalPaper.CustomFileName.Length == 0)
                {
                    string filepath = paper.FilePath;
                    string filename = paperEngine.GetDefaultFileName( paper.Title.Trim() );

                    // Folder and name are joined with '/', added only when missing: folder "Docs"
                    // and file name "N" give "Docs/N".
                    if (!filepath.EndsWith("/"))
                    {
                        filepath += "/";
                    }

                    // Existing file at the target stops the whole update with
                    // FileNameAlreadyExists and an empty Paper; nothing is saved, and no bookmark
                    // or other field is changed.
                    if (_context.FileOperations.DoesFileExist(filepath + filename))
                    {
                        _context.DebugLog.LogMessage("UpdateTitlePage-TitleChange: File Exists: " + filepath + filename);
                        AddError("File With That Name Already Exists", ErrorMessageType.FileNameAlreadyExists );
                        return new Paper();
                    }

                    // Document layer writes the paper to the new path; the old file is then
                    // deleted through FullFilePath, which still uses the old FileName because
                    // FileName is assigned only afterwards.
                    _context.PaperOperations.RenamePaper(paper, filepath + filename);
                    _context.FileOperations.DeleteFile(paper.FullFilePath);

                    paper.FileName = filename;
                    originalPaper.FileName = filename;
                }

                // APA templates also hold a title bookmark on the title page; every template with
                // a title page updates the first-page title bookmark.
                if (paperTemplate.IncludeTitlePage)
                {
                    if (paperTemplate.FormatType == Enums.PaperFormatType.APA)
                    {
                        if (_context.PaperOperations.BookmarkExists(paper, "bmTitlePageTitle"))
                        {
                            _context.PaperOperations.SetBookmark(paper, "bmTitlePageTitle", paper.Title.Trim());
                        }
                        else
                        {
                            _context.DebugLog.LogMessage("UpdateTitlePage-Missing Title Page Title Bookmark");
                            AddError("Missing Title Bookmark", ErrorMessageType.MissingBookmark);
                        }
                    }

                    if (_context.PaperOperations.BookmarkExists(paper, "bmFirstPageTitle"))
                    {
                        _context.PaperOperations.SetBookmark(paper, "bmFirstPageTitle", paper.Title.Trim());
                    }
                    else
                    {
                        _context.DebugLog.LogMessage("UpdateTitlePage-Missing First Page Title Bookmark");
                        AddError("Missing First Page Title Bookmark", ErrorMessageType.MissingBookmark);
                    }
                }

                // Document Title property is updated on any title change, even for templates
                // without a title page.
                _context.PaperOperations.UpdateDocumentProperty(paper, "Title", paper.Title.Trim());
            }

            // Change is detected on the trimmed input; the document header is updated only when
            // the template has IncludeRunningHead.
            if (originalPaper.RunningHead != paper.RunningHead.Trim())
            {
                _context.DebugLog.LogMessage("UpdateTitlePage-RunningHead: [" + originalPaper.RunningHead + "][" + paper.RunningHead.Trim() + "]");
                originalPaper.RunningHead = paper.RunningHead;

                if (paperTemplate.IncludeRunningHead)
                {
                    _context.PaperOperations.UpdateRunningHead(paper, paper.RunningHead.Trim());
                }
            }

            // Student name also sets the document's Author property, whatever the template.
            if (originalPaper.StudentName != paper.StudentName.Trim())
            {
                _context.DebugLog.LogMessage("UpdateTitlePage-Student: [" + originalPaper.StudentName + "][" + paper.StudentName.Trim() + "]");
                originalPaper.StudentName = paper.StudentName.Trim();

                if (paperTemplate.IncludeTitlePage)
                {
                    if (_context.PaperOperations.BookmarkExists(paper, "bmTitlePageName"))
                    {
                        _context.PaperOperations.SetBookmark(paper, "bmTitlePageName", paper.StudentName.Trim());
                    }
                    else
                    {
                        _context.DebugLog.LogMessage("UpdateTitlePage-Missing Student Name Bookmark");
                        AddError("Missing Student Name Bookmark", ErrorMessageType.MissingBookmark);
                    }
                }

                _context.PaperOperations.UpdateDocumentProperty(paper, "Author", paper.StudentName.Trim());
            }

            // Institution, teacher, course and date compare the untrimmed input with the stored
            // value, so a difference only in spaces counts as a change; the bookmark receives the
            // trimmed text.
            if (originalPaper.Institution != paper.Institution)
            {
                _context.DebugLog.LogMessage("UpdateTitlePage-Institution: [" + originalPaper.Institution + "][" + paper.Institution.Trim() + "]");
                originalPaper.Institution = paper.Institution.Trim();

                if (paperTemplate.IncludeTitlePage)
                {
                    if (_context.PaperOperations.BookmarkExists(paper, "bmTitlePageInstitution"))
                    {
                        _context.PaperOperations.SetBookmark(paper, "bmTitlePageInstitution", paper.Institution.Trim());
                    }
                    else
                    {
                        _context.DebugLog.LogMessage("UpdateTitlePage - Missing Institution Bookmark");
                        AddError("Missing Institution Bookmark", ErrorMessageType.MissingBookmark);
                    }
                }
            }

            if (originalPaper.Teacher != paper.Teacher)
            {
                _context.DebugLog.LogMessage("UpdateTitlePage-Teacher: [" + originalPaper.Teacher + "][" + paper.Teacher.Trim() + "]");
                originalPaper.Teacher = paper.Teacher.Trim();

                if (paperTemplate.IncludeTitlePage)
                {
                    if (_context.PaperOperations.BookmarkExists(paper, "bmTitlePageTeacher"))
                    {
                        _context.PaperOperations.SetBookmark(paper, "bmTitlePageTeacher", paper.Teacher.Trim());
                    }
                    else
                    {
                        _context.DebugLog.LogMessage("UpdateTitlePage - Missing Teacher Bookmark");
                        AddError("Missing Teacher Bookmark", ErrorMessageType.MissingBookmark);
                    }
                }
            }

            if (originalPaper.CourseName != paper.CourseName)
            {
                _context.DebugLog.LogMessage("UpdateTitlePage-Course: [" + originalPaper.CourseName + "][" + paper.CourseName.Trim() + "]");
                originalPaper.CourseName = paper.CourseName.Trim();

                if (paperTemplate.IncludeTitlePage)
                {
                    if (_context.PaperOperations.BookmarkExists(paper, "bmTitlePageCourseName"))
                    {
                        _context.PaperOperations.SetBookmark(paper, "bmTitlePageCourseName", paper.CourseName.Trim());
                    }
                    else
                    {
                        _context.DebugLog.LogMessage("UpdateTitlePage - Missing Course Name Bookmark");
                        AddError("Missing Course Name Bookmark", ErrorMessageType.MissingBookmark);
                    }
                }
            }

            if (originalPaper.TitlePageDate != paper.TitlePageDate)
            {
                _context.DebugLog.LogMessage("UpdateTitlePage-Date: [" + originalPaper.TitlePageDate + "][" + paper.TitlePageDate.Trim() + "]");
                originalPaper.TitlePageDate = paper.TitlePageDate;

                if (paperTemplate.IncludeTitlePage)
                {
                    if (_context.PaperOperations.BookmarkExists(paper, "bmTitlePageDate"))
                    {
                        _context.PaperOperations.SetBookmark(paper, "bmTitlePageDate", paper.TitlePageDate.Trim());
                    }
                    else
                    {
                        _context.DebugLog.LogMessage("UpdateTitlePage - Missing Date Bookmark");
                        AddError("Missing Date Bookmark", ErrorMessageType.MissingBookmark);
                    }
                }
            }

            // IncludeAbstract is copied over with no comparison and no document change.
            originalPaper.IncludeAbstract = paper.IncludeAbstract;

            // IsSynced false flags the saved row for the next export of unsynced papers.
            originalPaper.IsSynced = false;
            paperRepo.Update(originalPaper);

            // Returned object is the stored paper with the edits applied, not the caller's object,
            // with display name and template filled in.
            originalPaper.DisplayName = paperEngine.GetPaperDisplayName(originalPaper);
            originalPaper.PaperTemplate = paperTemplate;

            return originalPaper;
        }

        /// <summary>
        /// Rebuilds the document's reference section from the paper's current links. Manual
        /// reference data triggers the same backup and error as the other edit paths. Multi-work
        /// bookmarks are refreshed afterwards.
        /// </summary>
        public void RefreshReferencePage(int localPaperId)
        {
            ClearErrors();
            _context.DebugLog.LogMessage("RefreshReferencePage: " + localPaperId.ToString());

            IPaperRepository paperRepo = _context.RepositoryFactory.NewPaperRepository(_context);
            IPaperReferenceRepository paperRefRepo = _context.RepositoryFactory.NewPaperReferenceRepository(_context);

            Paper paper = paperRepo.Get(localPaperId);

            if (_context.PaperOperations.HasManuallyEnteredReferences(paper) )
            {
                MakeBackupCopyOfPaper(paper.FilePath, paper.FileName, "" );
                AddError("Manual Reference Data Found", ErrorMessageType.ManuallyEnteredReferenceFound);
            }

            paper.References = paperRefRepo.GetReferencesForPaper(localPaperId);

            PaperTemplateEngine paperTemplateEngine = new PaperTemplateEngine();
            paper.PaperTemplate = paperTemplateEngine.GetPaperTemplate( paper.PaperType);

            _context.PaperOperations.RefreshReferences(paper);

            UpdateMultiWorkReferences(paper);
        }

        /// <summary>
        /// Regenerates every citation of one reference in one paper from the reference's current
        /// data and saves only those whose Value, SubsequentValue or MultiWorkValue changed. The
        /// document's bookmarks are rewritten once, at the end, only if at least one citation
        /// changed. MultiAuthorValue is not compared or saved here.
        /// </summary>
        public void RefreshCitationsForReferenceInPaper(int localPaperId, int localReferenceId )
        {
            ClearErrors();
            _context.DebugLog.LogMessage("RefreshCitationsForReferenceInPaper: [" + localPaperId.ToString() + "][" + localReferenceId.ToString() + "]");
            ReferenceService rs = new ReferenceService(_context);
            Reference reference = rs.GetReference(localReferenceId);

            IPaperRepository paperRepo = _context.RepositoryFactory.NewPaperRepository(_context);
            Paper paper = paperRepo.Get(localPaperId);

            //Get All Citations For Reference in Paper
            IPaperCitationRepository citationRepo = _context.RepositoryFactory.NewPaperCitationRepository(_context);
            List<Citation> existingCitations = citationRepo.GetCitationsForPaper(localPaperId);
            // Citations are selected for the one reference; with none, the method ends without
            // touching the document.
            existingCitations = existingCitations.Where(x => x.LocalReferenceID == localReferenceId).ToList();

            if (existingCitations.Count > 0)
            {
                bool somethingChanged = false;
                foreach (Citation citation in existingCitations)
                {
                    citation.Reference = reference;
                    string existingGeneratedValue = citation.Value;
                    string existingGeneratedSubsequentValue = citation.SubsequentValue;
                    string existingGeneratedMultiValue = citation.MultiWorkValue;
                    // A new engine runs for each citation, and its output is compared with the
                    // three stored strings captured just before formatting.
                    CitationEngine citationEngine = new CitationEngine("");
                    Citation newCitation = citationEngine.GetCitation(citation);
                    if (existingGeneratedValue != newCitation.Value || existingGeneratedSubsequentValue != newCitation.SubsequentValue || existingGeneratedMultiValue != newCitation.MultiWorkValue)
                    {
                        citation.Value = newCitation.Value;
                        citation.SubsequentValue = newCitation.SubsequentValue;
                        citation.MultiWorkValue = newCitation.MultiWorkValue;
                        citationRepo.Update(citation);
                        somethingChanged = true;
                    }
                }

                if (somethingChanged)
                {
                    _context.DebugLog.LogMessage("RefreshCitationsForReferenceInPaper: Something Changed");
                    // All of the reference's citations are passed, changed or not, so the document
                    // layer gets the full set for that reference.
                    _context.PaperOperations.UpdateCitationsForReference(paper, existingCitations);
                }
            }
        }

        /// <summary>
        /// Applies a batch of adds and removals flagged on the given references, dropping adds that
        /// are already linked and removals that are not. It inserts the new links, deletes the
        /// removed links and their citations, and removes those citations and references from the
        /// document. New references are then added to the document and multi-work bookmarks
        /// refreshed. A reference flagged both ways lands in both lists.
        /// </summary>
        public void UpdateReferencesInPaper(int localPaperId, List<Reference> references)
        {
            ClearErrors();
            _context.DebugLog.LogMessage("UpdateReferencesInPaper: Paper [" + localPaperId.ToString() + "]");

            // Sorting by OrderByValue first makes both lists, and with them the insert order and
            // the order given to AddReferences, follow OrderByValue.
            references = references.OrderBy(x => x.OrderByValue).ToList(); //Order For Consistency

            List<Reference> toAdd = references.Where(x => x.AddToPaper == true).ToList();

            //DEBUG ONLY
            string output = "";
            foreach (Reference r in toAdd) { if (output.Length > 0) { output += Environment.NewLine; } output += "[" + r.LocalReferenceID.ToString() + "][" + r.ValueWithoutFormatting + "]"; }
            _context.DebugLog.LogMessage("UpdateReferencesInPaper-ToAdd" + Environment.NewLine + output);

            List<Reference> toDelete = references.Where(x => x.RemoveFromPaper == true).ToList();
            //DEBUG ONLY
            output = "";
            foreach (Reference r in toDelete) { if (output.Length > 0) { output += Environment.NewLine; } output += "[" + r.LocalReferenceID.ToString() + "][" + r.ValueWithoutFormatting + "]"; }
            _context.DebugLog.LogMessage("UpdateReferencesInPaper-ToDelete" + Environment.NewLine + output);

            // Returns before any repository or document access when no reference is flagged either
            // way.
            if (toAdd.Count == 0 && toDelete.Count == 0)
            {
                //Nothing To Do!
                _context.DebugLog.LogMessage("UpdateReferencesInPaper-NothingToDo");
                return;
            }

            IPaperReferenceRepository paperRefRepo = _context.RepositoryFactory.NewPaperReferenceRepository(_context);
            foreach (Reference reference in references.Where(x => x.AddToPaper == true).ToList())
            {
                // Already-linked adds are dropped; List.Remove finds the same object that filled
                // toAdd, so exactly that entry is removed.
                if (paperRefRepo.GetByPaperAndReference(localPaperId, reference.LocalReferenceID).LocalPaperReferenceID > 0)
                {
                    //Remove from the list - we don't need to readd it!
                    toAdd.Remove(reference);
                }
            }

            foreach (Reference reference in references.Where(x => x.RemoveFromPaper == true).ToList())
            {
                // Removal is dropped when the lookup returns ID 0, so deletion runs only for
                // references that are actually linked.
                if (paperRefRepo.GetByPaperAndReference(localPaperId, reference.LocalReferenceID).LocalPaperReferenceID == 0)
                {
                    //Remove from the list - we don't need to remove it!
                    toDelete.Remove(reference);
                }
            }

            // Second check after pruning: two flagged adds that are both already linked leave
            // nothing to do, and the method returns before loading the paper.
            if (toAdd.Count == 0 && toDelete.Count == 0)
            {
                //Nothing To Do!
                return;
            }

            IPaperRepository paperRepo = _context.RepositoryFactory.NewPaperRepository(_context);
            Paper paper = paperRepo.Get(localPaperId);

            List<string> referencesInPaper = _context.PaperOperations.GetReferencesInPaper(paper);

            // Same manual-reference backup and error as the single add; the batch continues
            // afterwards.
            if (_context.PaperOperations.HasManuallyEnteredReferences(paper) )
            {
                MakeBackupCopyOfPaper(paper.FilePath, paper.FileName, "");
                AddError("Manual Reference Data Found", ErrorMessageType.ManuallyEnteredReferenceFound);

            }

            // Each remaining reference object becomes a new link row with a fresh
            // PaperReferenceUniqueID.
            foreach (Reference reference in toAdd)
            {
                //Add Reference To Paper
                reference.PaperID = paper.PaperID;
                reference.LocalPaperID = localPaperId;
                reference.AddedToPaperDate = DateTime.Now;
                reference.EncryptedID = "";
                reference.PaperReferenceUniqueID = Guid.NewGuid().ToString();
                paperRefRepo.Insert(reference);
            }


            IPaperCitationRepository citationRepo = _context.RepositoryFactory.NewPaperCitationRepository(_context);
            // Citations are read once, before any deletion, and then matched to each removed
            // reference in memory.
            List<Citation> existingCitations = citationRepo.GetCitationsForPaper(localPaperId);

            List<Citation> citationsToRemove = new List<Citation>();

            foreach (Reference refToRemove in toDelete)
            {
                //Remove From Paper
                paperRefRepo.Delete(localPaperId, refToRemove.LocalReferenceID);

                // Citations of this reference are collected for one document removal after the
                // loop, and their rows are deleted by paper and reference.
                List<Citation> citations = existingCitations.Where(x => x.LocalReferenceID == refToRemove.LocalReferenceID).ToList();
               
                if (existingCitations.Count > 0)
                {
                    citationsToRemove.AddRange(citations);
                    citationRepo.DeleteByPaperAndReference(localPaperId, refToRemove.LocalReferenceID);
                }

                //Make Sure The Reference Is Deleted
                _context.PaperOperations.DeleteReference(refToRemove); 
            }

            // Document citations are removed in a single call after every link is deleted.
            if (citationsToRemove.Count > 0)
            {
                _context.PaperOperations.RemoveCitationsForReference(paper, citationsToRemove);
            }

            // Links are reloaded so AddReferences and the multi-work update see the final set.
            paper.References = paperRefRepo.GetReferencesForPaper(localPaperId);

            PaperTemplateEngine paperTemplateEngine = new PaperTemplateEngine();
            paper.PaperTemplate = paperTemplateEngine.GetPaperTemplate(paper.PaperType);

            // Reference-section check and AddReferences run only when something was added; a batch
            // of removals alone does not call them.
            if (toAdd.Count > 0)
            {
                //We Might Not Need To Add The Reference Section!
                _context.PaperOperations.ReferenceSectionCheck(paper);

                _context.PaperOperations.AddReferences( paper, toAdd );
            }
            
            UpdateMultiWorkReferences( paper);
        }

        /// <summary>
        /// Lists the customer's library references that share the paper's format version and have a
        /// positive ReferenceTypeID. Each comes with its citation type and reference type display
        /// name filled in, and with IsInPaper set from the paper's current links.
        /// </summary>
        public List<Reference> GetAvailableReferencesForPaper(int localPaperId)
        {
            ClearErrors();
            _context.DebugLog.LogMessage("GetAvailableReferencesForPaper: Paper [" + localPaperId.ToString() + "]");

            IPaperRepository paperRepo = _context.RepositoryFactory.NewPaperRepository(_context);
            Paper thisPaper = paperRepo.Get(localPaperId);

            IReferenceRepository refRepo = _context.RepositoryFactory.NewReferenceRepository(_context);
            List<Reference> refs = refRepo.All(thisPaper.CustomerID);

            if( refs.Count > 0 )
            {
                // Keeps references with the paper's PaperFormatVersionID and drops those with
                // ReferenceTypeID 0 or less.
                refs = refs.Where(x => x.FormatVersionID == thisPaper.PaperFormatVersionID && x.ReferenceTypeID > 0 ).ToList();
            }
            

            IPaperReferenceRepository paperRefRepo = _context.RepositoryFactory.NewPaperReferenceRepository(_context);
            List<Reference> existingReferenecs = paperRefRepo.GetReferencesForPaper(localPaperId);

            // Clears IsInPaper on every candidate so that only the matches found below end up
            // true.
            refs = refs.Select(r => {
                r.IsInPaper = false;
                return r;
            }).ToList();

            ReferenceTypeEngine referenceTypeEngine = new ReferenceTypeEngine("");
            foreach (Reference reference in refs)
            {
                reference.CitationType = referenceTypeEngine.GetCitationTypeForReferenceType(reference.ReferenceTypeID);
                reference.ReferenceType = referenceTypeEngine.GetReferenceType( reference.ReferenceTypeID).DisplayName;
            }

            // Nested ID comparison: 40 candidates and 5 links make 200 checks, and a link whose
            // reference was filtered out marks nothing.
            foreach (Reference existing in existingReferenecs)
            {
                foreach (Reference r in refs)
                {
                    if (r.LocalReferenceID == existing.LocalReferenceID)
                    {
                        r.IsInPaper = true;
                    }
                }
            }

            return refs;
        }
    }

    public partial class PaperService : BaseService
    {
        /// <summary>
        /// Restores a paper from its backup copy. It closes the document, replaces the file with
        /// the backup, reopens it, and then restores the database backup. The backup path comes
        /// from GetBackupFilePath, which adds no suffix, so only copies made with an empty suffix
        /// are found.
        /// </summary>
        public void RollbackPaper(Paper paper)
        {
            ClearErrors();
            _context.DebugLog.LogMessage("RollbackPaper: [" + paper.Title +"]" );

            string backupPath = GetBackupFilePath(paper.FilePath, paper.FileName);
            if (!_context.FileOperations.DoesFileExist(backupPath))
            {
                _context.DebugLog.LogMessage("RollbackPaper-FileDoesntExist: [" + backupPath + "]" );
                AddError("Paper to rollback does not exist.", ErrorMessageType.Warning );
                return;
            }

            // Document is closed before its file is replaced and reopened afterwards, so the open
            // document shows the restored file.
            _context.PaperOperations.ClosePaper(paper);
            _context.FileOperations.DeleteFile(paper.FullFilePath);
            _context.FileOperations.CopyFile(backupPath, paper.FullFilePath);
            _context.PaperOperations.OpenPaper(paper);

            DBService dbService = new DBService(_context);
            // Database restore follows the file restore, matching the database copy that
            // MakeBackupCopyOfPaper takes together with the file copy.
            dbService.RestoreBackupCopyOfDB();
        }

        /// <summary>
        /// Reference bookmarks are cleaned first, so the check for hand edits runs on the cleaned
        /// bookmarks.
        /// </summary>
        public bool HasManuallyEditedAReference(Paper myPaper)
        {
            ClearErrors();
            _context.DebugLog.LogMessage("HasManuallyEditedAReference: [" + myPaper.Title + "]");
            _context.PaperOperations.CleanReferenceBookmarks(myPaper);
            return _context.PaperOperations.HasManuallyEditedAReference(myPaper);
        }

        /// <summary>
        /// Query only: unlike the edit paths that make the same check, no backup is taken and no
        /// error is added.
        /// </summary>
        public bool HasManuallyEnteredReference(Paper myPaper)
        {
            ClearErrors();
            _context.DebugLog.LogMessage("HasManuallyEnteredReference: [" + myPaper.Title + "]");

            return _context.PaperOperations.HasManuallyEnteredReferences(myPaper);
        }

        public bool HasAnnotations(Paper myPaper)
        {
            ClearErrors();
            _context.DebugLog.LogMessage("HasAnnotations: [" + myPaper.Title + "]");

            return _context.PaperOperations.HasAnnotations(myPaper);
        }
    }

    public partial class PaperService : BaseService
    {
        /// <summary>
        /// Points a stored paper at a different folder and file name without touching any file. An
        /// empty name or path, or a paper ID the repository does not return, leaves the row
        /// unchanged, adds a Warning, and returns the loaded paper.
        /// </summary>
        public Paper UpdatePaperFilePath(int localPaperId, string fileName, string filePath)
        {
            ClearErrors();
            _context.DebugLog.LogMessage("UpdatePaperFilePath: [" + localPaperId.ToString() + "] [" + fileName + "] [" + filePath + "]");

            IPaperRepository paperRepo = _context.RepositoryFactory.NewPaperRepository(_context);
            Paper paper = paperRepo.Get(localPaperId);

            if (fileName.Length == 0 || filePath.Length == 0)
            {
                AddError("No file selected", ErrorMessageType.Warning);
                return paper;
            }

            // Repository result is compared with the requested ID, and a mismatch counts as not
            // found.
            if (paper.LocalPaperID != localPaperId)
            {
                AddError("Paper Not Found", ErrorMessageType.Warning);
                return paper;
            }

            // One trailing '/' is stripped so FilePath is stored without it: "Docs/" becomes
            // "Docs", and "Docs//" becomes "Docs/".
            if (filePath.EndsWith("/", StringComparison.CurrentCulture))
            {
                filePath = filePath.Substring(0, filePath.Length - 1);
            }

            paper.FilePath = filePath;
            paper.FileName = fileName;

            paperRepo.Update(paper);

            PaperEngine paperEngine = new PaperEngine();
            paper.DisplayName = paperEngine.GetPaperDisplayName(paper);

            return paper;
        }

        /// <summary>
        /// Renames a paper's file within its current folder and records the name as custom, so
        /// later title changes no longer rename it. A clash with an existing file returns an empty
        /// Paper with a Warning and changes nothing.
        /// </summary>
        public Paper RenamePaper(int localPaperId, string fileName)
        {
            ClearErrors();
            _context.DebugLog.LogMessage("RenamePaper: [" + localPaperId.ToString() + "] [" + fileName + "]" );

            IPaperRepository paperRepo = _context.RepositoryFactory.NewPaperRepository(_context);

            Paper paper = paperRepo.Get(localPaperId);
            if (paper.LocalPaperID != localPaperId)
            {
                _context.DebugLog.LogMessage("RenamePaper-PaperNotFound: [" + localPaperId.ToString() + "]");
                AddError("Paper Not Found", ErrorMessageType.Warning);
                return paper;
            }

            string filePath = paper.FilePath;
            if (!(filePath.EndsWith("/")))
            {
                filePath = filePath + "/";
            }

            if ( _context.FileOperations.DoesFileExist( filePath + fileName ))
            {
                _context.DebugLog.LogMessage("RenamePaper-PaperAlreadyExists: [" + filePath + fileName + "]");
                AddError("File With That Name Already Exists", ErrorMessageType.Warning);
                return new Paper();
            }

            // Old file is deleted through FullFilePath before FileName is reassigned, so the path
            // still names the old file.
            _context.PaperOperations.RenamePaper( paper, filePath + fileName);
            _context.FileOperations.DeleteFile(paper.FullFilePath);

            paper.FileName = fileName;
            // Setting CustomFileName is what stops UpdateTitlePage from renaming the file on later
            // title changes.
            paper.CustomFileName = fileName;

            PaperEngine paperEngine = new PaperEngine();
            paper.DisplayName = paperEngine.GetPaperDisplayName(paper);
            paper.IsSynced = false;

            paperRepo.Update(paper);

            return paper;
        }

        /// <summary>
        /// Deletes citation rows, then link rows, then the paper row, so child rows go before the
        /// paper they point to. The document file itself is not touched.
        /// </summary>
        public void DeletePaper(int id)
        {
            ClearErrors();
            _context.DebugLog.LogMessage("DeletePaper: " + id.ToString());

            IPaperRepository paperRepo = _context.RepositoryFactory.NewPaperRepository(_context);
            IPaperReferenceRepository paperRefRepo = _context.RepositoryFactory.NewPaperReferenceRepository(_context);

            IPaperCitationRepository citationRepo = _context.RepositoryFactory.NewPaperCitationRepository(_context);
            citationRepo.DeleteByPaper(id);

            paperRefRepo.DeleteByPaper(id);

            paperRepo.Delete(id);
        }
    }

    /// <summary>
    /// IMPORT EXPORT METHODS
    /// </summary>
    public partial class PaperService : BaseService
    {
        /// <summary>
        /// Export - Return Papers That Have Not Been Synced Yet
        /// </summary>
        /// <param name="customerId"></param>
        /// <returns></returns>
        public List<Paper> GetUnsyncedPapers(int customerId)
        {
            ClearErrors();
            IPaperRepository repo = _context.RepositoryFactory.NewPaperRepository(_context);
            List<Paper> papers = repo.GetUnsynced(customerId);
            // Filters by CustomerID again in memory on top of the repository query, so only that
            // customer's papers are returned.
            papers = papers.Where(x => x.CustomerID == customerId).ToList();

            string output = "";
            foreach (Paper w in papers)
            {
                if (output.Length > 0) { output += Environment.NewLine; }
                output += "[" + w.LocalPaperID.ToString() + "][" + w.DisplayName + "][" + w.PaperUniqueID + "]";
            }
            _context.DebugLog.LogMessage("GetUnsyncedPapers" + Environment.NewLine + output);

            return papers;
        }

        /// <summary>
        /// Export - Return PaperReferences That Have Not Been Synced Yet
        /// </summary>
        /// <param name="customerId"></param>
        /// <returns></returns>
        public List<Reference> GetUnsyncedPaperReferences(int customerId)
        {
            ClearErrors();
            IPaperReferenceRepository repo = _context.RepositoryFactory.NewPaperReferenceRepository(_context);
            List<Reference> references = repo.GetUnsynced(customerId);

            IPaperRepository paperRepo = _context.RepositoryFactory.NewPaperRepository(_context);
            // Paper and reference lists are loaded once, and each unsynced link is matched to them
            // in memory to stamp the unique IDs that import on the other side matches on.
            List<Paper> papers = paperRepo.All(true);

            IReferenceRepository refRepo = _context.RepositoryFactory.NewReferenceRepository(_context);
            List<Reference> refs = refRepo.All(true);

            string output = "";
            foreach (Reference r in references)
            {
                // A link whose paper or reference is not found keeps whatever unique ID values it
                // already had.
                Paper paper = papers.Where(x => x.LocalPaperID == r.LocalPaperID).FirstOrDefault();
                if (paper != null)
                {
                    r.PaperUniqueID = paper.PaperUniqueID.ToString();
                }

                Reference refer = refs.Where(x => x.LocalReferenceID == r.LocalReferenceID).FirstOrDefault();
                if( refer != null )
                {
                    r.ReferenceUniqueID = refer.ReferenceUniqueID.ToString();
                }

                if (output.Length > 0) { output += Environment.NewLine; }
                output += "[" + r.LocalPaperID.ToString() + "][" + r.LocalReferenceID + "][" + r.ReferenceUniqueID + "]";
            }
            _context.DebugLog.LogMessage("GetUnsyncedPaperReferences" + Environment.NewLine + output);

            return references;
        }

        /// <summary>
        /// Export - Return PaperCitations That Have Not Been Synced Yet
        /// </summary>
        /// <param name="customerId"></param>
        /// <returns></returns>
        public List<Citation> GetUnsyncedPaperCitations( int customerId )
        {
            ClearErrors();
            IPaperCitationRepository repo = _context.RepositoryFactory.NewPaperCitationRepository(_context);
            List<Citation> citations = repo.GetUnsynced(customerId);

            IPaperRepository paperRepo = _context.RepositoryFactory.NewPaperRepository(_context);
            // Same stamping as for links: each unsynced citation gets its paper's and reference's
            // unique IDs from lists loaded once.
            List<Paper> papers = paperRepo.All(true);

            IReferenceRepository refRepo = _context.RepositoryFactory.NewReferenceRepository(_context);
            List<Reference> refs = refRepo.All(true);

            string output = "";
            foreach (Citation r in citations)
            {
                Paper paper = papers.Where(x => x.LocalPaperID == r.LocalPaperID).FirstOrDefault();
                if (paper != null)
                {
                    r.PaperUniqueID = paper.PaperUniqueID.ToString();
                }

                Reference refer = refs.Where(x => x.LocalReferenceID == r.LocalReferenceID).FirstOrDefault();
                if (refer != null)
                {
                    r.ReferenceUniqueID = refer.ReferenceUniqueID.ToString();
                }

                if (output.Length > 0) { output += Environment.NewLine; }
                output += "[" + r.LocalPaperID.ToString() + "][" + r.LocalReferenceID.ToString() + "][" + r.CitationUniqueID + "]";
            }
            _context.DebugLog.LogMessage("GetUnsyncedPaperCitations" + Environment.NewLine + output);

            return citations;
        }

        /// <summary>
        /// Export - Return TOCs That Have Not Been Synced Yet
        /// </summary>
        /// <param name="customerId"></param>
        /// <returns></returns>
        public List<PaperTableOfContents> GetUnsyncedPaperTOCs(int customerId)
        {
            ClearErrors();
            IPaperTableOfContentsRepository repo = _context.RepositoryFactory.NewPaperTOCRepository(_context);
            // Tables of contents only need the paper's unique ID; an unmatched paper leaves
            // PaperUniqueID as it came.
            List<PaperTableOfContents> tocs = repo.GetUnsynced(customerId);

            IPaperRepository paperRepo = _context.RepositoryFactory.NewPaperRepository(_context);
            List<Paper> papers = paperRepo.All(true);

            string output = "";
            foreach (PaperTableOfContents toc in tocs)
            {
                Paper paper = papers.Where(x => x.LocalPaperID == toc.LocalPaperID).FirstOrDefault();
                if (paper != null)
                {
                    toc.PaperUniqueID = paper.PaperUniqueID.ToString();
                }

                if (output.Length > 0) { output += Environment.NewLine; }
                output = output + "[" + toc.LocalPaperID.ToString() + "][]" + "[" + toc.PaperTOCUniqueID + "]";
            }
            _context.DebugLog.LogMessage("GetUnsyncedPaperTOCs" + Environment.NewLine + output);

            return tocs;
        }

        /// <summary>
        /// Get The Papers That Contain A Given Reference
        /// </summary>
        /// <param name="localReferenceId"></param>
        /// <returns></returns>
        public List<Paper> GetPapersByReference(int localReferenceId )
        {
            ClearErrors();
            _context.DebugLog.LogMessage("GetPapersByReference: " + localReferenceId.ToString() ); 

            IPaperRepository repo = _context.RepositoryFactory.NewPaperRepository(_context);
            List<Paper> papers = repo.GetPapersByReference(localReferenceId);

            string output = "";
            foreach (Paper w in papers)
            {
                if (output.Length > 0) { output += Environment.NewLine; }
                output += "[" + w.LocalPaperID.ToString() + "][" + w.DisplayName + "][" + w.PaperUniqueID + "]";

                if (w != null)
                {
                    // Each paper gets file state, display name and template as in GetPaper, but no
                    // references or citations; the log line above uses the DisplayName the
                    // repository returned, before it is recomputed.
                    w.LastModifiedDate = GetLastModifiedDate(w.FullFilePath);
                    w.FileExists = DoesPaperFileExist(w.FullFilePath);

                    PaperEngine paperEngine = new PaperEngine();
                    w.DisplayName = paperEngine.GetPaperDisplayName(w);

                    PaperTemplateEngine paperTemplateEngine = new PaperTemplateEngine();
                    w.PaperTemplate = paperTemplateEngine.GetPaperTemplate(w.PaperType);
                }
            }
            _context.DebugLog.LogMessage("GetPapersByReference" + Environment.NewLine + output);

            return papers;
        }

        /// <summary>
        /// Import - Upsert the paper data and set it as synced
        /// </summary>
        /// <param name="papers"></param>
        public void ImportPapers( List<Paper> papers )
        {
            ClearErrors();
            string output = "";
            foreach (Paper w in papers)
            {
                if (output.Length > 0) { output += Environment.NewLine; }
                output += "[" + w.PaperUniqueID.ToString() + "][" + w.DisplayName + "]";
            }
            _context.DebugLog.LogMessage("ImportPapers" + Environment.NewLine + output);

            IPaperRepository paperRepo = _context.RepositoryFactory.NewPaperRepository(_context);

            List<Paper> localPapers = paperRepo.All(true);
            // Settings are read once for the current customer; DefaultFilePath gives newly
            // inserted papers their folder, or an empty folder when unset.
            CustomerSettings cSettings = _context.RepositoryFactory.NewCustomerSetttingsRepository(_context).Get(_context.Customer.CustomerID);

            foreach (Paper result in papers)
            {
                // Papers are matched on PaperUniqueID. A new one is inserted with the default
                // folder. A matched one takes the local row's ID and FilePath, so the folder
                // stored on this machine is not replaced by the incoming value.
                Paper local = localPapers.Where(x => x.PaperUniqueID == result.PaperUniqueID).FirstOrDefault();
                if (local == null)
                {
                    result.IsSynced = true;
                    result.FilePath = string.IsNullOrEmpty(cSettings.DefaultFilePath) ? "" : cSettings.DefaultFilePath;
                    paperRepo.Insert(result);
                    _context.DebugLog.LogMessage("ImportPapers-Inserted: [" + result.PaperUniqueID.ToString() + "] [" + result.DisplayName + "]");
                }
                else
                {
                    result.LocalPaperID = local.LocalPaperID;
                    result.FilePath = local.FilePath;
                    result.IsSynced = true;
                    paperRepo.Update(result);
                    _context.DebugLog.LogMessage("ImportPapers-Updated: [" + result.PaperUniqueID.ToString() + "] [" + result.DisplayName + "]");
                }
            }
        }

        /// <summary>
        /// Import - Upsert the paper reference data and set it as synced
        /// </summary>
        /// <param name="references"></param>
        public void ImportPaperReferences(List<Reference> references)
        {
            ClearErrors();
            string output = "";
            foreach (Reference w in references)
            {
                if (output.Length > 0) { output += Environment.NewLine; }
                output += "[" + w.PaperReferenceUniqueID + "]";
            }
            _context.DebugLog.LogMessage("ImportPaperReferences" + Environment.NewLine + output);

            IPaperRepository paperRepo = _context.RepositoryFactory.NewPaperRepository(_context);
            List<Paper> papers = paperRepo.All(true);

            IReferenceRepository refRepo = _context.RepositoryFactory.NewReferenceRepository(_context);
            List<Reference> refs = refRepo.All(true);

            IPaperReferenceRepository prefRepo = _context.RepositoryFactory.NewPaperReferenceRepository(_context);
            List<Reference> prefs = prefRepo.All(true);

            foreach (Reference resultRef in references)
            {
                // Matched link keeps its local link, paper and reference IDs. A new link is
                // inserted only if its paper and reference are both found locally and neither
                // local ID is 0; otherwise it is skipped with a log message.
                Reference local = prefs.Where(x => x.PaperReferenceUniqueID == resultRef.PaperReferenceUniqueID).FirstOrDefault();
                if (local == null)
                {
                    resultRef.IsSynced = true;
                    Reference actualRef = refs.Where(x => x.ReferenceUniqueID == resultRef.ReferenceUniqueID).FirstOrDefault();
                    // Paper unique IDs are compared as upper-cased strings, so the match ignores
                    // letter case in the Guid text.
                    Paper actualPaper = papers.Where(x => x.PaperUniqueID.ToString().ToUpper() == resultRef.PaperUniqueID.ToString().ToUpper()).FirstOrDefault();
                    if (actualPaper == null || actualRef == null)
                    {
                        _context.DebugLog.LogMessage("ImportPaperReferences-Insert Failed: Null Paper or Reference Lookup");
                    }
                    else
                    {
                        // Found rows with local ID 0 are also rejected, so an inserted link always
                        // points at real local rows.
                        if (actualPaper.LocalPaperID == 0 || actualRef.LocalReferenceID == 0)
                        {
                            _context.DebugLog.LogMessage("ImportPaperReferences-Insert Failed: Missing Paper or Reference Lookup");
                        }
                        else
                        {
                            resultRef.LocalPaperID = actualPaper.LocalPaperID;
                            resultRef.LocalReferenceID = actualRef.LocalReferenceID;
                            prefRepo.Insert(resultRef);
                            _context.DebugLog.LogMessage("ImportPaperReferences-Inserted: [" + resultRef.PaperReferenceUniqueID + "]");
                        }
                    }
                }
                else
                {
                    resultRef.LocalPaperReferenceID = local.LocalPaperReferenceID;
                    resultRef.IsSynced = true;
                    resultRef.LocalPaperID = local.LocalPaperID;
                    resultRef.LocalReferenceID = local.LocalReferenceID;
                    prefRepo.Update(resultRef);
                    _context.DebugLog.LogMessage("ImportPaperReferences-Updated: [" + resultRef.PaperReferenceUniqueID + "]");
                }
            }
        }

        /// <summary>
        /// Import - Upsert the paper citation data and set it as synced
        /// </summary>
        /// <param name="citations"></param>
        public void ImportPaperCitations( List<Citation> citations )
        {
            ClearErrors();
            string output = "";
            foreach (Citation w in citations)
            {
                if (output.Length > 0) { output += Environment.NewLine; }
                output += "[" + w.CitationUniqueID + "]";
            }
            _context.DebugLog.LogMessage("ImportPaperCitations" + Environment.NewLine + output);

            IPaperRepository paperRepo = _context.RepositoryFactory.NewPaperRepository(_context);
            List<Paper> papers = paperRepo.All(true);

            IReferenceRepository refRepo = _context.RepositoryFactory.NewReferenceRepository(_context);
            List<Reference> refs = refRepo.All(true);

            IPaperCitationRepository citationRepo = _context.RepositoryFactory.NewPaperCitationRepository(_context);
            List<Citation> localList = citationRepo.All(true);
            
            foreach (Citation result in citations)
            {
                // Citations follow the same upsert as links, except that a found paper or
                // reference is not checked for local ID 0 before insertion.
                Citation local = localList.Where(x => x.CitationUniqueID == result.CitationUniqueID).FirstOrDefault();
                if (local == null)
                {
                    result.IsSynced = true;
                    Reference actualRef = refs.Where(x => x.ReferenceUniqueID == result.ReferenceUniqueID).FirstOrDefault();
                    Paper actualPaper = papers.Where(x => x.PaperUniqueID.ToString().ToUpper() == result.PaperUniqueID.ToString().ToUpper()).FirstOrDefault();
                    if (actualPaper == null || actualRef == null)
                    {
                        _context.DebugLog.LogMessage("ImportPaperCitaions-Insert Failed: Missing Paper or Reference Lookup");
                    }
                    else
                    {
                        result.LocalPaperID = actualPaper.LocalPaperID;
                        result.LocalReferenceID = actualRef.LocalReferenceID;
                        citationRepo.Insert(result);
                        _context.DebugLog.LogMessage("ImportPaperCitations-Inserted: [" + result.CitationUniqueID + "]");
                    }

                }
                else
                {
                    result.LocalPaperCitationID = local.LocalPaperCitationID;
                    result.LocalPaperID = local.LocalPaperID;
                    result.LocalReferenceID = local.LocalReferenceID;
                    result.IsSynced = true;
                    citationRepo.Update(result);
                    _context.DebugLog.LogMessage("ImportPaperCitations-Updated: [" + result.CitationUniqueID + "]");
                }
            }
        }

        public void ImportPaperTOCs( List<PaperTableOfContents> tocs )
        {
            ClearErrors();
            string output = "";
            foreach (PaperTableOfContents w in tocs)
            {
                if (output.Length > 0) { output += Environment.NewLine; }
                output += "[" + w.PaperTOCUniqueID + "]";
            }
            _context.DebugLog.LogMessage("ImportPaperTOCs" + Environment.NewLine + output);

            IPaperRepository paperRepo = _context.RepositoryFactory.NewPaperRepository(_context);
            List<Paper> papers = paperRepo.All(true);

            IPaperTableOfContentsRepository tocRepo = _context.RepositoryFactory.NewPaperTOCRepository(_context);
            List<PaperTableOfContents> localList = tocRepo.All(true);
            
            foreach (PaperTableOfContents result in tocs)
            {
                // Tables of contents match on PaperTOCUniqueID and need only their paper to be
                // found locally for an insert.
                PaperTableOfContents local = localList.Where(x => x.PaperTOCUniqueID == result.PaperTOCUniqueID).FirstOrDefault();
                if (local == null)
                {
                    result.IsSynced = true;
                    Paper actualPaper = papers.Where(x => x.PaperUniqueID.ToString().ToUpper() == result.PaperUniqueID.ToString().ToUpper()).FirstOrDefault();
                    if (actualPaper == null )
                    {
                        _context.DebugLog.LogMessage("ImportPaperCTOCs-Insert Failed: Missing Paper Lookup");
                    }
                    else
                    {
                        result.LocalPaperID = actualPaper.LocalPaperID;
                        tocRepo.Insert(result);
                        _context.DebugLog.LogMessage("ImportPaperTOCs-Inserted: [" + result.PaperTOCUniqueID + "]");
                    }
                }
                else
                {
                    result.LocalPaperTOCID = local.LocalPaperTOCID;
                    result.LocalPaperID = local.LocalPaperID;
                    result.IsSynced = true;
                    tocRepo.Update(result);
                    _context.DebugLog.LogMessage("ImportPaperTOCs-Updated: [" + result.PaperTOCUniqueID + "]");
                }
            }
        }
    }

    public partial class PaperService : BaseService
    {
        /// <summary>
        /// Upgrade A V5 Paper
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public PaperUpgradeResult ImportCALDATROPaper(string filePath, string fileName)
        {
            // Imports an existing paper file through the upgrade service. A path that is already
            // tracked is refused. Otherwise the file is backed up with a "-Backup" suffix and
            // uploaded under a new paper Guid. On success the upgraded paper is stored, its
            // references are linked (missing library references are created first), and the local
            // file is replaced by the upgraded download.
            ClearErrors();
            PaperUpgradeResult upgradeResult = new PaperUpgradeResult();
            upgradeResult.Success = false;

            IPaperRepository paperRepo = _context.RepositoryFactory.NewPaperRepository(_context);
            List<Paper> papers = paperRepo.All(_context.License.CustomerID);
            // Folder and file name are joined with '/', so a tracked paper is found only if its
            // FullFilePath has that same form.
            Paper existing = papers.Where(x => x.FullFilePath == (filePath + "/" + fileName)).FirstOrDefault();
            if( existing != null )
            {
                upgradeResult.Errors.Add(new ErrorMessage("Paper already imported."));
                return upgradeResult;
            }

            // Suffix puts the copy at "Essay-Backup.doc" for "Essay.doc" in the backups folder,
            // separate from the unsuffixed copies that reference edits make and RollbackPaper
            // restores.
            MakeBackupCopyOfPaper(filePath, fileName, "-Backup" ); 

            Guid paperUID = Guid.NewGuid();

            CustomerService customerService = new CustomerService(_context);
            Stream fileStream = _context.FileOperations.GetFile(filePath + "/" + fileName);
            // Upload goes under Papers/<guid>/PreUpgrade with any '#' removed from the file name;
            // the storage name returned is what the upgrade client receives.
            string storageFileName = customerService.UploadFile(_context.License.CustomerID, "Papers/" + paperUID.ToString() + "/PreUpgrade", fileName.Replace("#",""), fileStream, true );

            Clients.IPaperUpgradeClient upgradeClient = _context.ClientFactory.NewPaperUpgradeClient(_context);
            // Client's result replaces the one built above, so Success, Errors, Paper and
            // DownloadURL all come from the service from here on.
            upgradeResult = upgradeClient.UpgradePaper(storageFileName, paperUID.ToString() );

            if (upgradeResult.Success)
            {
                PaperEngine paperEngine = new PaperEngine();
                Paper upgradedPaper = upgradeResult.Paper;
                upgradedPaper.FilePath = filePath;
                upgradedPaper.FileName = fileName;
                upgradedPaper.CustomerID = _context.License.CustomerID;
                // Guid made before the upload becomes the paper's unique ID, tying the stored
                // paper to the uploaded folder name.
                upgradedPaper.PaperUniqueID = paperUID;
                upgradedPaper.CreatedInVersion = _context.ApplicationVersion;
                upgradedPaper.CreatedOnPlatform = _context.Platform;
                upgradedPaper.CreatedOnLicenseID = _context.License.LicenseID;
                upgradedPaper.CreationLocation = PaperCreationLocation.Import;
                upgradedPaper.CreatedInSessionID = _context.SessionID;
                upgradedPaper.LastOpenDate = DateTime.Now;
                upgradedPaper.CustomFileName = "";
                upgradedPaper.IsComplete = false;
                upgradedPaper.DisplayName = paperEngine.GetPaperDisplayName( upgradedPaper );
                // CreatedDate is the file's creation time rather than now, and each link below
                // uses it as AddedToPaperDate.
                upgradedPaper.CreatedDate = _context.FileOperations.GetFileCreatedDate(upgradedPaper.FullFilePath).Value;

                upgradedPaper = paperRepo.Insert(upgradedPaper);

                IReferenceRepository refRepo = _context.RepositoryFactory.NewReferenceRepository(_context);
                IPaperReferenceRepository prefRepo = _context.RepositoryFactory.NewPaperReferenceRepository(_context);
                List<Reference> existingRefs = refRepo.All(_context.License.CustomerID);

                foreach( Reference paperRef in upgradedPaper.References )
                {
                    // Library references are matched on ReferenceUniqueID against the customer's
                    // list loaded before the loop; an unmatched one is created through
                    // ReferenceService and its new local ID is used for the link.
                    Reference existingCaldatroRef = existingRefs.Where(x => x.ReferenceUniqueID == paperRef.ReferenceUniqueID).FirstOrDefault();
                    ReferenceService refService = new ReferenceService(_context);
                    int localRefId = 0;
                    if ( existingCaldatroRef == null )
                    {
                        //Reference doesn't exist yet, create it first                       
                        localRefId = refService.CreateReference(paperRef).LocalReferenceID;
                    }
                    else
                    {
                        localRefId = existingCaldatroRef.LocalReferenceID;
                    }

                    Reference newPaperRef = new Reference();
                    newPaperRef.PaperID = upgradedPaper.PaperID;
                    newPaperRef.LocalPaperID = upgradedPaper.LocalPaperID;
                    newPaperRef.AddedToPaperDate = upgradedPaper.CreatedDate;
                    newPaperRef.EncryptedID = "";
                    newPaperRef.LocalReferenceID = localRefId;
                    newPaperRef.PaperReferenceUniqueID = Guid.NewGuid().ToString();
                    prefRepo.Insert( newPaperRef );
                }

                //Clean Up Files!

                //2. Download The Paper - Replace Original File
                //Simple Replce of the paper with the addition to the end only
                _context.PaperOperations.ClosePaper(upgradedPaper);
                // Document is closed, the original file deleted, and the upgraded file downloaded
                // to the same path; the "-Backup" copy and the uploaded file are the remaining
                // copies of the earlier version.
                _context.FileOperations.DeleteFile(upgradedPaper.FullFilePath );
                _context.FileOperations.DownloadFile(upgradeResult.DownloadURL, upgradedPaper.FullFilePath);
            }

            return upgradeResult;
        }
        
        /// <summary>
        /// Inserts the table of contents into the document, then stores it as unsynced with a new
        /// unique ID. The paper is then reloaded through GetPaper, so IncludeTableOfContents is set
        /// on stored values rather than on the caller's object before saving.
        /// </summary>
        public PaperTableOfContents CreateTOC(Paper paper)
        {
            ClearErrors();
            _context.DebugLog.LogObject("CreateTOC", paper.TableOfContents );
            
            //Add the Table of Contetns to the document
            _context.PaperOperations.AddTOC(paper);

            paper.TableOfContents.PaperTOCUniqueID = Guid.NewGuid().ToString();
            paper.TableOfContents.IsSynced = false;

            IPaperTableOfContentsRepository tocRepo = _context.RepositoryFactory.NewPaperTOCRepository(_context);
            paper.TableOfContents = tocRepo.Insert(paper.TableOfContents);

            //Update the IncludeTableOfContents flag
            Paper updatedPaper = GetPaper( paper.LocalPaperID );
            updatedPaper.IncludeTableOfContents = true;

            IPaperRepository paperRepo = _context.RepositoryFactory.NewPaperRepository(_context);
            paperRepo.Update(updatedPaper);

            return paper.TableOfContents;
        }

        /// <summary>
        /// Rewrites the document's table of contents and saves the caller's settings as unsynced;
        /// the paper's IncludeTableOfContents flag is left as it is.
        /// </summary>
        public PaperTableOfContents UpdateTOC(Paper paper)
        {
            ClearErrors();
            _context.DebugLog.LogObject("UpdateTOC", paper.TableOfContents);

            //Add the Table of Contetns to the document
            _context.PaperOperations.UpdateTOC(paper);

            paper.TableOfContents.IsSynced = false;

            //Save to the Database
            IPaperTableOfContentsRepository tocRepo = _context.RepositoryFactory.NewPaperTOCRepository(_context);
            tocRepo.Update(paper.TableOfContents);

            return paper.TableOfContents;
        }

        /// <summary>
        /// Removes the table of contents from the document and the repository, then reloads the
        /// paper by the TOC's LocalPaperID to clear IncludeTableOfContents. IsSynced and IsDeleted
        /// are set only on the in-memory object; the repository Delete receives just the local ID.
        /// </summary>
        public void DeleteTOC(Paper paper)
        {
            ClearErrors();
            _context.DebugLog.LogObject("DeleteTOC", paper.TableOfContents);

            //Delete the Table of Contetns to the document
            _context.PaperOperations.RemoveTOC(paper);

            //Delete from the Database
            paper.TableOfContents.IsSynced = false;
            paper.TableOfContents.IsDeleted = true;

            IPaperTableOfContentsRepository tocRepo = _context.RepositoryFactory.NewPaperTOCRepository(_context);
            tocRepo.Delete(paper.TableOfContents.LocalPaperTOCID);

            //Update the paper
            Paper updatedPaper = GetPaper(paper.TableOfContents.LocalPaperID);
            updatedPaper.IncludeTableOfContents = false;

            IPaperRepository paperRepo = _context.RepositoryFactory.NewPaperRepository(_context);
            paperRepo.Update(updatedPaper);
        }

        /// <summary>
        /// Tables and figures go straight to the document layer; nothing is stored in the
        /// repositories.
        /// </summary>
        public void AddTable(Paper paper, Table table )
        {
            ClearErrors();
            _context.DebugLog.LogObject("Add Table", table);
            _context.PaperOperations.AddTable(paper, table);
        }

        public void AddFigure(Paper paper, Figure figure )
        {
            ClearErrors();
            _context.DebugLog.LogObject("Add Figure", figure);
            _context.PaperOperations.AddFigure(paper, figure);
        }
    }

    public partial class PaperService : BaseService
    {
        /// <summary>
        /// Reads DefaultFilePath from the license customer's settings; CreatePaper uses it as a new
        /// paper's folder.
        /// </summary>
        private string GetDefaultFilePath()
        {
            ICustomerSettingsRepository repo = _context.RepositoryFactory.NewCustomerSetttingsRepository(_context);
            CustomerSettings settings = repo.Get(_context.License.CustomerID);
            return settings.DefaultFilePath;
        }

        /// <summary>
        /// Returns what the file layer reports; the nullable type allows no date, which GetPapers'
        /// ascending date sort puts first.
        /// </summary>
        private DateTime? GetLastModifiedDate(string filePath)
        {
            return _context.FileOperations.GetFileLastModifiedDate(filePath);
        }

        /// <summary>
        /// Writes each missing path to the debug log and returns the plain result.
        /// </summary>
        private bool DoesPaperFileExist(string filePath)
        {
            bool exists = _context.FileOperations.DoesFileExist(filePath);
            if (!exists)
            {
                _context.DebugLog.LogMessage("FileDoesNotExist: " + filePath);
            }
            return exists;
        }

        /// <summary>
        /// Reports whether the document's reference IDs differ from the visible references'
        /// ReferenceUniqueIDs, counting duplicates. Different counts return true at once. Otherwise
        /// both lists are sorted and compared position by position: [B, A] against A, B gives
        /// false, while [A, A] against A, B gives true.
        /// </summary>
        private bool HasReferencePageChanges(List<string> existingReferences, List<Reference> visibleReferences)
        {
            if (existingReferences.Count != visibleReferences.Count)
            {
                return true;
            }

            List<string> newReferences = new List<string>();
            foreach (Reference reference in visibleReferences)
            {
                newReferences.Add(reference.ReferenceUniqueID);
            }

            // Sort is in place, so the caller's existingReferences list comes back reordered.
            existingReferences.Sort();
            newReferences.Sort();

            int index = 0;
            foreach (string id in existingReferences)
            {
                if (id != newReferences[index])
                {
                    return true;
                }
                index++;
            }

            return false;
        }

        /// <summary>
        /// Copies the paper file into a backups subfolder beside it, creating the folder when
        /// needed and replacing any earlier copy, then backs up the database. With an empty suffix
        /// the copy keeps the file's own name, which RollbackPaper looks for; a non-empty suffix
        /// goes before the extension.
        /// </summary>
        private void MakeBackupCopyOfPaper(string existingFilePath, string fileName, string fileSuffix = "")
        {
            _context.DebugLog.LogMessage("MakeBackupCopyOfPaper: [" + existingFilePath + "] [" + fileName +"]");
            string backupFolderPath = GetBackupFolderPath(existingFilePath);
            
            string fileBackupNameAndPath = GetBackupFilePath(existingFilePath, fileName);

            if (!_context.FileOperations.DoesFolderExist(backupFolderPath))
            {
                _context.FileOperations.CreateFolder(backupFolderPath);
            }

            if (fileSuffix.Length > 0)
            {
                fileBackupNameAndPath = backupFolderPath + System.IO.Path.GetFileNameWithoutExtension(fileName) + fileSuffix + System.IO.Path.GetExtension(fileName);
            }

            // Earlier backup at the same path is deleted first, so only the latest copy is kept.
            if (_context.FileOperations.DoesFileExist(fileBackupNameAndPath))
            {
                _context.FileOperations.DeleteFile(fileBackupNameAndPath);
            }

            _context.FileOperations.CopyFile(existingFilePath + "/" + fileName, fileBackupNameAndPath);

            //Also Save A Copy Of The SQLite DB
            DBService dBService = new DBService(_context);
            // Database copy is made with every file copy; RollbackPaper restores both together.
            dBService.MakeBackupCopyOfDB();
        }

        private string GetBackupFilePath(string existingFilePath, string fileName)
        {
            // Folder path already ends with '/', so the file name is appended directly.
            return GetBackupFolderPath(existingFilePath) + fileName;
        }

        private string GetBackupFolderPath(string existingFilePath)
        {
            // Backups folder sits inside the paper's own folder: FilePath "Docs" gives "Docs/"
            // followed by the fixed folder name and a trailing '/'.
            return existingFilePath + "/My CALDATRO Backups/";
        }
    }

    public partial class PaperService : BaseService
    {
        /// <summary>
        /// PaperEngine marks the references that need multi-work formatting. Each marked
        /// reference's MultiWorkValue is then written into its bookmark with formatting.
        /// AddReferenceToPaper, RefreshReferencePage and UpdateReferencesInPaper call this last,
        /// after the links are final.
        /// </summary>
        private void UpdateMultiWorkReferences(Paper paper)
        {
            PaperEngine pe = new PaperEngine();
            paper = pe.UpdateMultipleWorksForSameAuthor(paper);

            List<Reference> multiworks = paper.References.Where(x => x.UseMultiWork == true).ToList();
            if (multiworks.Count > 0)
            {
                foreach (Reference reference in multiworks)
                {
                    string bmName = GetReferenceBookmarkName(reference.ReferenceUniqueID);

                    //If The Reference Is Deleted - Skip It
                    string existingValue = _context.PaperOperations.GetBookmarkValue(paper, bmName);
                    // A bookmark whose current text begins with "---" is not overwritten; every
                    // other marked reference's bookmark gets its MultiWorkValue with formatting.
                    if (!existingValue.StartsWith("---"))
                    {
                        _context.PaperOperations.SetBookmarkWithFormatting(paper, bmName, reference.MultiWorkValue);
                    }
                    
                }
            }
        }

        private string GetReferenceBookmarkName(string refId)
        {
            // Name is "bmRef_" plus the unique ID with hyphens removed: "ab-cd" gives
            // "bmRef_abcd".
            return "bmRef_" + refId.Replace("-", "");
        }
    }
}
