/*
 * LocalInfo storage using only the generic IRepository members.
 */
using CALDATRO.Model;

namespace CALDATRO.Client.Repositories
{
    public interface ILocalInfoRepository : IRepository<LocalInfo>
    {
    }
}
