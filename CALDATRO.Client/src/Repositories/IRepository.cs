/*
 * Generic storage contract: Get and Delete by integer id, Insert returning a T, Update, and All.
 */
using System.Collections.Generic;

namespace CALDATRO.Client.Repositories
{
    public interface IRepository<T>
    {
        T Get(int id);

        T Insert(T entity);

        void Update(T entity);

        void Delete(int id);

        List<T> All();
    }
}
