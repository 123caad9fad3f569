/*
 * Uploads a stream to the customer's file store on the server as raw octet-stream content and
 * returns the storage name the server reports.
 */
using Newtonsoft.Json.Linq;
using System;
using System.IO;
using System.Net.Http;

namespace CALDATRO.Client.Clients
{
    public interface ICustomerClient
    {
        string UploadFile(int customerId, string folder, string fileName, Stream file, bool overwrite);
    }

    public class CustomerClient : BaseClient, ICustomerClient
    {
        public CustomerClient(IAppContext context) : base(context)
        {
        }

        /// <summary>
        /// Stores the file on the server and returns the name it is stored under.
        /// </summary>
        public string UploadFile(int customerId, string folder, string fileName, Stream file, bool overwrite)
        {
            // Folder and file name are escaped into the query; for example, customer 42, folder
            // "My Papers", file "a b.docx" and overwrite true give
            // "files/42?folder=My%20Papers&fileName=a%20b.docx&overwrite=true".
            string route = "files/" + customerId.ToString() +
                "?folder=" + Uri.EscapeDataString(folder) +
                "&fileName=" + Uri.EscapeDataString(fileName) +
                "&overwrite=" + overwrite.ToString().ToLower();

            StreamContent content = new StreamContent(file);
            content.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/octet-stream");

            // Uses the four-argument Send with the context token because the body is a stream and
            // not an object to serialize as JSON.
            JObject answer = Read<JObject>(Send(HttpMethod.Post, route, content, _context.Token));
            return (string)answer["StorageName"];
        }
    }
}
