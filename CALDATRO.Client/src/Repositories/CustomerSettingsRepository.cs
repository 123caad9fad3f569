/*
 * Reads and writes per-customer settings in the local SQLite table CustomerSettings, one row per
 * CustomerID, through the database connection held by the injected app context. Lookups hand back
 * a default-constructed object rather than null when no row exists.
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
	public class CustomerSettingsRepository : IRepository<CustomerSettings>, ICustomerSettingsRepository
	{
		private IAppContext _appContext;

		public CustomerSettingsRepository (IAppContext context)
		{
			_appContext = context;
		}

		public List<CustomerSettings> All ()
		{
			var query = "SELECT * FROM CustomerSettings";
			return _appContext.DBConnection.Query<CustomerSettings>(query).ToList();
		}

		public void Delete (int id)
		{
			var query = "DELETE FROM CustomerSettings WHERE CustomerID = " + id;
			_appContext.DBConnection.Execute (query);
		}

		public CustomerSettings Get (int id)
		{
			// Only the first matching row is used. For an unknown id the caller gets a new
			// CustomerSettings with default field values, not null.
			var query = "SELECT * FROM CustomerSettings WHERE CustomerID = " + id;
			var results = _appContext.DBConnection.Query<CustomerSettings>(query);

			var customerSettings = new CustomerSettings ();
			if (results.Any ()) {
				customerSettings = results.First ();
			}

			return customerSettings;
		}

		public CustomerSettings Insert (CustomerSettings entity)
		{
			// Doubling each single quote keeps a path such as C:\it's inside the SQL string
			// literal. DefaultFilePath must not be null, or Replace throws before anything is
			// written.
			var query = "INSERT INTO CustomerSettings (" +
				"CustomerID, " +
				"DefaultFilePath) VALUES (" +
				entity.CustomerID + ", '" +
				entity.DefaultFilePath.Replace("'", "''") + "')";
			
			_appContext.DBConnection.Execute (query);

			return entity;
		}

		public void Update (CustomerSettings entity)
		{
			// Only DefaultFilePath is rewritten. If no row has this CustomerID, the statement
			// changes nothing and raises no error.
			var query = "UPDATE CustomerSettings SET " +
				" DefaultFilePath = '" + entity.DefaultFilePath.Replace ("'", "''") +
				"' WHERE CustomerID = " + entity.CustomerID;
			_appContext.DBConnection.Execute (query);
		}
	}
}
