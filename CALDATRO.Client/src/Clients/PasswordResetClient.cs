/*
 * Posts an email address to the server's password reset route and returns the answer's Message
 * field; an error status throws HttpRequestException through Read, carrying the server's message.
 */
using Newtonsoft.Json.Linq;
using System.Net.Http;

namespace CALDATRO.Client.Clients
{
    public interface IPasswordResetClient
    {
        string SendResetPasswordEmail(string email);
    }

    public class PasswordResetClient : BaseClient, IPasswordResetClient
    {
        public PasswordResetClient(IAppContext context) : base(context)
        {
        }

        public string SendResetPasswordEmail(string email)
        {
            JObject answer = Read<JObject>(Send(HttpMethod.Post, "passwordreset", new { Email = email }));
            return (string)answer["Message"];
        }
    }
}
