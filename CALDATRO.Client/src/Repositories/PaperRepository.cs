/*
 * Persists papers in the local database and tracks which ones still need to reach the server.
 * Update and Delete clear IsSynced, and GetUnsynced collects those rows. MarkAsSynced or
 * MarkSyncAttempted then record the outcome, keyed by PaperUniqueID. Deletion is normally soft and
 * the list queries hide such rows unless asked, while HardDelete removes the row outright. Reads
 * alias PaperTypeID and TeacherName to PaperType and Teacher so rows map onto those Paper
 * properties.
 */
using System.Collections.Generic;
using System.Linq;
using System;

namespace CALDATRO.Client.Repositories
{
    public class PaperRepository : IPaperRepository
    {
        private IAppContext _appContext;

        public PaperRepository(IAppContext context)
        {
            _appContext = context;
        }

        public Paper Get(int id)
        {
            // Looks up by the local key, not PaperUniqueID; a miss yields a new empty Paper, not
            // null.
            string findById = "SELECT *, PaperTypeID as PaperType, TeacherName as Teacher FROM Paper WHERE LocalPaperID = " + id;

            var results = _appContext.DBConnection.Query<Paper>(findById);
            var item = new Paper();
            if (results.Any())
            {
                item = results.First();
            }

            return item;
        }

        /// <summary>
        /// Blank optional text fields are first set to empty strings on the caller's object, which
        /// keeps them non-null for the Replace calls in Update. Values go in as positional
        /// parameters, so the args array must follow the column list exactly: 31 columns, 31
        /// placeholders, 31 values.
        /// </summary>
        public Paper Insert(Paper entity)
        {
            //Sqlite Insert
            entity.Institution = string.IsNullOrEmpty(entity.Institution) ? "" : entity.Institution;
            entity.Teacher = string.IsNullOrEmpty(entity.Teacher) ? "" : entity.Teacher;
            entity.CourseName = string.IsNullOrEmpty(entity.CourseName) ? "" : entity.CourseName;
            entity.CourseNumber = string.IsNullOrEmpty(entity.CourseNumber) ? "" : entity.CourseNumber;
            entity.TitlePageDate = string.IsNullOrEmpty(entity.TitlePageDate) ? "" : entity.TitlePageDate;

            string insert = "INSERT INTO Paper (CustomerID, PaperUniqueID, PaperFormatID, PaperFormatVersionID, CreatedDate, LastOpenDate, Title, StartDate, FinalDueDate, StudentName, Institution, RunningHead, IsComplete, TeacherName, CourseName, CourseNumber, FilePath, FileName, CustomFileName, PaperTypeID, TitlePageDate, CreationLocation, CreatedInVersion, CreatedOnPlatform, CreatedOnLicenseID, CreatedInSessionID, IncludeTableOfContents, IncludeAbstract, IsDeleted, IsSynced, SyncAttempted) " +
                "VALUES (?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?)";

            // Dates are stored as formatted text, and booleans and the type, location and platform
            // values as integers through Convert.ToInt32, e.g. true becomes 1.
            var args = new object[]
            {
                entity.CustomerID,
                entity.PaperUniqueID,
                entity.PaperFormatID,
                entity.PaperFormatVersionID,
                entity.CreatedDate.ToString("yyyy-MM-dd HH:mm:ss.sss"),
                entity.LastOpenDate.ToString("yyyy-MM-dd HH:mm:ss.sss"),
                entity.Title,
                entity.StartDate.ToString("yyyy-MM-dd HH:mm:ss.sss"),
                entity.FinalDueDate.ToString("yyyy-MM-dd HH:mm:ss.sss"),
                entity.StudentName,
                entity.Institution,
                entity.RunningHead,
                Convert.ToInt32(entity.IsComplete),
                entity.Teacher,
                entity.CourseName,
                entity.CourseNumber,
                entity.FilePath,
                entity.FileName,
                entity.CustomFileName,
                Convert.ToInt32(entity.PaperType),
                entity.TitlePageDate,
                Convert.ToInt32(entity.CreationLocation),
                entity.CreatedInVersion,
                Convert.ToInt32(entity.CreatedOnPlatform),
                entity.CreatedOnLicenseID,
                entity.CreatedInSessionID,
                Convert.ToInt32(entity.IncludeTableOfContents),
                Convert.ToInt32(entity.IncludeAbstract),
                Convert.ToInt32(entity.IsDeleted),
                Convert.ToInt32(entity.IsSynced),
                Convert.ToInt32(entity.SyncAttempted)
            };

            _appContext.DBConnection.Execute(insert, args);

            // We must now use our app data to retrieve the id
            entity.LocalPaperID = _appContext.DBConnection.ExecuteScalar<int>("SELECT MAX(LocalPaperID) as LocalPaperID FROM Paper");

            // The returned entity is the caller's object, now carrying the normalized text fields
            // and the id read back as the table's highest LocalPaperID. That id is the inserted
            // row's as long as it received the largest value.
            return entity;
        }

        /// <summary>
        /// Every update clears IsSynced on both the caller's object and the row, so the paper shows
        /// up in GetUnsynced. CustomerID, PaperUniqueID and the creation fields keep their stored
        /// values, and any null text field throws when Replace is called on it.
        /// </summary>
        public void Update(Paper entity)
        {
            //Update paper
            entity.IsSynced = false;
            string update = "UPDATE Paper SET " +
                "PaperFormatID = " + entity.PaperFormatID +
                ", PaperFormatVersionID = " + entity.PaperFormatVersionID +
                ", CreatedDate = '" + entity.CreatedDate.ToString("yyyy-MM-dd HH:mm:ss.sss") + "'" +
                ", LastOpenDate = '" + entity.LastOpenDate.ToString("yyyy-MM-dd HH:mm:ss.sss") + "'" +
                ", Title = '" + entity.Title.Replace("'", "''") + "'" +
                ", StartDate = '" + entity.StartDate.ToString("yyyy-MM-dd HH:mm:ss.sss") + "'" +
                ", FinalDueDate = '" + entity.FinalDueDate.ToString("yyyy-MM-dd HH:mm:ss.sss") + "'" +
                ", StudentName = '" + entity.StudentName.Replace("'", "''") + "'" +
                ", Institution = '" + entity.Institution.Replace("'", "''") + "'" +
                ", RunningHead = '" + entity.RunningHead.Replace("'", "''") + "'" +
                ", IsComplete = " + Convert.ToInt32(entity.IsComplete) +
                ", TeacherName = '" + entity.Teacher.Replace("'", "''") + "'" +
                ", CourseName = '" + entity.CourseName.Replace("'", "''") + "'" +
                ", CourseNumber = '" + entity.CourseNumber.Replace("'", "''") + "', " +
                " FileName = '" + entity.FileName.Replace("'", "''") + "', " +
                " CustomFileName = '" + entity.CustomFileName.Replace("'", "''") + "', " +
                " FilePath = '" + entity.FilePath.Replace("'", "''") + "', " +
                " TitlePageDate = '" + entity.TitlePageDate.Replace("'", "''") + "', " +
                " PaperTypeID = " + Convert.ToInt32(entity.PaperType) + ", " +
                " IncludeTableOfContents = " + Convert.ToInt32(entity.IncludeTableOfContents) + ", " +
                 "IncludeAbstract = " + Convert.ToInt32(entity.IncludeAbstract) + ", " +
                 "IsDeleted = " + Convert.ToInt32(entity.IsDeleted) + ", " +
                 "IsSynced = " + Convert.ToInt32(entity.IsSynced) + ", " +
                 "SyncAttempted = " + Convert.ToInt32(entity.SyncAttempted) + " " +
                " WHERE LocalPaperID = " + entity.LocalPaperID;

            _appContext.DBConnection.Execute(update);
        }

        public void Delete(int id)
        {
            // Soft delete: the row stays so a later sync can send the deletion. Clearing IsSynced
            // puts it into GetUnsynced, which does not filter on IsDeleted.
            string del = "UPDATE Paper SET IsDeleted = 1, IsSynced = 0 WHERE LocalPaperID = " + id;
            _appContext.DBConnection.Execute(del);
        }

        public List<Paper> All(int customerId)
        {
            bool includeDeleted = false;
            // Passing a bool variable selects the All(bool) overload; the customer filter is then
            // applied in memory over every non-deleted paper.
            var all = All(includeDeleted);
            return all.Where(x => x.CustomerID == customerId).ToList();
        }

        /// <summary>
        /// Touches only LastOpenDate and leaves IsSynced alone, so opening a paper does not queue
        /// it for sync.
        /// </summary>
        public void MarkPaperOpened(int id, DateTime openDate)
        {
            //Update paper
            string update = "UPDATE Paper SET " +
                " LastOpenDate = '" + openDate.ToString("yyyy-MM-dd HH:mm:ss.sss") + "'" +
                " WHERE LocalPaperID = " + id;

            _appContext.DBConnection.Execute(update);
        }

        public void HardDelete(int id)
        {
            // Removes the row itself; unlike Delete, nothing remains for a later sync to report.
            string del = "DELETE FROM Paper WHERE LocalPaperID = " + id;
            _appContext.DBConnection.Execute(del);
        }

        /// <summary>
        /// A call with no argument resolves here and returns only papers with IsDeleted = 0, for
        /// every customer.
        /// </summary>
        public List<Paper> All(bool includeDeleted = false)
        {
            string query = "SELECT *, PaperTypeID as PaperType, TeacherName as Teacher FROM Paper";

            if (!includeDeleted)
            {
                query += " WHERE IsDeleted = 0";
            }

            var results = _appContext.DBConnection.Query<Paper>(query);
            var items = results.ToList();

            return items;
        }

        public List<Paper> GetUnsynced(int customerId)
        {
            // Deleted rows are not excluded, so soft deletes are returned for syncing. The
            // customer filter runs in memory after all unsynced rows are loaded.
            string query = "SELECT p.*, p.PaperTypeID as PaperType, p.TeacherName as Teacher FROM Paper p WHERE p.IsSynced = 0";

            var results = _appContext.DBConnection.Query<Paper>(query);
            var items = results.ToList();

            return items.Where(x => x.CustomerID == customerId).ToList();
        }

        public List<Paper> GetPapersByReference(int localReferenceId)
        {
            // The WHERE conditions on pr drop papers with no link row, so only papers linked to
            // the reference remain, and both the paper and the link must be undeleted. A paper
            // linked by two undeleted rows appears twice.
            string query = "SELECT p.*, p.PaperTypeID as PaperType, p.TeacherName as Teacher " +
                                       "FROM Paper p " +
                                       "LEFT JOIN PaperReference pr on p.LocalPaperID = pr.LocalPaperID " +
                                       "WHERE pr.LocalReferenceID = " + localReferenceId + " AND pr.IsDeleted = 0 AND p.IsDeleted = 0";

            var results = _appContext.DBConnection.Query<Paper>(query);
            var items = results.ToList();

            return items;
        }

        public void MarkAsSynced(string uniqueId, string newGuid)
        {
            // Example: MarkAsSynced("a", "b") sets IsSynced = 1, SyncAttempted=1, PaperUniqueID =
            // ? WHERE PaperUniqueID = ? with args b then a, so the row found by its old id takes
            // the new one. With a null or empty newGuid only the flags change and the args hold
            // just a.
            string updateQuery = "UPDATE Paper SET IsSynced = 1, SyncAttempted=1";
            var args = new List<object>();

            if (newGuid != null && newGuid.Length > 0)
            {
                updateQuery += ", PaperUniqueID = ? ";
                args.Add(newGuid);
            }

            updateQuery += " WHERE PaperUniqueID = ?";
            args.Add(uniqueId);
            _appContext.DBConnection.Execute(updateQuery, args.ToArray());
        }

        public void MarkSyncAttempted(string uniqueId)
        {
            // Records an attempt without touching IsSynced, so the paper stays in GetUnsynced.
            string updateQuery = "UPDATE Paper SET SyncAttempted=1 WHERE PaperUniqueID = ?";
            _appContext.DBConnection.Execute(updateQuery, uniqueId);
        }
    }
}
