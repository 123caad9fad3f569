/*
 * Keeps the local SQLite links between papers and references in the PaperReference table, together
 * with the IsSynced and SyncAttempted flags that a sync step reads and sets. Insert writes a row
 * and reads back its local id. Update and both Delete methods clear IsSynced, so the change shows
 * up again in GetUnsynced. Soft deletes only set IsDeleted, while HardDelete removes rows
 * outright. After an upload, MarkAsSynced or MarkSyncAttempted is called with the row's
 * PaperReferenceUniqueID.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Net.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System.Linq.Expressions;
using CALDATRO.Model;
using SQLite;

namespace CALDATRO.Client.Repositories
{
	public class PaperReferenceRepository : IPaperReferenceRepository
	{
		private IAppContext _appContext;

		public PaperReferenceRepository (IAppContext context)
		{
			_appContext = context;
		}

		public Reference Insert (Reference entity)
		{
			// CreatedDate is filled from AddedToPaperDate. EncryptedID and PaperReferenceUniqueID
			// are bound to the two ? placeholders in that order, which must match the argument
			// order passed to Execute below.
			var query = "INSERT INTO PaperReference (" +
			            "PaperReferenceID, " +
						"LocalPaperID, " +
						"PaperID, " +
						"LocalReferenceID, " +
						"ReferenceID, " +
						"EncryptedID, " +
			            "PaperReferenceUniqueID, " +
			            "CreatedDate) VALUES (" +
			            entity.PaperReferenceID + "," +
						entity.LocalPaperID + "," +
						entity.PaperID + "," +
						entity.LocalReferenceID + "," +
						entity.ReferenceID +
			            ",?" +
						",?" +
			            ",'" + entity.AddedToPaperDate.ToString ("yyyy-MM-dd HH:mm:ss.sss") + "')";
			_appContext.DBConnection.Execute (query, entity.EncryptedID, entity.PaperReferenceUniqueID);
			// The largest LocalPaperReferenceID in the table is taken as the id of the row just
			// inserted and stored on the entity, so a later Update can find the row.
			entity.LocalPaperReferenceID = _appContext.DBConnection.ExecuteScalar<int> ("SELECT MAX(LocalPaperReferenceID) as LocalPaperReferenceID FROM PaperReference");
			return entity;
		}

		public void Update (Reference entity)
		{
			// Any edit marks the link as unsynced on both the entity and the row, whatever
			// IsSynced value the caller passed in.
			entity.IsSynced = false;
			var query = "UPDATE PaperReference SET " +
			            " PaperReferenceID = " + entity.PaperReferenceID +
						", LocalPaperID = " + entity.LocalPaperID +
						", PaperID = " + entity.PaperID +
						", ReferenceID = " + entity.ReferenceID +
						", LocalReferenceID = " + entity.LocalReferenceID +
						", EncryptedID = '" + entity.EncryptedID.Replace("'", "''") +
			            "', CreatedDate = '" + entity.CreatedDate.ToString ("yyyy-MM-dd HH:mm:ss.sss") +
						"', PaperReferenceUniqueID = '" + entity.PaperReferenceUniqueID.Replace ("'", "''") +
			            "', IsDeleted = " + Convert.ToInt32 (entity.IsDeleted) +
						", IsSynced = " + Convert.ToInt32(entity.IsSynced) +
						", SyncAttempted = " + Convert.ToInt32(entity.SyncAttempted) +
						" " +
			            " WHERE LocalPaperReferenceID = " + entity.LocalPaperReferenceID;
			// The row is found by LocalPaperReferenceID, so the entity must carry the local id set
			// by Insert or read from the table.
			_appContext.DBConnection.Execute (query);

		}

		public void Delete (int localPaperId, int localReferenceId)
		{
			// This is a soft delete. The row stays in the table with IsDeleted = 1 and IsSynced =
			// 0, so GetUnsynced still returns it and the deletion can be sent on.
			var query = "UPDATE PaperReference SET IsDeleted = 1, IsSynced = 0 WHERE LocalPaperID = " + localPaperId + " AND LocalReferenceID = " + localReferenceId;
			_appContext.DBConnection.Execute (query);
		}

		public void DeleteByPaper (int localPaperId)
		{
			// Soft-deletes every link of one paper at once, in the same way as Delete.
			var query = "UPDATE PaperReference SET IsDeleted = 1, IsSynced = 0 WHERE LocalPaperID = " + localPaperId;
			_appContext.DBConnection.Execute (query);
		}
			
		public List<Reference> GetReferencesForPaper (int localPaperId)
		{
			// The LEFT JOIN adds the Reference columns to each link row. A link whose reference
			// row is missing is still returned, with those columns null.
			var query = "SELECT * FROM PaperReference pr LEFT JOIN Reference r ON r.LocalReferenceID = pr.LocalReferenceID WHERE pr.IsDeleted = 0 AND pr.LocalPaperID = " + localPaperId;
			return _appContext.DBConnection.Query<Reference>(query).ToList();
		}

		public Reference GetByPaperAndReference (int localPaperId, int localReferenceId)
		{
			var query = "SELECT * FROM PaperReference WHERE IsDeleted = 0 AND LocalPaperID = " + localPaperId + " AND LocalReferenceID = " + localReferenceId;
			// When no live link exists, a new default Reference is returned instead of null.
			var results = _appContext.DBConnection.Query<Reference>(query);
			var reference = new Reference ();
			if (results.Any ()) {
				reference = results.First ();
			}

			return reference;
		}

		public void HardDelete (int localPaperId, int localReferenceId)
		{
			// Removes the rows physically, so unlike Delete nothing remains for GetUnsynced to
			// report.
			var query = "DELETE FROM PaperReference WHERE LocalPaperID = " + localPaperId + " AND LocalReferenceID = " + localReferenceId;
			_appContext.DBConnection.Execute (query);
		}

		public List<Reference> GetUnsynced (int customerId)
		{
			// Filtering on p.CustomerID drops any link whose paper row is missing, because the
			// joined value is then null. Soft-deleted links are not excluded, so deletions are
			// included in the unsynced set.
			var query = "SELECT pr.* " +
				" FROM PaperReference pr" +
				" LEFT JOIN Paper p ON p.LocalPaperID = pr.LocalPaperID" +
				" WHERE p.CustomerID = " + customerId + " AND pr.IsSynced = 0";
			return _appContext.DBConnection.Query<Reference>(query).ToList();
		}

		public void MarkAsSynced (string uniqueId, string newGuid)
		{
			// Both flags are set. With newGuid "b" and uniqueId "a", the statement becomes SET
			// ..., PaperReferenceUniqueID = ? WHERE PaperReferenceUniqueID = ? with arguments
			// ["b", "a"]. With a null or empty newGuid, the id is kept and only "a" is bound.
			var query = "UPDATE PaperReference SET IsSynced = 1, SyncAttempted=1";
			var args = new List<object> ();
			if (newGuid != null && newGuid.Length > 0) {
				query += ", PaperReferenceUniqueID = ? ";
				args.Add (newGuid);
			}

			query += " WHERE PaperReferenceUniqueID = ?";
			args.Add (uniqueId);
			_appContext.DBConnection.Execute (query, args.ToArray ());
		}

		public void MarkSyncAttempted(string uniqueId) {
			// Only SyncAttempted is set. IsSynced stays 0, so the row keeps appearing in
			// GetUnsynced.
			var query = "UPDATE PaperReference SET SyncAttempted=1 WHERE PaperReferenceUniqueID = ?";
			_appContext.DBConnection.Execute (query, uniqueId);
		}

		/// <summary>
		/// The parameterless form excludes soft-deleted rows.
		/// </summary>
		public List<Reference> All() {
			return All (false);
		}

		public List<Reference> All (bool includeDeleted = false)
		{
			var query = "SELECT * FROM PaperReference";

			// Passing true also returns rows with IsDeleted = 1.
			if (!includeDeleted) {
				query += " WHERE IsDeleted = 0";
			}

			return _appContext.DBConnection.Query<Reference>(query).ToList();
		}
	}
}
