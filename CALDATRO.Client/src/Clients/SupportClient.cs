/*
 * Opens a support conversation on the server from the customer's ID, email, subject, message and
 * an attachment's storage name, and returns the new conversation's ID.
 */
using Newtonsoft.Json.Linq;
using System.Net.Http;

namespace CALDATRO.Client.Clients
{
    public interface ISupportClient
    {
        int CreateNewConversation(int customerId, string email, string subject, string message, string attachmentStorageName);
    }

    public class SupportClient : BaseClient, ISupportClient
    {
        public SupportClient(IAppContext context) : base(context)
        {
        }

        public int CreateNewConversation(int customerId, string email, string subject, string message, string attachmentStorageName)
        {
            var conversation = new
            {
                CustomerID = customerId,
                Email = email,
                Subject = subject,
                Message = message,
                AttachmentStorageName = attachmentStorageName
            };

            JObject answer = Read<JObject>(Send(HttpMethod.Post, "support/conversations", conversation));
            // Read throws on an error status, so only a successful answer reaches this cast.
            return (int)answer["ConversationID"];
        }
    }
}
