/*
 * Shared transport for the HTTP clients. Send builds a request on the context's API URL, adds a
 * Basic Authorization header when a token is given, and runs it synchronously on one static
 * HttpClient. Read and ReadResult turn the answer into a typed object or an HttpRequestException
 * that carries the server's message and status. A timeout also surfaces as HttpRequestException,
 * but without a status code, which the services use to tell a lost connection from a server error.
 */
using CALDATRO.Model;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace CALDATRO.Client.Clients
{
    public abstract class BaseClient
    {
        /// <summary>
        /// One instance shared by every client object; its 60-second timeout applies to each
        /// request.
        /// </summary>
        private static readonly HttpClient _httpClient = new HttpClient() { Timeout = TimeSpan.FromSeconds(60) };

        protected IAppContext _context;

        protected BaseClient(IAppContext context)
        {
            _context = context;
        }

        protected HttpResponseMessage Send(HttpMethod method, string route, HttpContent content, string token)
        {
            // TrimEnd leaves exactly one slash at the join: a base of "api/" or "api" with route
            // "sync/7" both give "api/sync/7".
            HttpRequestMessage request = new HttpRequestMessage(method, _context.APIUrl.TrimEnd('/') + "/" + route);
            if (!string.IsNullOrEmpty(token))
            {
                request.Headers.Authorization = new AuthenticationHeaderValue("Basic", token);
            }
            request.Content = content;

            try
            {
                // Blocks the calling thread until the answer arrives. HttpClient reports its
                // timeout as TaskCanceledException, which is rewrapped here without a status code
                // so that callers catch only HttpRequestException.
                return _httpClient.SendAsync(request).GetAwaiter().GetResult();
            }
            catch (TaskCanceledException ex)
            {
                throw new HttpRequestException("The CALDATRO server did not answer in time.", ex);
            }
        }

        protected HttpResponseMessage Send(HttpMethod method, string route, object body)
        {
            HttpContent content = null;
            if (body != null)
            {
                content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");
            }

            return Send(method, route, content, _context.Token);
        }

        /// <summary>
        /// Reads the answer as T; an answer that isn't a success throws with the server's message and status.
        /// </summary>
        protected T Read<T>(HttpResponseMessage response)
        {
            string body = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();

            if (!response.IsSuccessStatusCode)
            {
                throw new HttpRequestException(GetMessage(body, response.ReasonPhrase), null, response.StatusCode);
            }

            return JsonConvert.DeserializeObject<T>(body);
        }

        /// <summary>
        /// Reads an answer that carries its result whatever its status (a sign-in refused comes as 401 with its LoginResult).
        /// </summary>
        protected T ReadResult<T>(HttpResponseMessage response) where T : class
        {
            string body = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();

            T result = null;
            try
            {
                // The status is not checked, so a refusal such as 401 still yields its
                // LoginResult; JSON that can't be parsed is swallowed and handled like a null
                // result below.
                result = JsonConvert.DeserializeObject<T>(body);
            }
            catch (JsonException)
            {
            }

            if (result == null)
            {
                throw new HttpRequestException(GetMessage(body, response.ReasonPhrase), null, response.StatusCode);
            }

            return result;
        }

        protected object MachineInfo()
        {
            return new
            {
                HardwareID = _context.HardwareID,
                MachineName = _context.MachineName,
                OSVersion = _context.OSVersion,
                WordVersion = _context.WordVersion,
                AppVersion = _context.ApplicationVersion,
                Platform = _context.Platform,
                Product = _context.Product
            };
        }

        /// <summary>
        /// Returns the body's top-level Message field; a body that isn't a JSON object, or that
        /// lacks the field, gives the reason phrase instead.
        /// </summary>
        private static string GetMessage(string body, string reasonPhrase)
        {
            try
            {
                JObject answer = JObject.Parse(body);
                if (answer["Message"] != null)
                {
                    return answer["Message"].ToString();
                }
            }
            catch (JsonException)
            {
            }

            return reasonPhrase;
        }
    }
}
