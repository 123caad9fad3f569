/*
 * Reads and writes Customer rows in the local database through the connection held by the injected
 * app context, building each SQL statement as text. Text values are embedded with every single
 * quote doubled, so a name like O'Neil is written as 'O''Neil' and stays inside its quoted
 * literal.
 */
using CALDATRO.Client;
using System.Linq;
using System.Collections.Generic;

namespace CALDATRO.Client.Repositories
{
    public class CustomerRepository : IRepository<Customer>, ICustomerRepository
    {
        private IAppContext _appContext;

        public CustomerRepository(IAppContext context)
        {
            _appContext = context;
        }

        public Customer Get(int id)
        {
            string customerQuery = "SELECT * FROM Customer WHERE CustomerID = " + id;

            // When no row matches, the check below hands back a new, empty Customer instead of
            // null, so callers always get an object and must inspect its fields to detect a miss.
            var results = _appContext.DBConnection.Query<Customer>(customerQuery);
            var customer = new Customer();
            if (results.Any())
            {
                customer = results.First();
            }

            return customer;
        }

        /// <summary>
        /// Writes the caller's CustomerID as given rather than letting the database assign one, and
        /// returns the same entity. A null Email, FirstName, LastName or Institution throws when
        /// Replace is called on it.
        /// </summary>
        public Customer Insert(Customer entity)
        {
            //Sqlite Insert
            string customerInsertQuery = "INSERT INTO Customer (CustomerID, Email, FirstName, LastName, Institution) VALUES ( " + entity.CustomerID + ", '" + entity.Email.Replace("'", "''") + "', '" + entity.FirstName.Replace("'", "''") + "', '" + entity.LastName.Replace("'", "''") + "', '" + entity.Institution.Replace("'", "''") + "')";

            _appContext.DBConnection.Execute(customerInsertQuery);

            return entity;
        }

        /// <summary>
        /// Overwrites all four text columns of the row matching entity.CustomerID. The ID itself is
        /// never changed.
        /// </summary>
        public void Update(Customer entity)
        {
            //Update customer in local database.
            string customerUpdateQuery = "UPDATE CUSTOMER SET Email = '" + entity.Email.Replace("'", "''") + "', FirstName = '" + entity.FirstName.Replace("'", "''") + "', LastName = '" + entity.LastName.Replace("'", "''") + "', Institution = '" + entity.Institution.Replace("'", "''") + "' " +
                                           "WHERE CustomerID = " + entity.CustomerID;

            _appContext.DBConnection.Execute(customerUpdateQuery);
        }

        public void Delete(int id)
        {
            //Delete Customer from local database.
            string deleteQuery = "DELETE FROM Customer WHERE CustomerID = " + id;
            _appContext.DBConnection.Execute(deleteQuery);
        }

        public List<Customer> All()
        {
            string customerQuery = "SELECT * FROM Customer";

            return _appContext.DBConnection.Query<Customer>(customerQuery).ToList();
        }
    }
}
