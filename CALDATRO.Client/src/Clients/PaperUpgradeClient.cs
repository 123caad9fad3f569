/*
 * Asks the server to upgrade a stored paper, named by its storage name and unique ID, and returns
 * the server's PaperUpgradeResult.
 */
using CALDATRO.Model;
using System.Net.Http;

namespace CALDATRO.Client.Clients
{
    public interface IPaperUpgradeClient
    {
        PaperUpgradeResult UpgradePaper(string storageName, string paperUid);
    }

    public class PaperUpgradeClient : BaseClient, IPaperUpgradeClient
    {
        public PaperUpgradeClient(IAppContext context) : base(context)
        {
        }

        public PaperUpgradeResult UpgradePaper(string storageName, string paperUid)
        {
            try
            {
                return ReadResult<PaperUpgradeResult>(Send(HttpMethod.Post, "paperupgrade", new { StorageName = storageName, PaperUniqueID = paperUid }));
            }
            catch (HttpRequestException ex)
            {
                // Unlike the other clients, a request failure is not thrown: it comes back as a
                // result whose Errors hold the exception's message, which is the server's Message,
                // the reason phrase or the timeout text.
                PaperUpgradeResult failed = new PaperUpgradeResult();
                failed.Errors.Add(new ErrorMessage(ex.Message));
                return failed;
            }
        }
    }
}
