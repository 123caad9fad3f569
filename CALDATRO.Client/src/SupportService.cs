/*
 * Sends a support request. An attachment stream, when given, is uploaded first through a new
 * CustomerService, and the conversation is created through a support client from the context's
 * ClientFactory only if that upload recorded no errors. Upload errors and HttpRequestException are
 * reported through the inherited Errors list rather than thrown; other exceptions propagate. The
 * new conversation id is only logged and never returned.
 */
using CALDATRO.Model;
using System;
using System.IO;
using System.Net.Http;

namespace CALDATRO.Client
{
    public class SupportService : BaseService
    {
        private IAppContext _context;

        public SupportService(IAppContext context)
        {
            _context = context;
        }

        /// <summary>
        /// Opens a support conversation with the message, the attachment (a paper) uploaded beside it.
        /// </summary>
        public void CreateNewConversation(string message, string subject, Stream attachment, string attachmentFileName)
        {
            // Errors left from an earlier call on this instance are dropped first.
            ClearErrors();
            _context.DebugLog.LogMessage("CreateNewConversation: [" + subject + "] [" + attachmentFileName + "]");

            int customerId = _context.License.CustomerID;
            string attachmentStorageName = null;

            if (attachment != null)
            {
                CustomerService customerService = new CustomerService(_context);
                // A new GUID after Support/ on every call keeps this argument distinct even when
                // two attachments share a file name.
                attachmentStorageName = customerService.UploadFile(customerId, "Support/" + Guid.NewGuid().ToString(), attachmentFileName, attachment, true);
                if (customerService.Errors.Count > 0)
                {
                    Errors.AddRange(customerService.Errors);
                    return;
                }
            }

            try
            {
                // attachmentStorageName is still null here when no attachment was passed.
                int conversationId = _context.ClientFactory.NewSupportClient(_context).CreateNewConversation(customerId, _context.Email, subject, message, attachmentStorageName);
                _context.DebugLog.LogMessage("CreateNewConversation-Created: [" + conversationId.ToString() + "]");
            }
            catch (HttpRequestException ex)
            {
                _context.DebugLog.LogMessage("CreateNewConversation-Failed: " + ex.Message);
                // A status code means the server answered; no status code is treated as a
                // connection failure.
                if (ex.StatusCode.HasValue)
                {
                    AddError(ex.Message, Enums.ErrorMessageType.General);
                }
                else
                {
                    AddError(CustomerService.NoConnectionMessage, Enums.ErrorMessageType.NoConnection);
                }
            }
        }
    }
}
