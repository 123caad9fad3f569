/*
 * Stores Reference records and their two kinds of child rows, ReferenceData and ReferenceDataName,
 * in a local SQLite database reached through the app context's DBConnection. Writes build SQL text
 * by concatenation, doubling single quotes, and then read back each new row's local key as the
 * largest one in its table. Reads load the parent rows first and then attach child rows by
 * matching LocalReferenceID. Child rows are never edited in place: Update deletes and reinserts
 * them, and HardDelete removes them before the parent. Delete only flags a row and clears
 * IsSynced, so GetUnsynced keeps returning it until MarkAsSynced sets the sync flags by unique id.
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
	public class ReferenceRepository : IReferenceRepository
	{
		/// <summary>
		/// Supplies the database connection for every query and, in GetRecentlyUsedReferenceTypes,
		/// the licensed customer id.
		/// </summary>
		private IAppContext _appContext;

		public ReferenceRepository (IAppContext context)
		{
			_appContext = context;
		}

		/// <summary>
		/// Looks a reference up by its local key. When no Reference row matches, an empty Reference
		/// is still returned, and its child lists are still queried with the same id.
		/// </summary>
		public Reference Get (int id)
		{
			var query = "SELECT * FROM Reference WHERE LocalReferenceID = " + id;
			var results = _appContext.DBConnection.Query<Reference>(query);

			var reference = new Reference ();
			if (results.Any ()) {
				reference = results.First ();
			}

			query = "SELECT * FROM ReferenceData WHERE LocalReferenceID = " + id;
			reference.RuleData = _appContext.DBConnection.Query<ReferenceRuleData>(query).ToList();

			query = "SELECT * FROM ReferenceDataName WHERE LocalReferenceID = " + id;
			reference.RuleDataName = _appContext.DBConnection.Query<ReferenceRuleDataName>(query).ToList();

			return reference;
		}

		/// <summary>
		/// Every string property that goes through Replace must be non-null, or building the query
		/// throws before anything is written. Boolean columns are stored as 0 or 1 through
		/// Convert.ToInt32.
		/// </summary>
		public Reference Insert (Reference entity)
		{
			var query = "INSERT INTO Reference (" +
			            "ReferenceID, " +
			            "ReferenceUniqueID, " +
			            "CustomerID, " +
			            "CreatedDate, " +
			            "LastModifiedDate, " +
			            "FormatID, " +
			            "FormatVersionID, " +
			            "ReferenceTypeID, " +
			            "Name, " +
			            "Value, " +
			            "OrderByValue, " +
			            "LegacyReferenceData, " +
			            "IsPrintedOnReferencePage, " +
			            "Note, " +
			            "Annotation, " +
			            "EncryptedID, " +
			            "IsDeleted, " +
			            "IsSynced, " +
			            "SyncAttempted, " +
						"CreationLocation, " +
						"CreatedInVersion, " +
						"CreatedOnPlatform, " +
						"CreatedOnLicenseID, " +
						"CreatedInSessionID) VALUES (" +
			            entity.ReferenceID + ",'" +
			            entity.ReferenceUniqueID + "'," +
			            entity.CustomerID + ",'" +
			            entity.CreatedDate.ToString ("yyyy-MM-dd HH:mm:ss.sss") + "','" +
			            entity.LastModifiedDate.ToString ("yyyy-MM-dd HH:mm:ss.sss") + "'," +
			            entity.FormatID + "," +
			            entity.FormatVersionID + "," +
			            entity.ReferenceTypeID + ",'" +
			            entity.Name.Replace ("'", "''") + "','" +
			            entity.Value.Replace ("'", "''") + "','" +
			            entity.OrderByValue.Replace ("'", "''") + "','" +
			            entity.LegacyReferenceData.Replace ("'", "''") + "'," +
			            Convert.ToInt32(entity.PrintOnReferencePage) + ",'" +
			            entity.Note.Replace("'", "''") + "','" +
			            entity.Annotation.Replace("'", "''") + "','" +
			            entity.EncryptedID.Replace("'", "''") + "'," +
			            Convert.ToInt32(entity.IsDeleted) + "," +
			            Convert.ToInt32(entity.IsSynced) + "," +
						Convert.ToInt32(entity.SyncAttempted) + ", " +
						Convert.ToInt32(entity.CreationLocation) + ",'" +
						entity.CreatedInVersion.Replace("'", "''") + "'," +
						Convert.ToInt32(entity.CreatedOnPlatform) + ",'" +
						entity.CreatedOnLicenseID.Replace("'", "''") + "','" +
						entity.CreatedInSessionID.Replace("'", "''") + "')";
			_appContext.DBConnection.Execute (query);
			// The new row's local key is taken as the highest LocalReferenceID in the table. Child
			// rows below depend on it, so this read must come before the loops.
			entity.LocalReferenceID = _appContext.DBConnection.ExecuteScalar<int> ("SELECT MAX(LocalReferenceID) as LocalReferenceID FROM Reference");

			// Each child row is linked to the parent through the key just read. Its own new local
			// key is then written back onto the object in the same way.
			foreach (ReferenceRuleData referenceData in entity.RuleData) {
				query = "INSERT INTO ReferenceData (" +
				        "ReferenceDataID, " +
				        "LocalReferenceID, " +
				        "ReferenceID, " +
				        "ReferenceRuleID, " +
				        "Value)" +
				        "VALUES (" +
				        referenceData.ReferenceDataID + "," +
				        entity.LocalReferenceID + "," +
				        entity.ReferenceID + "," +
				        referenceData.ReferenceRuleID + ",'" +
				        referenceData.Value.Replace("'", "''") + "')";
				_appContext.DBConnection.Execute (query);
				referenceData.LocalReferenceDataID = _appContext.DBConnection.ExecuteScalar<int> ("SELECT MAX(LocalReferenceDataID) as LocalReferenceDataID FROM ReferenceData");
			}

			foreach (ReferenceRuleDataName referenceData in entity.RuleDataName) {
				query = "INSERT INTO ReferenceDataName (" +
				        "ReferenceDataNameID, " +
				        "LocalReferenceID, " +
				        "ReferenceID, " +
				        "ReferenceRuleID, " +
				        "FirstName, " +
						"LastName, " +
						"MiddleName, " +
						"Identifier)" +
				        "VALUES (" +
				        referenceData.ReferenceDataNameID + "," +
				        entity.LocalReferenceID + "," +
				        entity.ReferenceID + "," +
				        referenceData.ReferenceRuleID + ",'" +
				        referenceData.FirstName.Replace("'", "''") + "','" +
						referenceData.LastName.Replace ("'", "''") + "','" +
						referenceData.MiddleName.Replace ("'", "''") + "','" +
						referenceData.Identifier.Replace ("'", "''") +
						"')";
				_appContext.DBConnection.Execute (query);
				referenceData.LocalReferenceDataNameID = _appContext.DBConnection.ExecuteScalar<int> ("SELECT MAX(LocalReferenceDataNameID) as LocalReferenceDataNameID FROM ReferenceDataName");
			}

			return entity;
		}

		/// <summary>
		/// Rewrites the parent's editable columns in place. CustomerID, CreatedDate and the
		/// creation columns are not in the SET list, so they keep their stored values.
		/// </summary>
		public void Update (Reference entity)
		{
			var query = "UPDATE Reference SET " +
			            " ReferenceID = " + entity.ReferenceID +
			            ", ReferenceUniqueID = '" + entity.ReferenceUniqueID.Replace ("'", "''") +
			            "', LastModifiedDate = '" + entity.LastModifiedDate.ToString ("yyyy-MM-dd HH:mm:ss.sss") +
			            "', FormatID = " + entity.FormatID +
			            ", FormatVersionID = " + entity.FormatVersionID +
			            ", ReferenceTypeID = " + entity.ReferenceTypeID +
			            ", Name = '" + entity.Name.Replace ("'", "''") +
			            "', Value = '" + entity.Value.Replace ("'", "''") +
			            "', OrderByValue = '" + entity.OrderByValue.Replace ("'", "''") +
			            "', LegacyReferenceData = '" + entity.LegacyReferenceData.Replace ("'", "''") +
			            "', IsPrintedOnReferencePage = " + Convert.ToInt32(entity.PrintOnReferencePage) +
			            ", Note = '" + entity.Note.Replace("'", "''") +
			            "', Annotation = '" + entity.Annotation.Replace("'", "''") +
			            "', EncryptedID = '" + entity.EncryptedID.Replace("'", "''") +
			            "', IsDeleted = " + Convert.ToInt32(entity.IsDeleted) +
			            ", IsSynced = " + Convert.ToInt32(entity.IsSynced) +
			            ", SyncAttempted = " + Convert.ToInt32(entity.SyncAttempted) +
			            " " +
			            " WHERE LocalReferenceID = " + entity.LocalReferenceID;
			_appContext.DBConnection.Execute (query);

			// Child rows are replaced rather than matched. All existing ReferenceData rows for
			// this reference are deleted, and each item in RuleData is inserted again, which gives
			// each one a new LocalReferenceDataID.
			query = "DELETE FROM ReferenceData WHERE LocalReferenceID = " + entity.LocalReferenceID;
			_appContext.DBConnection.Execute (query);

			foreach(ReferenceRuleData referenceData in entity.RuleData) {
				query = "INSERT INTO ReferenceData (" +
				        "ReferenceDataID, " +
				        "LocalReferenceID, " +
				        "ReferenceID, " +
				        "ReferenceRuleID, " +
				        "Value)" +
				        "VALUES (" +
				        referenceData.ReferenceDataID + "," +
				        entity.LocalReferenceID + "," +
				        entity.ReferenceID + "," +
				        referenceData.ReferenceRuleID + ",'" +
				        referenceData.Value.Replace("'", "''") + "')";
				_appContext.DBConnection.Execute (query);
				referenceData.LocalReferenceDataID = _appContext.DBConnection.ExecuteScalar<int> ("SELECT MAX(LocalReferenceDataID) as LocalReferenceDataID FROM ReferenceData");
			}

			// Same delete-and-reinsert step for the name rows. After Update returns, each item in
			// RuleDataName carries its new LocalReferenceDataNameID.
			query = "DELETE FROM ReferenceDataName WHERE LocalReferenceID = " + entity.LocalReferenceID;
			_appContext.DBConnection.Execute (query);

			foreach (ReferenceRuleDataName referenceData in entity.RuleDataName) {
				query = "INSERT INTO ReferenceDataName (" +
				        "ReferenceDataNameID, " +
				        "LocalReferenceID, " +
				        "ReferenceID, " +
				        "ReferenceRuleID, " +
				        "FirstName, " +
						"LastName, " +
						"MiddleName, " +
						"Identifier)" +
				        "VALUES (" +
				        referenceData.ReferenceDataNameID +"," +
				        entity.LocalReferenceID + "," +
				        entity.ReferenceID + "," +
				        referenceData.ReferenceRuleID + ",'" +
				        referenceData.FirstName.Replace("'", "''") + "','" +
						referenceData.LastName.Replace("'", "''") + "','" +
						referenceData.MiddleName.Replace("'", "''") + "','" +
						referenceData.Identifier.Replace("'", "''") +
						"')";
				_appContext.DBConnection.Execute (query);
				referenceData.LocalReferenceDataNameID = _appContext.DBConnection.ExecuteScalar<int> ("SELECT MAX(LocalReferenceDataNameID) as LocalReferenceDataNameID FROM ReferenceDataName");
			}

		}

		/// <summary>
		/// Soft delete: the row stays in the table. Clearing IsSynced makes it show up in
		/// GetUnsynced again.
		/// </summary>
		public void Delete (int id)
		{
			var query = " UPDATE Reference SET IsDeleted = 1, IsSynced = 0 WHERE LocalReferenceID = " + id;
			_appContext.DBConnection.Execute (query);
		}

		/// <summary>
		/// Filters by customer in memory after the full load. The call resolves to the bool
		/// overload, so deleted rows are left out and duplicates are removed first.
		/// </summary>
		public List<Reference> All (int customerId)
		{
			var references = All (false);

			return references.Where (x => x.CustomerID == customerId).ToList ();

		}
		/// <summary>
		/// Returns one partly filled Reference per ReferenceTypeID for the licensed customer and
		/// the given format version. Only ReferenceTypeID and the latest CreatedDate are set, and
		/// rows are ordered newest first.
		/// </summary>
		public List<Reference> GetRecentlyUsedReferenceTypes (int formatVersionId)
		{
			var query = "SELECT ReferenceTypeID, MAX(CreatedDate) as CreatedDate FROM Reference WHERE CustomerID = " + _appContext.License.CustomerID + " AND FormatVersionID = " + formatVersionId + " GROUP BY ReferenceTypeID ORDER BY MAX(CreatedDate) DESC";
			return _appContext.DBConnection.Query<Reference> (query).ToList ();
		}

		/// <summary>
		/// Deletes the child rows before the parent, so no ReferenceData or ReferenceDataName rows
		/// are left pointing at a removed LocalReferenceID.
		/// </summary>
		public void HardDelete (int id)
		{
			var query = " DELETE FROM ReferenceData WHERE LocalReferenceID = " + id;
			_appContext.DBConnection.Execute (query);
			query = " DELETE FROM ReferenceDataName WHERE LocalReferenceID = " + id;
			_appContext.DBConnection.Execute (query);
			query = " DELETE FROM Reference WHERE LocalReferenceID = " + id;
			_appContext.DBConnection.Execute (query);
		}

		public List<Reference> All (bool includeDeleted = false)
		{
			// A reference may be linked to several papers, so the subquery keeps only the highest
			// LocalPaperID per reference. COALESCE gives 0 to references with no PaperReference
			// row.
			var query = "SELECT r.*, COALESCE(pr.LocalPaperID, 0) as LocalPaperID " +
				" FROM Reference r " +
				" LEFT JOIN (" +
				" SELECT LocalReferenceID, MAX(LocalPaperID) as LocalPaperID FROM PaperReference" +
				" GROUP BY LocalReferenceID) pr ON r.LocalReferenceID = pr.LocalReferenceID";
			
			var references = _appContext.DBConnection.Query<Reference>(query).ToList();

			if (!includeDeleted) {
				references = references.Where (x => x.IsDeleted == false).ToList ();
			}

			// Runs after the deleted filter, so only non-deleted rows can be the copy that is
			// kept.
			references = RemoveDuplicates(references);

			// Both child tables are read whole, once each, and then matched to references in
			// memory instead of being queried per reference.
			query = "SELECT * FROM ReferenceData";
			var referenceRuleDatas = _appContext.DBConnection.Query<ReferenceRuleData>(query).ToList();

			query = "SELECT * FROM ReferenceDataName";
			var referenceRuleDataNames = _appContext.DBConnection.Query<ReferenceRuleDataName>(query).ToList();

			// Each reference is compared against every child row, so the work grows with
			// references times child rows. A child row whose LocalReferenceID matches no reference
			// in the list is simply not attached.
			foreach (var reference in references) {
				for (int i = 0; i < referenceRuleDatas.Count; ++i) {
					var referenceRuleData = referenceRuleDatas [i];
					if (referenceRuleData != null && referenceRuleData.LocalReferenceID == reference.LocalReferenceID) {
						reference.RuleData.Add (referenceRuleData);
					}
				}

				for(int i = 0; i < referenceRuleDataNames.Count; ++i) {
					var referenceRuleDataName = referenceRuleDataNames [i];
					if (referenceRuleDataName != null && referenceRuleDataName.LocalReferenceID == reference.LocalReferenceID) {
						reference.RuleDataName.Add (referenceRuleDataName);
					}
				}
			}
			return references;
		}

		public void UpdateUniqueID (int id, string uniqueid)
		{
			var query = "UPDATE Reference SET " +
				" ReferenceUniqueID = '" + uniqueid.Replace ("'", "''") +
				"' WHERE LocalReferenceID = " + id;
			_appContext.DBConnection.Execute (query);
		}

		/// <summary>
		/// Unlike All, this does not filter on IsDeleted, so soft-deleted rows with IsSynced = 0
		/// are included. The customer filter is applied in memory after the query.
		/// </summary>
		public List<Reference> GetUnsynced (int customerId)
		{
			var query = "SELECT * FROM Reference WHERE IsSynced = 0";
			var references = _appContext.DBConnection.Query<Reference>(query).ToList();

			references = references.Where (x => x.CustomerID == customerId ).ToList();

			query = "SELECT * FROM ReferenceData";
			var referenceRuleDatas = _appContext.DBConnection.Query<ReferenceRuleData>(query).ToList();

			query = "SELECT * FROM ReferenceDataName";
			var referenceRuleDataNames = _appContext.DBConnection.Query<ReferenceRuleDataName>(query).ToList();

			foreach (var reference in references) {
				for (int i = 0; i < referenceRuleDatas.Count; ++i) {
					var referenceRuleData = referenceRuleDatas [i];
					if (referenceRuleData != null && referenceRuleData.LocalReferenceID == reference.LocalReferenceID) {
						reference.RuleData.Add (referenceRuleData);
					}
				}

				for(int i = 0; i < referenceRuleDataNames.Count; ++i) {
					var referenceRuleDataName = referenceRuleDataNames [i];
					if (referenceRuleDataName != null && referenceRuleDataName.LocalReferenceID == reference.LocalReferenceID) {
						reference.RuleDataName.Add (referenceRuleDataName);
					}
				}
			}
			return references;
		}

		/// <summary>
		/// Matches the row by its current unique id. When a non-empty newGuid is given, the same
		/// statement also replaces the unique id with it.
		/// </summary>
		public void MarkAsSynced (string uniqueId, string newGuid)
		{
			var query = "UPDATE Reference SET IsSynced = 1, SyncAttempted=1";
			var args = new List<object> ();
			if (newGuid != null && newGuid.Length > 0) {
				query += ", ReferenceUniqueID = ? ";
				args.Add (newGuid);
			}

			query += " WHERE ReferenceUniqueID = ?";
			// The arguments bind to the ? placeholders in order. The newGuid argument must be
			// added before uniqueId because its placeholder comes first in the SET clause.
			args.Add (uniqueId);
			_appContext.DBConnection.Execute (query, args.ToArray ());
		}

		/// <summary>
		/// Sets only SyncAttempted and leaves IsSynced unchanged, so the row is still returned by
		/// GetUnsynced.
		/// </summary>
		public void MarkSyncAttempted(string uniqueId) {
			var query = "UPDATE Reference SET SyncAttempted=1 WHERE ReferenceUniqueID = ?";
			_appContext.DBConnection.Execute (query, uniqueId);
		}

		/// <summary>
		/// Unlike Get(int), the child lists are loaded only when a row matches. Otherwise a new,
		/// empty Reference is returned.
		/// </summary>
		public Reference Get(string uniqueId) {
			var query = "SELECT * FROM Reference WHERE ReferenceUniqueID = ?";
			var results = _appContext.DBConnection.Query<Reference>(query, uniqueId);

			var reference = new Reference ();
			if (results.Any ()) {
				reference = results.First ();
				query = "SELECT * FROM ReferenceData WHERE LocalReferenceID = " + reference.LocalReferenceID;
				reference.RuleData = _appContext.DBConnection.Query<ReferenceRuleData>(query).ToList();

				query = "SELECT * FROM ReferenceDataName WHERE LocalReferenceID = " + reference.LocalReferenceID;
				reference.RuleDataName = _appContext.DBConnection.Query<ReferenceRuleDataName>(query).ToList();
			}

			return reference;

		}

		/// <summary>
		/// For each LegacyReferenceData value found more than once, keeps one matching reference
		/// and removes the rest from the list. For example, references 5 (paper 3), 7 (paper 0) and
		/// 9 (paper 3) sort as 9, 5, 7. Reference 9 is kept with LocalPaperID reset to 0, and 5 and
		/// 7 are removed.
		/// </summary>
		private List<Reference> RemoveDuplicates (List<Reference> references) {
			// Counts across the whole table, deleted rows included. A surviving row with a deleted
			// twin is therefore still treated as a duplicate and gets its LocalPaperID reset.
			// COUNT ignores NULLs, so NULL values never qualify.
			var query = "SELECT LegacyReferenceData FROM (SELECT LegacyReferenceData, COUNT(LegacyReferenceData) as ReferenceCount from reference Group BY LegacyReferenceData) WHERE ReferenceCount > 1";
			var duplicateReferences = _appContext.DBConnection.Query<Reference>(query).ToList();

			foreach (var dupRefData in duplicateReferences) {
				// The sort decides the survivor: the highest linked paper wins, and ties go to the
				// highest local key.
				var dupReferences = references.Where (x => x.LegacyReferenceData == dupRefData.LegacyReferenceData).OrderByDescending (x => x.LocalPaperID).ThenByDescending (x => x.LocalReferenceID).ToList ();
				var count = 0;
				foreach (var dupReference in dupReferences) {
					var reference = references.Where (x => x.LocalReferenceID == dupReference.LocalReferenceID).FirstOrDefault ();
					if (count > 0) {
						references.Remove (reference);
					} else {
						// The first reference in the sorted order stays in the list, but its paper
						// link is cleared.
						reference.LocalPaperID = 0;
					}
					count += 1;
				}
			}


			return references;
		}
	}
}
