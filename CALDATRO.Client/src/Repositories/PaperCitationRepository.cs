/*
 * Persists paper citations in the local PaperCitation table and tracks which rows still need
 * syncing. Rows are keyed locally by LocalPaperCitationID and, for syncing, by the string
 * CitationUniqueID. Update and the soft deletes clear IsSynced, so edited or flagged rows show up
 * in GetUnsynced. MarkAsSynced and MarkSyncAttempted then record the outcome for a row found by
 * its unique ID, and MarkAsSynced may swap in a new one. The hard deletes remove rows without
 * leaving anything for GetUnsynced to report.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CALDATRO.Client.Repositories
{
	public class PaperCitationRepository : IPaperCitationRepository
	{
		private IAppContext _appContext;

		public PaperCitationRepository(IAppContext context)
		{
			_appContext = context;
		}

		/// <summary>
		/// Inserts a new citation record
		/// </summary>
		public Citation Insert(Citation entity)
		{
			// The two ? placeholders take CitationUniqueID and then EncryptedID, in the order they
			// are passed to Execute below; every other value is written inline.
			// LocalPaperCitationID is left out of the column list. Each string property must be
			// non-null, because Replace is called on it; a Value of it's becomes 'it''s' in the
			// SQL.
			string sql = "INSERT INTO PaperCitation (PaperCitationID, CitationUniqueID, LocalPaperID, PaperID, LocalReferenceID, ReferenceID, Value, SubsequentValue, MultiWorkValue, EncryptedID, CreatedDate, QuotationLocationType, QuotationLocationValue, QuotationLocationLabel, ChapterVerseAbbreviation, ChapterVerseChapter, ChapterVerseVerse, ClassicalWorkLocation, ClassicalPage, ClassicalVolume, ClassicalBook, ClassicalPart, ClassicalChapter, ClassicalSection, ClassicalParagraph, VersePlayPoemAct, VersePlayPoemScene, VersePlayPoemCanto, VersePlayPoemBook, VersePlayPoemPart, VersePlayPoemLine, MultiVolumeLetterNumber, MultiVolumePages, LetterFromTo, LetterDate, LetterSpecific, GreekRomanPageNumber, GreekRomanColumn, GreekRomanLine, TimeBasedMediaHoursStart, TimeBasedMediaMinutesStart, TimeBasedMediaSecondsStart, TimeBasedMediaHoursEnd, TimeBasedMediaMinutesEnd, TimeBasedMediaSecondsEnd, IsDeleted, IsSynced, SyncAttempted) VALUES("+entity.PaperCitationID.ToString()+", ?,"+ entity.LocalPaperID.ToString()+","+ entity.PaperID.ToString() + "," + entity.LocalReferenceID.ToString()+"," + entity.ReferenceID.ToString()+",'" + entity.Value.Replace("'", "''") + "','" + entity.SubsequentValue.Replace("'", "''") + "','" + entity.MultiWorkValue.Replace("'", "''") + "',?,'" + entity.CreatedDate.ToString("yyyy-MM-dd HH:mm:ss.sss") + "'," + Convert.ToInt32(entity.QuotationLocationType).ToString()+",'"+ entity.QuotationLocationValue.Replace("'", "''") + "','" + entity.QuotationLocationLabel.Replace("'", "''") + "','" + entity.ChapterVerseAbbreviation.Replace("'", "''") + "','" + entity.ChapterVerseChapter.Replace("'", "''") + "','" + entity.ChapterVerseVerse.Replace("'", "''") + "','" + entity.ClassicalWorkLocation.Replace("'", "''") + "','" + entity.ClassicalPage.Replace("'", "''") + "','" + entity.ClassicalVolume.Replace("'", "''") + "','" + entity.ClassicalBook.Replace("'", "''") + "','" + entity.ClassicalPart.Replace("'", "''") + "','" + entity.ClassicalChapter.Replace("'", "''") + "','" + entity.ClassicalSection.Replace("'", "''") + "','" + entity.ClassicalParagraph.Replace("'", "''") + "','" + entity.VersePlayPoemAct.Replace("'", "''") + "','" + entity.VersePlayPoemScene.Replace("'", "''") + "','" + entity.VersePlayPoemCanto.Replace("'", "''") + "','" + entity.VersePlayPoemBook.Replace("'", "''") + "','" + entity.VersePlayPoemPart.Replace("'", "''") + "','" + entity.VersePlayPoemLine.Replace("'", "''") + "','" + entity.MultiVolumeLetterNumber.Replace("'", "''") + "','" + entity.MultiVolumePages.Replace("'", "''") + "','" + entity.LetterFromTo.Replace("'", "''") + "','" + entity.LetterDate.Replace("'", "''") + "'," + Convert.ToInt32(entity.LetterSpecific) + ",'"+ entity.GreekRomanPageNumber.Replace("'", "''") + "','" + entity.GreekRomanColumn.Replace("'", "''") + "','" + entity.GreekRomanLine.Replace("'", "''") + "','" + entity.TimeBasedMediaHoursStart.Replace("'", "''") +"','"+ entity.TimeBasedMediaMinutesStart.Replace("'", "''") + "','" + entity.TimeBasedMediaSecondsStart.Replace("'", "''") + "','" + entity.TimeBasedMediaHoursEnd.Replace("'", "''") + "','" + entity.TimeBasedMediaMinutesEnd.Replace("'", "''") + "','" + entity.TimeBasedMediaSecondsEnd.Replace("'", "''") + "'," + Convert.ToInt32(entity.IsDeleted) + "," + Convert.ToInt32(entity.IsSynced) + "," + Convert.ToInt32(entity.SyncAttempted) + ")";

			_appContext.DBConnection.Execute(sql, entity.CitationUniqueID, entity.EncryptedID);
			// The new row's key is read back as the largest LocalPaperCitationID in the table and
			// written onto the returned entity.
			entity.LocalPaperCitationID = _appContext.DBConnection.ExecuteScalar<int>("SELECT MAX(LocalPaperCitationID) as LocalPaperCitationID FROM PaperCitation");

			return entity;
		}
		public void Update(Citation entity)
		{
			// Forcing IsSynced to false before the SQL is built marks every edited row as pending,
			// whatever the caller set, so GetUnsynced picks it up; the caller's object is changed
			// too.
			entity.IsSynced = false;

			// Unlike Insert, CitationUniqueID and EncryptedID are written inline here with their
			// quotes doubled, and every column, IsDeleted and SyncAttempted included, is
			// overwritten from the entity.
			string sql = "UPDATE PaperCitation SET " +
				" PaperCitationID = " + entity.PaperCitationID +
				", CitationUniqueID = '" + entity.CitationUniqueID.Replace("'", "''") + "'" +
				", LocalPaperID = " + entity.LocalPaperID +
				", PaperID = " + entity.PaperID +
				", LocalReferenceID = " + entity.LocalReferenceID +
				", ReferenceID = " + entity.ReferenceID +
				", Value = '" + entity.Value.Replace("'", "''") + "'" +
				", SubsequentValue = '" + entity.SubsequentValue.Replace("'", "''") + "'" +
				", MultiWorkValue = '" + entity.MultiWorkValue.Replace("'", "''") + "'" +
				", EncryptedID = '" + entity.EncryptedID.Replace("'", "''") + "'" +
				", CreatedDate = '" + entity.CreatedDate.ToString("yyyy-MM-dd HH:mm:ss.sss") + "'" +
				", QuotationLocationType = " + Convert.ToInt32(entity.QuotationLocationType).ToString() +
				", QuotationLocationValue = '" + entity.QuotationLocationValue.Replace("'", "''") + "'" +
				", QuotationLocationLabel = '" + entity.QuotationLocationLabel.Replace("'", "''") + "'" +
				", ChapterVerseAbbreviation = '" + entity.ChapterVerseAbbreviation.Replace("'", "''") + "'" +
				", ChapterVerseChapter = '" + entity.ChapterVerseChapter.Replace("'", "''") + "'" +
				", ChapterVerseVerse = '" + entity.ChapterVerseVerse.Replace("'", "''") + "'" +
				", ClassicalWorkLocation = '" + entity.ClassicalWorkLocation.Replace("'", "''") + "'" +
				", ClassicalPage = '" + entity.ClassicalPage.Replace("'", "''") + "'" +
				", ClassicalVolume = '" + entity.ClassicalVolume.Replace("'", "''") + "'" +
				", ClassicalBook = '" + entity.ClassicalBook.Replace("'", "''") + "'" +
				", ClassicalPart = '" + entity.ClassicalPart.Replace("'", "''") + "'" +
				", ClassicalChapter = '" + entity.ClassicalChapter.Replace("'", "''") + "'" +
				", ClassicalSection = '" + entity.ClassicalSection.Replace("'", "''") + "'" +
				", ClassicalParagraph = '" + entity.ClassicalParagraph.Replace("'", "''") + "'" +
				", VersePlayPoemAct = '" + entity.VersePlayPoemAct.Replace("'", "''") + "'" +
				", VersePlayPoemScene = '" + entity.VersePlayPoemScene.Replace("'", "''") + "'" +
				", VersePlayPoemCanto = '" + entity.VersePlayPoemCanto.Replace("'", "''") + "'" +
				", VersePlayPoemBook = '" + entity.VersePlayPoemBook.Replace("'", "''") + "'" +
				", VersePlayPoemPart = '" + entity.VersePlayPoemPart.Replace("'", "''") + "'" +
				", VersePlayPoemLine = '" + entity.VersePlayPoemLine.Replace("'", "''") + "'" +
				", MultiVolumeLetterNumber = '" + entity.MultiVolumeLetterNumber.Replace("'", "''") + "'" +
				", MultiVolumePages = '" + entity.MultiVolumePages.Replace("'", "''") + "'" +
				", LetterFromTo = '" + entity.LetterFromTo.Replace("'", "''") + "'" +
				", LetterDate = '" + entity.LetterDate.Replace("'", "''") + "'" +
				", LetterSpecific = " + Convert.ToInt32(entity.LetterSpecific) +
				", GreekRomanPageNumber = '" + entity.GreekRomanPageNumber.Replace("'", "''") + "'" +
				", GreekRomanColumn = '" + entity.GreekRomanColumn.Replace("'", "''") + "'" +
				", GreekRomanLine = '" + entity.GreekRomanLine.Replace("'", "''") + "'" +
				", TimeBasedMediaHoursStart = '" + entity.TimeBasedMediaHoursStart.Replace("'", "''") + "'" +
				", TimeBasedMediaMinutesStart = '" + entity.TimeBasedMediaMinutesStart.Replace("'", "''") + "'" +
				", TimeBasedMediaSecondsStart = '" + entity.TimeBasedMediaSecondsStart.Replace("'", "''") + "'" +
				", TimeBasedMediaHoursEnd = '" + entity.TimeBasedMediaHoursEnd.Replace("'", "''") + "'" +
				", TimeBasedMediaMinutesEnd = '" + entity.TimeBasedMediaMinutesEnd.Replace("'", "''") + "'" +
				", TimeBasedMediaSecondsEnd = '" + entity.TimeBasedMediaSecondsEnd.Replace("'", "''") + "'" +
				", IsDeleted = " + Convert.ToInt32(entity.IsDeleted) +
				", IsSynced = " + Convert.ToInt32(entity.IsSynced) +
				", SyncAttempted = " + Convert.ToInt32(entity.SyncAttempted) +
				" WHERE LocalPaperCitationID = " + entity.LocalPaperCitationID;

			_appContext.DBConnection.Execute(sql);
		}
		/// <summary>
		/// This is a soft delete: the row stays, IsDeleted becomes 1 and IsSynced becomes 0, so
		/// reads that filter on IsDeleted drop it while GetUnsynced still returns it.
		/// </summary>
		public void Delete(int id)
		{
			// Same as update but just flag it as deleted.
			string sql = "UPDATE PaperCitation SET " +
				"IsDeleted = 1," +
				"IsSynced = 0 " +
				" WHERE LocalPaperCitationID = " + id;
			_appContext.DBConnection.Execute(sql);
		}
		public Citation Get(int id)
		{
			string sql = "SELECT * FROM PaperCitation WHERE LocalPaperCitationID = " + id;
			var results = _appContext.DBConnection.Query<Citation>(sql);
			// With no matching row, a new empty Citation is returned instead of null; this lookup
			// does not filter on IsDeleted.
			var p = new Citation();
			if (results.Any()) p = results.First();

			return p;
		}

		public List<Citation> GetCitationsForPaper(int localPaperId)
		{
			// Returns only the non-deleted citations of the given local paper, with no ordering
			// applied.
			string sql = "SELECT * FROM PaperCitation WHERE IsDeleted =0 AND LocalPaperID = " + localPaperId;
			var result = _appContext.DBConnection.Query<Citation>(sql);

			return result.ToList();
		}

		/// <summary>
		/// Deletes all citations of the reference in a paper.
		/// </summary>
		public void DeleteByPaperAndReference(int localPaperId, int localReferenceId)
		{
			// Same as update but just flag it as deleted.
			string sql = "UPDATE PaperCitation SET " +
				"IsDeleted = 1," +
				"IsSynced = 0 " +
				" WHERE LocalPaperID = " + localPaperId + " AND LocalReferenceID = " + localReferenceId;
			// Flags every matching citation in one statement; if none match, the UPDATE simply
			// changes nothing.
			_appContext.DBConnection.Execute(sql);
		}

		/// <summary>
		/// Deletes all citations of a paper.
		/// </summary>
		public void DeleteByPaper(int localPaperId)
		{
			// Same as update but just flag it as deleted.
			string sql = "UPDATE PaperCitation SET " +
				"IsDeleted = 1," +
				"IsSynced = 0 " +
				" WHERE LocalPaperID = " + localPaperId;
			// Covers all citations of the paper, whatever their reference, and each one becomes
			// deleted and unsynced.
			_appContext.DBConnection.Execute(sql);
		}
		/// <summary>
		/// Removes the matching rows outright, so unlike DeleteByPaperAndReference, nothing is left
		/// flagged for GetUnsynced.
		/// </summary>
		public void HardDeleteByPaperAndReference(int localPaperId, int localReferenceId)
		{
			string sql = "DELETE FROM PaperCitation WHERE LocalPaperID = " + localPaperId + " AND LocalReferenceID = " + localReferenceId;
			_appContext.DBConnection.Execute(sql);
		}
		/// <summary>
		/// Physically removes one row by LocalPaperCitationID; no IsSynced flag remains for the
		/// sync to see.
		/// </summary>
		public void HardDelete(int id)
		{
			string sql = "DELETE FROM PaperCitation WHERE LocalPaperCitationID = " + id;
			_appContext.DBConnection.Execute(sql);
		}

		public List<Citation> GetUnsynced(int customerId)
		{
			// The join finds the owning paper's CustomerID. A citation whose paper row is missing
			// gets a null CustomerID and so fails the filter despite the LEFT JOIN. Soft-deleted
			// rows are included, because only IsSynced is tested.
			string sql = "SELECT pc.* " +
						"FROM PaperCitation pc " +
						"LEFT JOIN Paper p ON p.LocalPaperID = pc.LocalPaperID " +
						"WHERE p.CustomerID = " + customerId + " AND pc.IsSynced = 0";
			var records = _appContext.DBConnection.Query<Citation>(sql);
			return records.ToList<Citation>();
		}
		/// <summary>
		/// Sets IsSynced and SyncAttempted, and also replaces CitationUniqueID when newGuid is
		/// non-empty. For newGuid g and uniqueId u, the statement ends "CitationUniqueID = ? WHERE
		/// CitationUniqueID = ?" with args [g, u]. For a null or empty newGuid, only [u] is passed.
		/// </summary>
		public void MarkAsSynced(string uniqueId, string newGuid)
		{
			string sql = "UPDATE PaperCitation SET IsSynced = 1, SyncAttempted=1";
			var args = new List<object>();
			if(newGuid != null && newGuid.Length > 0)
			{
				sql += ", CitationUniqueID = ? ";
				args.Add(newGuid);
			}
			sql +=
				" WHERE CitationUniqueID = ?";
			// uniqueId is always added last, because the WHERE placeholder is always the last ? in
			// the statement.
			args.Add(uniqueId);
			_appContext.DBConnection.Execute(sql, args.ToArray());
		}

		/// <summary>
		/// Records an attempt without setting IsSynced, so the row is still returned by
		/// GetUnsynced.
		/// </summary>
		public void MarkSyncAttempted(string uniqueId)
		{
			string sql = "UPDATE PaperCitation SET SyncAttempted=1 WHERE CitationUniqueID = ?";
			_appContext.DBConnection.Execute(sql, uniqueId);
		}
		/// <summary>
		/// A call to All() with no argument binds to this overload rather than the
		/// optional-parameter one, and returns only non-deleted rows.
		/// </summary>
		public List<Citation> All()
		{
			return All(false);
		}

		/// <summary>
		/// With includeDeleted true, the WHERE clause is left off and soft-deleted rows are
		/// returned too.
		/// </summary>
		public List<Citation> All(bool includeDeleted = false)
		{
			string sql = "SELECT * FROM PaperCitation";

			if (!includeDeleted)
			{
				sql += " WHERE IsDeleted = 0";
			}

			var result = _appContext.DBConnection.Query<Citation>(sql);

			return result.ToList();
		}
	}
}
