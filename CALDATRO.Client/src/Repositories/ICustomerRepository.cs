/*
 * Customer storage with the generic IRepository members and nothing added.
 */
using CALDATRO.Model;

namespace CALDATRO.Client.Repositories
{
    public interface ICustomerRepository : IRepository<Customer>
    {
    }
}
