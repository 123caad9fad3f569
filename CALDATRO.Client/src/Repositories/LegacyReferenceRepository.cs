/*
 * Loads references from the legacy database: each MyReferences row is left-joined to ReferencesID
 * on RecNum, and rows flagged IsDeleted are left out unless includeDeleted is true.
 */
using System.Collections.Generic;
using System.Linq;

namespace CALDATRO.Client.Repositories
{
	public class LegacyReferenceRepository : ILegacyReferenceRepository
	{
		private IAppContext _appContext;

		public LegacyReferenceRepository(IAppContext context)
		{
			_appContext = context;
		}

		public List<Reference> All(bool includeDeleted = false)
		{
			// Have to do a left join to get the Unique Reference ID
			string sql = "SELECT mr.RefInfo as LegacyReferenceData, rid.RefID as LegacyReferenceUniqueID, * FROM MyReferences mr LEFT JOIN ReferencesID rid ON mr.RecNum = rid.ReferencesRecNum ";
			if (!includeDeleted)
			{
				sql += " WHERE mr.IsDeleted = 0";
			}
			// The aliased RefInfo and RefID columns fill LegacyReferenceData and
			// LegacyReferenceUniqueID; a reference with no ReferencesID row gets a null RefID.
			var result = _appContext.LegacyDBConnection.Query<Reference>(sql);
			return result.ToList();
		}
	}
}
