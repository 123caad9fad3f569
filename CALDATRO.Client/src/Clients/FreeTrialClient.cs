/*
 * Registers a free trial for a new customer; the post carries the customer and the machine
 * description, and a refusal is read as a LoginResult.
 */
using CALDATRO.Model;
using System.Net.Http;

namespace CALDATRO.Client.Clients
{
    public interface IFreeTrialClient
    {
        LoginResult StartTrial(Customer customer);
    }

    public class FreeTrialClient : BaseClient, IFreeTrialClient
    {
        public FreeTrialClient(IAppContext context) : base(context)
        {
        }

        public LoginResult StartTrial(Customer customer)
        {
            // Sent with the context token; when that is empty, no Authorization header is added.
            return ReadResult<LoginResult>(Send(HttpMethod.Post, "freetrial", new { Customer = customer, Machine = MachineInfo() }));
        }
    }
}
