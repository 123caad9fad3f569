/*
 * Persists table-of-contents settings for papers in the local PaperTOC table, with the same sync
 * bookkeeping as the citation table. Update and Delete clear IsSynced, GetUnsynced lists pending
 * rows for a customer, and MarkAsSynced or MarkSyncAttempted update a row found by
 * PaperTOCUniqueID. Every statement that uses PaperTOCUniqueID binds it through a ? placeholder.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CALDATRO.Client.Repositories
{
	public class PaperTableOfContentsRepository : IPaperTableOfContentsRepository
	{
		private IAppContext _appContext;

		public PaperTableOfContentsRepository(IAppContext context)
		{
			_appContext = context;
		}

		public PaperTableOfContents Get(int id)
		{
			string sql = "SELECT * FROM PaperTOC WHERE LocalPaperTOCID = " + id;
			var results = _appContext.DBConnection.Query<PaperTableOfContents>(sql);
			// Returns a new empty PaperTableOfContents when no row has this LocalPaperTOCID;
			// deleted rows are not filtered out.
			var p = new PaperTableOfContents();
			if (results.Any()) p = results.First();

			return p;
		}
		public PaperTableOfContents GetByPaper(int id)
		{
			string sql = "SELECT * FROM PaperTOC WHERE LocalPaperID = " + id + " AND IsDeleted = 0";
			var results = _appContext.DBConnection.Query<PaperTableOfContents>(sql);
			var p = new PaperTableOfContents();
			// Among a paper's non-deleted rows, the one with the highest LocalPaperTOCID is
			// chosen; for example, rows 4 and 9 give row 9. With no rows, an empty object is
			// returned.
			if (results.Any()) p = results.OrderByDescending(x => x.LocalPaperTOCID).First();

			return p;
		}

		public PaperTableOfContents Insert(PaperTableOfContents entity)
		{
			// Only the ten listed columns are written, so IsDeleted, IsSynced and SyncAttempted
			// take the table's defaults. Booleans become 1 or 0, and IndentOption is stored as its
			// integer value.
			string sql = "INSERT INTO PaperTOC (PaperTOCUniqueID, PaperTOCID, LocalPaperID, PaperID, IncludeHeading1, IncludeHeading2, IncludeHeading3, IncludeHeading4, IncludeHeading5, IndentOption) VALUES " +
				"(?," + entity.PaperTOCID + "," + entity.LocalPaperID + "," + entity.PaperID + "," + Convert.ToInt32(entity.IncludeHeading1) + ", " + Convert.ToInt32(entity.IncludeHeading2) + ", " + Convert.ToInt32(entity.IncludeHeading3) + ", " + Convert.ToInt32(entity.IncludeHeading4) + ", " + Convert.ToInt32(entity.IncludeHeading5) + ", " + (int)entity.IndentOption + " )";
			_appContext.DBConnection.Execute(sql, entity.PaperTOCUniqueID);
			// The largest LocalPaperTOCID in the table is taken as the new row's key.
			entity.LocalPaperTOCID = _appContext.DBConnection.ExecuteScalar<int>("SELECT MAX(LocalPaperTOCID) as LocalPaperTOCID FROM PaperTOC");

			return entity;
		}

		public void Update(PaperTableOfContents entity)
		{
			// Marks the caller's entity as unsynced before the SQL is built, so the row is written
			// with IsSynced 0 and reappears in GetUnsynced.
			entity.IsSynced = false;
			string sql = "UPDATE PaperTOC SET " +
					" PaperTOCUniqueID = ?" +
					", PaperTOCID = " + entity.PaperTOCID +
					", LocalPaperID = " + entity.LocalPaperID +
					", PaperID = " + entity.PaperID +
					", IncludeHeading1 = " + Convert.ToInt32(entity.IncludeHeading1) +
					", IncludeHeading2 = " + Convert.ToInt32(entity.IncludeHeading2) +
					", IncludeHeading3 = " + Convert.ToInt32(entity.IncludeHeading3) +
					", IncludeHeading4 = " + Convert.ToInt32(entity.IncludeHeading4) +
					", IncludeHeading5 = " + Convert.ToInt32(entity.IncludeHeading5) +
					", IndentOption = " + (int)entity.IndentOption +
					", IsDeleted = " + Convert.ToInt32(entity.IsDeleted) +
					", IsSynced = " + Convert.ToInt32(entity.IsSynced) +
					", SyncAttempted = " + Convert.ToInt32(entity.SyncAttempted) +
					" WHERE LocalPaperTOCID = " + entity.LocalPaperTOCID;

			// The single argument fills the one ? at PaperTOCUniqueID.
			_appContext.DBConnection.Execute(sql, entity.PaperTOCUniqueID);
		}

		public void Delete(int id)
		{
			// Same as update but just flag it as deleted.
			string sql = "UPDATE PaperTOC SET " +
				"IsDeleted = 1," +
				"IsSynced = 0 " +
				" WHERE LocalPaperTOCID = " + id;
			// This is a soft delete: IsDeleted 1 and IsSynced 0 keep the row visible to
			// GetUnsynced, while All() and GetByPaper skip it.
			_appContext.DBConnection.Execute(sql);
		}
		
		public List<PaperTableOfContents> All()
		{
			return All(false);
		}

		public List<PaperTableOfContents> All(bool includeDeleted = false)
		{
			string sql = "SELECT * FROM PaperTOC";

			if (!includeDeleted)
			{
				sql += " WHERE IsDeleted = 0";
			}

			var result = _appContext.DBConnection.Query<PaperTableOfContents>(sql);

			return result.ToList();
		}

		public void HardDelete(int id)
		{
			string sql = "DELETE FROM PaperTOC WHERE LocalPaperTOCID = " + id;
			_appContext.DBConnection.Execute(sql);
		}

		public List<PaperTableOfContents> GetUnsynced(int customerId)
		{
			// As with citations, the filter on p.CustomerID drops rows without a matching paper,
			// and soft-deleted rows are still returned.
			string sql = "SELECT pc.* " +
						"FROM PaperTOC pc " +
						"LEFT JOIN Paper p ON p.LocalPaperID = pc.LocalPaperID " +
						"WHERE p.CustomerID = " + customerId + " AND pc.IsSynced = 0";
			var records = _appContext.DBConnection.Query<PaperTableOfContents>(sql);
			return records.ToList<PaperTableOfContents>();
		}
		public void MarkAsSynced(string uniqueId, string newGuid)
		{
			string sql = "UPDATE PaperTOC SET IsSynced = 1, SyncAttempted=1";
			var args = new List<object>();
			if (newGuid != null && newGuid.Length > 0)
			{
				sql += ", PaperTOCUniqueID = ? ";
				args.Add(newGuid);
			}
			sql +=
				" WHERE PaperTOCUniqueID = ?";
			args.Add(uniqueId);
			// Arguments follow placeholder order: newGuid first when it is non-empty, then
			// uniqueId for the WHERE clause.
			_appContext.DBConnection.Execute(sql, args.ToArray());
		}

		public void MarkSyncAttempted(string uniqueId)
		{
			// Sets only SyncAttempted; IsSynced stays 0, so the row is still pending.
			string sql = "UPDATE PaperTOC SET SyncAttempted=1 WHERE PaperTOCUniqueID = ?";
			_appContext.DBConnection.Execute(sql, uniqueId);
		}
	}
}
