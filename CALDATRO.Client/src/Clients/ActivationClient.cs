/*
 * Activates this machine with the server and checks an existing activation. Both calls post the
 * machine description and read a LoginResult even when the server refuses, so a refusal comes back
 * as a result and not as an exception.
 */
using CALDATRO.Model;
using Newtonsoft.Json;
using System.Net.Http;
using System.Text;

namespace CALDATRO.Client.Clients
{
    public interface IActivationClient
    {
        LoginResult Activate(string token);

        LoginResult ValidateActivation();
    }

    public class ActivationClient : BaseClient, IActivationClient
    {
        public ActivationClient(IAppContext context) : base(context)
        {
        }

        public LoginResult Activate(string token)
        {
            // The token is passed in directly because the context's token is only written by
            // StoreLicense once activation succeeds; ValidateActivation uses the stored one.
            HttpContent content = new StringContent(JsonConvert.SerializeObject(MachineInfo()), Encoding.UTF8, "application/json");
            return ReadResult<LoginResult>(Send(HttpMethod.Post, "activation", content, token));
        }

        public LoginResult ValidateActivation()
        {
            return ReadResult<LoginResult>(Send(HttpMethod.Post, "activation/validate", MachineInfo()));
        }
    }
}
