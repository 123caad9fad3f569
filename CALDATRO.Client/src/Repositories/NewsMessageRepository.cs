/*
 * Stores news messages in the NewsMessages table of the local database, keyed by
 * LocalNewsMessageID. Each method builds its SQL text by concatenation and runs it on the shared
 * DBConnection. Text values are quoted with single quotes doubled, booleans are written as 1 or 0,
 * and dates are written as formatted strings. Insert writes the row and then reads its key back,
 * Update rewrites every column of an existing row, and MarkAsRead changes only HasBeenRead.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CALDATRO.Client.Repositories
{
	public class NewsMessageRepository : IRepository<NewsMessage>, INewsMessageRepository
	{
		private IAppContext _appContext;

		public NewsMessageRepository(IAppContext context)
		{
			_appContext = context;
		}

		public List<NewsMessage> All()
		{
			string sql = "SELECT * FROM NewsMessages";

			var messages = _appContext.DBConnection.Query<NewsMessage>(sql);

			return messages.ToList();
		}

		public void Delete(int id)
		{
			// Removes the row outright; unlike the citation and table-of-contents tables, there is
			// no IsDeleted flag here.
			string sql = "DELETE FROM NewsMessages WHERE LocalNewsMessageID = " + id;
			_appContext.DBConnection.Execute(sql);
		}

		public NewsMessage Get(int id)
		{
			string sql = "SELECT * FROM NewsMessages WHERE LocalNewsMessageID = " + id;
			var results = _appContext.DBConnection.Query<NewsMessage>(sql);
			// When no row matches, a freshly constructed NewsMessage is returned rather than null,
			// so a null check cannot detect a miss.
			var message = new NewsMessage();
			if (results.Any()) message = results.First();

			return message;
		}

		public NewsMessage Insert(NewsMessage entity)
		{
			// LocalNewsMessageID is not in the column list, and the column order must stay aligned
			// with the values below. Title and MessageHTML must be non-null, because Replace is
			// called on them; a Title of it's is written as 'it''s'.
			string sql = "INSERT INTO NewsMessages (NewsMessageID, CustomerID, HasBeenRead, Title, CreatedDate, IsActive, ExpirationDate, MessageHTML, PlatformID, NewsMessageLevelID) VALUES "+
				"( "+
				entity.NewsMessageID.ToString() +", "+
				entity.CustomerID.ToString()+","+
				Convert.ToInt32(entity.HasBeenRead).ToString()+","+
				"'"+entity.Title.Replace("'", "''")+"', "+
				"'"+entity.CreatedDate.ToString("yyyy-MM-dd HH:mm:ss.sss") + "'," +
				Convert.ToInt32(entity.IsActive).ToString()+","+
				"'" +entity.ExpirationDate.ToString("yyyy-MM-dd HH:mm:ss.sss") + "'," +
				"'"+entity.MessageHTML.Replace("'", "''")+"', "+
				Convert.ToInt32(entity.PlatformID) + "," +
				Convert.ToInt32(entity.NewsMessageLevelID) + ")";

			_appContext.DBConnection.Execute(sql);
			// The new row's key is taken as the largest LocalNewsMessageID in the table and stored
			// on the returned entity.
			entity.LocalNewsMessageID = _appContext.DBConnection.ExecuteScalar<int>("SELECT MAX(LocalNewsMessageID) as LocalNewsMessageID FROM NewsMessages");

			return entity;
		}

		public void Update(NewsMessage entity)
		{
			// Every column is overwritten from the entity, HasBeenRead included, so writing back a
			// copy loaded before MarkAsRead resets HasBeenRead to that copy's value.
			string sql = "UPDATE NewsMessages SET NewsMessageID = " + entity.NewsMessageID.ToString() + " " +
				", CustomerID = " + entity.CustomerID.ToString() + " " +
				", HasBeenRead = " + Convert.ToInt32(entity.HasBeenRead).ToString() + " " +
				", Title = '" + entity.Title.Replace("'", "''") + "' " +
				", CreatedDate = '" + entity.CreatedDate.ToString("yyyy-MM-dd HH:mm:ss.sss") + "' " +
				", IsActive = " + Convert.ToInt32(entity.IsActive).ToString() + " " +
				", ExpirationDate = '" + entity.ExpirationDate.ToString("yyyy-MM-dd HH:mm:ss.sss") + "' " +
				", MessageHTML = '" + entity.MessageHTML.Replace("'", "''") + "' " +
				", PlatformID = " + Convert.ToInt32(entity.PlatformID).ToString() +
				", NewsMessageLevelID = " + Convert.ToInt32(entity.NewsMessageLevelID).ToString() + " " +
				"WHERE LocalNewsMessageID = " + entity.LocalNewsMessageID.ToString();

			_appContext.DBConnection.Execute(sql);
		}

		public void MarkAsRead(int localNewsMessageID)
		{
			string sql = "UPDATE NewsMessages SET HasBeenRead = 1 " +
				"WHERE LocalNewsMessageID = " + localNewsMessageID.ToString();

			_appContext.DBConnection.Execute(sql);
		}
	}
}
