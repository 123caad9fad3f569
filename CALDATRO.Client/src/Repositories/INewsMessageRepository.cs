/*
 * Generic news-message storage plus marking one read by local id.
 */
using CALDATRO.Model;

namespace CALDATRO.Client.Repositories
{
    public interface INewsMessageRepository : IRepository<NewsMessage>
    {
        void MarkAsRead(int localNewsMessageID);
    }
}
