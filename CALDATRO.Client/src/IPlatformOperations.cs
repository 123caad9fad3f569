/*
 * Supplies a default Customer, the platform's source of user info.
 */
using CALDATRO.Model;

namespace CALDATRO.Client
{
    public interface IPlatformOperations
    {
        Customer GetDefaultUserInfo();
    }
}
