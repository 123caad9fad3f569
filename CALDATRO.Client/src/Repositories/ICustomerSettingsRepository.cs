/*
 * Customer settings storage; adds nothing to the generic IRepository members.
 */
using CALDATRO.Model;

namespace CALDATRO.Client.Repositories
{
    public interface ICustomerSettingsRepository : IRepository<CustomerSettings>
    {
    }
}
