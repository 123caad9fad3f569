/*
 * Keeps the local sync bookkeeping row for the licensed customer. Get and Update pick the row by
 * the customer ID on the app context's license, not by their argument or the entity. Insert takes
 * the customer ID from the entity, so a row is only found again when the two agree.
 */
using System.Collections.Generic;
using System.Linq;
using System;

namespace CALDATRO.Client.Repositories
{
    public class LocalInfoRepository : IRepository<LocalInfo>, ILocalInfoRepository
    {
        private IAppContext _appContext;

        public LocalInfoRepository(IAppContext context)
        {
            _appContext = context;
        }

        public LocalInfo Get(int id)
        {
            // The id argument is not used; the license's customer ID picks the row, and a new
            // empty LocalInfo comes back when none exists.
            string query = "SELECT * FROM LocalInfo WHERE CustomerID = " + _appContext.License.CustomerID;

            var results = _appContext.DBConnection.Query<LocalInfo>(query);
            var item = new LocalInfo();
            if (results.Any())
            {
                item = results.First();
            }

            return item;
        }

        public LocalInfo Insert(LocalInfo entity)
        {
            string query = "INSERT INTO LocalInfo (CustomerID, LastSyncDate)" +
                                                 " VALUES( " + entity.CustomerID + ", " +
                                                 "'" + entity.LastSyncDate.ToString("yyyy-MM-dd HH:mm:ss.sss") + "')";
            _appContext.DBConnection.Execute(query);

            return entity;
        }

        public void Update(LocalInfo entity)
        {

            // Only the two date columns change, both written as text in year-month-day order.
            string updateQuery = "UPDATE LocalInfo SET LastSyncDate = '" + entity.LastSyncDate.ToString("yyyy-MM-dd HH:mm:ss.fff") + "', " +
                                                       "LastSupportUpdatePrompt = '" + entity.LastSupportUpdatePrompt.ToString("yyyy-MM-dd HH:mm:ss.sss") + "' " +
                                                       "WHERE CustomerID = " + _appContext.License.CustomerID;

            _appContext.DBConnection.Execute(updateQuery);
        }

        public void Delete(int id)
        {
            // LocalInfo rows cannot be removed through this repository; any call throws.
            throw new NotSupportedException();
        }

        public List<LocalInfo> All()
        {
            string customerQuery = "SELECT * FROM LocalInfo";

            return _appContext.DBConnection.Query<LocalInfo>(customerQuery).ToList();
        }
    }
}
