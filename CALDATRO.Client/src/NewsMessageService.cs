/*
 * Keeps local copies of news messages for each customer. It lists a customer's unread messages for
 * the running platform, marks single messages as read, and merges a downloaded message list into
 * local storage. SyncService.Sync calls SyncNewsMessages with the server's list after it imports
 * references. Each method first clears Errors and writes to the debug log, then works through a
 * repository newly created from the context's factory.
 */
using CALDATRO.Client.Repositories;
using CALDATRO.Model;
using System.Collections.Generic;
using System.Linq;

namespace CALDATRO.Client
{
    public class NewsMessageService : BaseService
    {
        private IAppContext _context;

        public NewsMessageService(IAppContext context)
        {
            _context = context;
        }

        public List<NewsMessage> GetUnreadMessages(int customerId)
        {
            ClearErrors();

            _context.DebugLog.LogMessage("GetUnreadMessages: [" + customerId.ToString() +  "]");

            // Loads every stored message and filters in memory. A message is kept when it belongs
            // to customerId, is unread, and its PlatformID is either unknown or equal to the
            // running platform.
            return _context.RepositoryFactory.NewNewsMessageRepository(_context).All().Where(x => x.CustomerID == customerId && x.HasBeenRead == false).Where(x => x.PlatformID == Enums.Platform.unknown || x.PlatformID == _context.Platform).ToList();
        }

        public void MarkMessageAsRead(int localNewsMessageID)
        {
            ClearErrors();

            _context.DebugLog.LogMessage("MarkMessageAsRead: [" + localNewsMessageID.ToString() + "]");
            
            _context.RepositoryFactory.NewNewsMessageRepository(_context).MarkAsRead(localNewsMessageID);
        }

        public void SyncNewsMessages(List<NewsMessage> messages)
        {
            ClearErrors();

            // A null list is ignored before anything is logged; an empty list logs a count of 0
            // and changes nothing.
            if (messages == null)
                return;

            _context.DebugLog.LogMessage("SyncNewsMessages: [" + messages.Count.ToString() +  "]");

            INewsMessageRepository newsMessageRepository = _context.RepositoryFactory.NewNewsMessageRepository(_context);
            // The stored messages are read once before the loop, so two incoming messages with the
            // same new NewsMessageID are both inserted.
            List<NewsMessage> oldMessages = newsMessageRepository.All();

            foreach (NewsMessage newMessage in messages)
            {
                // The match uses the licensed customer rather than a method argument, so a message
                // already stored for a different customer is inserted again as a new row for this
                // one.
                NewsMessage m = oldMessages.Where(x => x.NewsMessageID == newMessage.NewsMessageID && x.CustomerID == _context.License.CustomerID).FirstOrDefault();
                if (m == null)
                {
                    // New rows are stamped with the licensed customer and always start unread,
                    // whatever the incoming object carried.
                    newMessage.CustomerID = _context.License.CustomerID;
                    newMessage.HasBeenRead = false;
                    newsMessageRepository.Insert(newMessage);
                    _context.DebugLog.LogMessage("SyncNewsMessages-Created: [" + newMessage.Title + "]");
                }
                else
                {
                    // Only content fields are copied onto the stored row. Its HasBeenRead and
                    // CustomerID stay as they were, so a message the user has already read stays
                    // read after a resync.
                    m.ExpirationDate = newMessage.ExpirationDate;
                    m.IsActive = newMessage.IsActive;
                    m.MessageHTML = newMessage.MessageHTML;
                    m.NewsMessageLevelID = newMessage.NewsMessageLevelID;
                    m.PlatformID = newMessage.PlatformID;
                    m.Title = newMessage.Title;

                    newsMessageRepository.Update(m);
                    _context.DebugLog.LogMessage("SyncNewsMessages-Updated: [" + m.Title + "]");
                }
            }
        }
    }
}
