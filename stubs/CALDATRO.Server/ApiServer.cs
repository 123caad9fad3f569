// Replaces the CALDATRO web API for running here: the routes that the program's API clients call.
using CALDATRO.Model;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace CALDATRO.Server
{
    public sealed class ApiServer : IDisposable
    {
        public const string NoLicence = "this server grants no licence.";

        private readonly WebApplication _app;

        private ApiServer(WebApplication app, ServerStore store)
        {
            _app = app;
            Store = store;
        }

        /// <summary>
        /// What the server has kept (for reading what the program sent).
        /// </summary>
        public ServerStore Store { get; private set; }

        /// <summary>
        /// The address the server listens on (with the port it was given when asked for port 0).
        /// </summary>
        public string Url
        {
            get { return _app.Urls.First(); }
        }

        /// <summary>
        /// Runs until stopped: `dotnet run --project stubs/CALDATRO.Server -- --urls http://127.0.0.1:5080`.
        /// </summary>
        public static void Run(string[] args)
        {
            Build(args, false, new ServerStore()).Run();
        }

        /// <summary>
        /// Starts a server in this process, e.g. on "http://127.0.0.1:0"; Dispose stops it.
        /// </summary>
        public static ApiServer Start(string url)
        {
            ServerStore store = new ServerStore();
            WebApplication app = Build(new string[] { "--urls", url }, true, store);
            app.StartAsync().GetAwaiter().GetResult();
            return new ApiServer(app, store);
        }

        public void Dispose()
        {
            _app.StopAsync().GetAwaiter().GetResult();
            _app.DisposeAsync().AsTask().GetAwaiter().GetResult();
        }

        private static WebApplication Build(string[] args, bool quiet, ServerStore store)
        {
            WebApplicationBuilder builder = WebApplication.CreateBuilder(args);
            if (quiet)
            {
                builder.Logging.ClearProviders();
            }

            WebApplication app = builder.Build();

            app.MapPost("/activation", () =>
                Json(Refusal(Enums.LoginStatus.Unauthorized, "Sign-in is not available: " + NoLicence), StatusCodes.Status401Unauthorized));

            app.MapPost("/activation/validate", () =>
                Json(Refusal(Enums.LoginStatus.Unauthorized, "Licence validation is not available: " + NoLicence), StatusCodes.Status401Unauthorized));

            app.MapPost("/freetrial", () =>
                Json(Refusal(Enums.LoginStatus.LoginError, "A free trial is not available: " + NoLicence), StatusCodes.Status403Forbidden));

            app.MapPost("/passwordreset", async (HttpRequest request) =>
            {
                JObject body = await ReadJson<JObject>(request);
                string email = body == null ? "" : (string)body["Email"];
                if (!store.RecordPasswordReset(email))
                {
                    return Json(new { Message = "The email address is not valid." }, StatusCodes.Status400BadRequest);
                }

                return Json(new { Message = "The password reset for " + email + " has been requested." }, StatusCodes.Status200OK);
            });

            app.MapPost("/support/conversations", async (HttpRequest request) =>
            {
                JObject body = await ReadJson<JObject>(request);
                if (body == null || string.IsNullOrWhiteSpace((string)body["Message"]))
                {
                    return Json(new { Message = "A message is required." }, StatusCodes.Status400BadRequest);
                }

                int conversationId = store.AddConversation(body);
                return Json(new { ConversationID = conversationId }, StatusCodes.Status200OK);
            });

            app.MapGet("/sync/{customerId:int}", (int customerId, HttpRequest request) =>
            {
                DateTime? since = null;
                string sinceText = request.Query["since"];
                if (!string.IsNullOrEmpty(sinceText))
                {
                    DateTime parsed;
                    if (!DateTime.TryParse(sinceText, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out parsed))
                    {
                        return Json(new { Message = "The date asked is not valid." }, StatusCodes.Status400BadRequest);
                    }
                    since = parsed;
                }

                return Json(store.GetChanges(customerId, since), StatusCodes.Status200OK);
            });

            app.MapPost("/sync/{customerId:int}", async (int customerId, HttpRequest request) =>
            {
                SyncData data = await ReadJson<SyncData>(request);
                if (data == null)
                {
                    return Json(new { Message = "No changes were sent." }, StatusCodes.Status400BadRequest);
                }

                DateTime syncDate;
                List<SyncResult> results = store.PostChanges(customerId, data, out syncDate);
                return Json(new { Results = results, SyncDate = syncDate }, StatusCodes.Status200OK);
            });

            app.MapPost("/files/{customerId:int}", async (int customerId, HttpRequest request) =>
            {
                string folder = request.Query["folder"];
                string fileName = request.Query["fileName"];
                if (string.IsNullOrEmpty(fileName))
                {
                    return Json(new { Message = "A file name is required." }, StatusCodes.Status400BadRequest);
                }

                MemoryStream file = new MemoryStream();
                await request.Body.CopyToAsync(file);

                string storageName = customerId.ToString() + "/" + (string.IsNullOrEmpty(folder) ? "" : folder.Trim('/') + "/") + fileName;
                if (!store.SaveFile(storageName, file.ToArray(), request.Query["overwrite"] == "true"))
                {
                    return Json(new { Message = "A file named " + fileName + " is already stored there." }, StatusCodes.Status409Conflict);
                }

                return Json(new { StorageName = storageName }, StatusCodes.Status200OK);
            });

            app.MapGet("/files", (HttpRequest request) =>
            {
                string storageName = request.Query["name"];
                byte[] file = store.GetFile(storageName);
                if (file == null)
                {
                    return Json(new { Message = "The file was not found." }, StatusCodes.Status404NotFound);
                }

                return Results.File(file, "application/octet-stream", Path.GetFileName(storageName));
            });

            app.MapPost("/paperupgrade", async (HttpRequest request) =>
            {
                JObject body = await ReadJson<JObject>(request);
                string storageName = body == null ? null : (string)body["StorageName"];

                PaperUpgradeResult result = new PaperUpgradeResult();
                if (store.GetFile(storageName) == null)
                {
                    result.Errors.Add(new ErrorMessage("The paper to upgrade was not uploaded."));
                    return Json(result, StatusCodes.Status404NotFound);
                }

                // The upgraded paper is the uploaded file itself, titled from its name, holding no references.
                string fileName = Path.GetFileName(storageName);
                Paper paper = new Paper();
                paper.Title = Path.GetFileNameWithoutExtension(fileName);
                paper.FileName = fileName;
                Guid paperUid;
                if (Guid.TryParse((string)body["PaperUniqueID"], out paperUid))
                {
                    paper.PaperUniqueID = paperUid;
                }

                result.Paper = paper;
                result.Success = true;
                result.DownloadURL = request.Scheme + "://" + request.Host + request.PathBase + "/files?name=" + Uri.EscapeDataString(storageName);
                return Json(result, StatusCodes.Status200OK);
            });

            return app;
        }

        private static LoginResult Refusal(Enums.LoginStatus status, string message)
        {
            LoginResult result = new LoginResult();
            result.Status = status;
            result.Message = message;
            return result;
        }

        private static IResult Json(object value, int statusCode)
        {
            return Results.Content(JsonConvert.SerializeObject(value), "application/json", Encoding.UTF8, statusCode);
        }

        private static async Task<T> ReadJson<T>(HttpRequest request) where T : class
        {
            using (StreamReader reader = new StreamReader(request.Body, Encoding.UTF8))
            {
                string body = await reader.ReadToEndAsync();
                try
                {
                    return JsonConvert.DeserializeObject<T>(body);
                }
                catch (JsonException)
                {
                    return null;
                }
            }
        }
    }
}
