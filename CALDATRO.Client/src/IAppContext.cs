/*
 * Shared context that the clients and services read: factories for server clients and
 * repositories, the database connections and path, platform and file operations, the licence, the
 * debug log, and the machine and user details that MachineInfo posts.
 */
using CALDATRO.Model;
using SQLite;

namespace CALDATRO.Client
{
    public interface IAppContext
    {
        IClientFactory ClientFactory { get; }

        IRepositoryFactory RepositoryFactory { get; }

        SQLiteConnection DBConnection { get; }

        SQLiteConnection LegacyDBConnection { get; }

        string DBPath { get; }

        Enums.Platform Platform { get; }

        Enums.Product Product { get; }

        IPlatformOperations PlatformOperations { get; }

        IFileOperations FileOperations { get; }

        IPaperOperations PaperOperations { get; }

        ILicense License { get; }

        IDebugLog DebugLog { get; }

        string MachineName { get; }

        string HardwareID { get; }

        /// <summary>
        /// The only settable member: StoreLicense writes it, Logout clears it, and BaseClient's
        /// JSON Send puts it in the Authorization header.
        /// </summary>
        string Token { get; set; }

        string OSVersion { get; }

        string WordVersion { get; }

        string ApplicationVersion { get; }

        string Email { get; }

        string APIUrl { get; }

        string SessionID { get; }

        Customer Customer { get; }
    }
}
