/*
 * Keeps the local SQLite database in shape and backs it up. The Tables array lists each table as
 * its name, its key column definition and its other column definitions. SchemaCheck turns these
 * into CREATE TABLE IF NOT EXISTS statements and then adds any listed column that an existing
 * table lacks, so an existing database gains the listed columns without losing rows.
 * MakeBackupCopyOfDB and RestoreBackupCopyOfDB copy the live database to and from a single file
 * named DBPath plus ".backup".
 */
using CALDATRO.Model;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CALDATRO.Client
{
    public class DBService : BaseService
    {
        /// <summary>
        /// Type suffixes appended to column names. Numbers and text get a default, so rows that
        /// already exist when ALTER TABLE adds such a column read 0 or '' there; dates have no
        /// default and read NULL.
        /// </summary>
        private const string Int = "INTEGER DEFAULT 0";
        private const string Text = "TEXT DEFAULT ''";
        private const string Date = "DATETIME";

        /// <summary>
        /// The local schema: each table's key, then its columns as the repositories read and write them.
        /// </summary>
        private static readonly string[][] Tables = new string[][]
        {
            new string[] { "Customer", "CustomerID INTEGER PRIMARY KEY",
                "Email " + Text, "FirstName " + Text, "LastName " + Text, "Institution " + Text },
            new string[] { "CustomerSettings", "CustomerID INTEGER PRIMARY KEY",
                "DefaultFilePath " + Text },
            new string[] { "LocalInfo", "CustomerID INTEGER PRIMARY KEY",
                "LastSyncDate " + Date, "LastSupportUpdatePrompt " + Date },
            new string[] { "Paper", "LocalPaperID INTEGER PRIMARY KEY AUTOINCREMENT",
                "CustomerID " + Int, "PaperUniqueID TEXT", "PaperFormatID " + Int, "PaperFormatVersionID " + Int,
                "CreatedDate " + Date, "LastOpenDate " + Date, "Title " + Text, "StartDate " + Date, "FinalDueDate " + Date,
                "StudentName " + Text, "Institution " + Text, "RunningHead " + Text, "IsComplete " + Int, "TeacherName " + Text,
                "CourseName " + Text, "CourseNumber " + Text, "FilePath " + Text, "FileName " + Text, "CustomFileName " + Text,
                "PaperTypeID " + Int, "TitlePageDate " + Text, "CreationLocation " + Int, "CreatedInVersion " + Text,
                "CreatedOnPlatform " + Int, "CreatedOnLicenseID " + Text, "CreatedInSessionID " + Text,
                "IncludeTableOfContents " + Int, "IncludeAbstract " + Int, "IsDeleted " + Int, "IsSynced " + Int, "SyncAttempted " + Int },
            new string[] { "Reference", "LocalReferenceID INTEGER PRIMARY KEY AUTOINCREMENT",
                "ReferenceID " + Int, "ReferenceUniqueID " + Text, "CustomerID " + Int, "CreatedDate " + Date, "LastModifiedDate " + Date,
                "FormatID " + Int, "FormatVersionID " + Int, "ReferenceTypeID " + Int, "Name " + Text, "Value " + Text,
                "OrderByValue " + Text, "LegacyReferenceData " + Text, "IsPrintedOnReferencePage " + Int, "Note " + Text,
                "Annotation " + Text, "EncryptedID " + Text, "IsDeleted " + Int, "IsSynced " + Int, "SyncAttempted " + Int,
                "CreationLocation " + Int, "CreatedInVersion " + Text, "CreatedOnPlatform " + Int, "CreatedOnLicenseID " + Text,
                "CreatedInSessionID " + Text },
            new string[] { "ReferenceData", "LocalReferenceDataID INTEGER PRIMARY KEY AUTOINCREMENT",
                "ReferenceDataID " + Int, "LocalReferenceID " + Int, "ReferenceID " + Int, "ReferenceRuleID " + Int, "Value " + Text },
            new string[] { "ReferenceDataName", "LocalReferenceDataNameID INTEGER PRIMARY KEY AUTOINCREMENT",
                "ReferenceDataNameID " + Int, "LocalReferenceID " + Int, "ReferenceID " + Int, "ReferenceRuleID " + Int,
                "FirstName " + Text, "LastName " + Text, "MiddleName " + Text, "Identifier " + Text },
            new string[] { "PaperReference", "LocalPaperReferenceID INTEGER PRIMARY KEY AUTOINCREMENT",
                "PaperReferenceID " + Int, "LocalPaperID " + Int, "PaperID " + Int, "LocalReferenceID " + Int, "ReferenceID " + Int,
                "EncryptedID " + Text, "PaperReferenceUniqueID " + Text, "CreatedDate " + Date,
                "IsDeleted " + Int, "IsSynced " + Int, "SyncAttempted " + Int },
            new string[] { "PaperCitation", "LocalPaperCitationID INTEGER PRIMARY KEY AUTOINCREMENT",
                "PaperCitationID " + Int, "CitationUniqueID " + Text, "LocalPaperID " + Int, "PaperID " + Int, "LocalReferenceID " + Int,
                "ReferenceID " + Int, "Value " + Text, "SubsequentValue " + Text, "MultiWorkValue " + Text, "EncryptedID " + Text,
                "CreatedDate " + Date, "QuotationLocationType " + Int, "QuotationLocationValue " + Text, "QuotationLocationLabel " + Text,
                "ChapterVerseAbbreviation " + Text, "ChapterVerseChapter " + Text, "ChapterVerseVerse " + Text,
                "ClassicalWorkLocation " + Text, "ClassicalPage " + Text, "ClassicalVolume " + Text, "ClassicalBook " + Text,
                "ClassicalPart " + Text, "ClassicalChapter " + Text, "ClassicalSection " + Text, "ClassicalParagraph " + Text,
                "VersePlayPoemAct " + Text, "VersePlayPoemScene " + Text, "VersePlayPoemCanto " + Text, "VersePlayPoemBook " + Text,
                "VersePlayPoemPart " + Text, "VersePlayPoemLine " + Text, "MultiVolumeLetterNumber " + Text, "MultiVolumePages " + Text,
                "LetterFromTo " + Text, "LetterDate " + Text, "LetterSpecific " + Int, "GreekRomanPageNumber " + Text,
                "GreekRomanColumn " + Text, "GreekRomanLine " + Text, "TimeBasedMediaHoursStart " + Text,
                "TimeBasedMediaMinutesStart " + Text, "TimeBasedMediaSecondsStart " + Text, "TimeBasedMediaHoursEnd " + Text,
                "TimeBasedMediaMinutesEnd " + Text, "TimeBasedMediaSecondsEnd " + Text, "IsDeleted " + Int, "IsSynced " + Int,
                "SyncAttempted " + Int },
            new string[] { "PaperTOC", "LocalPaperTOCID INTEGER PRIMARY KEY AUTOINCREMENT",
                "PaperTOCUniqueID " + Text, "PaperTOCID " + Int, "LocalPaperID " + Int, "PaperID " + Int,
                "IncludeHeading1 " + Int, "IncludeHeading2 " + Int, "IncludeHeading3 " + Int, "IncludeHeading4 " + Int,
                "IncludeHeading5 " + Int, "IndentOption " + Int, "IsDeleted " + Int, "IsSynced " + Int, "SyncAttempted " + Int },
            new string[] { "NewsMessages", "LocalNewsMessageID INTEGER PRIMARY KEY AUTOINCREMENT",
                "NewsMessageID " + Int, "CustomerID " + Int, "HasBeenRead " + Int, "Title " + Text, "CreatedDate " + Date,
                "IsActive " + Int, "ExpirationDate " + Date, "MessageHTML " + Text, "PlatformID " + Int, "NewsMessageLevelID " + Int }
        };

        private IAppContext _context;

        public DBService(IAppContext context)
        {
            _context = context;
        }

        /// <summary>
        /// Creates the tables that are missing and adds the columns that a database made by an older version lacks.
        /// </summary>
        public void SchemaCheck(SQLiteConnection connection)
        {
            ClearErrors();
            _context.DebugLog.LogMessage("SchemaCheck: " + connection.DatabasePath);

            // Tables are handled in array order, and each table's creation and column check finish
            // before the next one starts.
            foreach (string[] table in Tables)
            {
                string tableName = table[0];
                // Skip(2) leaves only the ordinary columns. The key at table[1] is used only when
                // a table is created and is never checked or altered afterwards, so a change to it
                // reaches new databases only.
                List<string> columns = table.Skip(2).ToList();

                // For example, CustomerSettings gives CREATE TABLE IF NOT EXISTS CustomerSettings
                // (CustomerID INTEGER PRIMARY KEY, DefaultFilePath TEXT DEFAULT ''); a table that
                // already exists is left as it is.
                string createQuery = "CREATE TABLE IF NOT EXISTS " + tableName + " (" + table[1] + ", " + string.Join(", ", columns) + ")";
                // On a table created just now, every listed column is already present, so the
                // check below adds nothing.
                connection.Execute(createQuery);

                // Names are compared lower-cased because SQLite column names ignore case; a listed
                // column that differs from an existing one only in case is not added again.
                List<string> existingColumns = connection.GetTableInfo(tableName).Select(x => x.Name.ToLower()).ToList();
                foreach (string column in columns)
                {
                    // The name is the text before the first space, so "LastSyncDate DATETIME"
                    // gives "LastSyncDate"; each entry therefore needs a space after its name.
                    string columnName = column.Substring(0, column.IndexOf(' '));
                    // Columns are matched by name alone, so a changed type or default in the list
                    // does not alter a column that already exists.
                    if (!existingColumns.Contains(columnName.ToLower()))
                    {
                        // Adds the full definition, type and default included; columns are only
                        // added here, never dropped or renamed.
                        connection.Execute("ALTER TABLE " + tableName + " ADD COLUMN " + column);
                        _context.DebugLog.LogMessage("SchemaCheck-ColumnAdded: " + tableName + "." + columnName);
                    }
                }
            }
        }

        /// <summary>
        /// Copies the local database beside itself, before a change to a paper that may need rolling back.
        /// </summary>
        public void MakeBackupCopyOfDB()
        {
            ClearErrors();
            _context.DebugLog.LogMessage("MakeBackupCopyOfDB: " + GetBackupPath());

            // Any earlier backup is deleted first, so only the latest backup exists.
            if (_context.FileOperations.DoesFileExist(GetBackupPath()))
            {
                _context.FileOperations.DeleteFile(GetBackupPath());
            }

            // Copies the open connection's main database into the backup file.
            _context.DBConnection.Backup(GetBackupPath());
        }

        /// <summary>
        /// Copies the backup made by MakeBackupCopyOfDB over the local database.
        /// </summary>
        public void RestoreBackupCopyOfDB()
        {
            ClearErrors();
            _context.DebugLog.LogMessage("RestoreBackupCopyOfDB: " + GetBackupPath());

            // Without a backup nothing is touched and a Warning-type error is reported.
            if (!_context.FileOperations.DoesFileExist(GetBackupPath()))
            {
                AddError("No backup of the database to restore.", Enums.ErrorMessageType.Warning);
                return;
            }

            // Opens the backup as its own connection and copies it onto the file at DBPath; the
            // using block disposes that connection once the copy ends.
            using (SQLiteConnection backup = new SQLiteConnection(GetBackupPath(), false))
            {
                backup.Backup(_context.DBPath);
            }
        }

        private string GetBackupPath()
        {
            // The backup lives beside the database, so "app.db" gives "app.db.backup".
            return _context.DBPath + ".backup";
        }
    }
}
