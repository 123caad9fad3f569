/*
 * Tests two-way sync with the test server for customer 42. A paper is posted as if from another
 * machine, SyncService.Sync pulls it into the local Paper table, and PlatformExtensions.Sync
 * pushes a local delete back. Local reads the paper's local row by its unique ID and OnTheServer
 * fetches the server's copy, so both sides can be compared. The second test shows an unsent local
 * delete giving way to a later change made elsewhere.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Text;
using CALDATRO.Client;
using CALDATRO.Mac;
using CALDATRO.Model;
using Newtonsoft.Json;
using Xunit;

namespace CALDATRO.Tests
{
    // Sync with the account, at the start and after a change.
    public class SyncTests : ProgramTest
    {
        private static readonly HttpClient Http = new HttpClient();

        /// <summary>
        /// A new paper with a fresh unique ID is built for each test instance, so its rows on the
        /// server and locally cannot be confused with another test's.
        /// </summary>
        private readonly Paper _paper = new Paper { PaperUniqueID = Guid.NewGuid(), CustomerID = 42, Title = "Crops and Climate",
            FileName = "Crops and Climate.docx", PaperType = Enums.PaperType.APA6_Paper, CreatedDate = DateTime.Now };

        // The paper as another of the customer's machines sends it to the server.
        private void SendFromAnotherMachine(Paper paper)
        {
            SyncData data = new SyncData();
            data.Papers.Add(paper);
            // The test blocks on the post and throws if the server answers with a failure status.
            Http.PostAsync(Server.Url + "/sync/42", new StringContent(JsonConvert.SerializeObject(data), Encoding.UTF8, "application/json"))
                .Result.EnsureSuccessStatusCode();
        }

        private Paper OnTheServer()
        {
            SyncData data = JsonConvert.DeserializeObject<SyncData>(Http.GetStringAsync(Server.Url + "/sync/42").Result);
            return data.Papers.Single(p => p.PaperUniqueID == _paper.PaperUniqueID);
        }

        private string Local(string column)
        {
            // The column text is put straight into the SQL, so an expression such as a
            // concatenation is read back as one string, while the ID goes in as a parameter.
            return Context.DBConnection.ExecuteScalar<string>("SELECT " + column + " FROM Paper WHERE PaperUniqueID = ?", _paper.PaperUniqueID.ToString());
        }

        [Fact]
        public void SyncBringsTheAccountsPapersAndNewsThenSendsALocalChange()
        {
            SignIn();
            SendFromAnotherMachine(_paper);

            SyncSummary summary = new SyncService(Context).Sync(42, false);
            Assert.True(summary.PapersDowloaded >= 1);
            // Title, IsSynced and IsDeleted are joined into one string, for example "Crops and
            // Climate 1 0" for a synced copy that is not deleted.
            Assert.Equal("Crops and Climate 1 0", Local("Title || ' ' || IsSynced || ' ' || IsDeleted"));
            Assert.Equal("Welcome to CALDATRO", Context.DBConnection.ExecuteScalar<string>("SELECT Title FROM NewsMessages WHERE CustomerID = 42"));
            Assert.True(Context.DBConnection.ExecuteScalar<DateTime>("SELECT LastSyncDate FROM LocalInfo WHERE CustomerID = 42") > DateTime.Today);

            new PaperService(Context).DeletePaper(int.Parse(Local("LocalPaperID")));
            // The local delete leaves the row unsynced until the next sync sends it.
            Assert.Equal("0", Local("IsSynced"));
            PlatformExtensions.Sync();

            Assert.Equal("1", Local("IsSynced"));
            Assert.True(OnTheServer().IsDeleted);
        }

        [Fact]
        public void AChangeMadeElsewhereWinsOverAnUnsentLocalOne()
        {
            SignIn();
            SendFromAnotherMachine(_paper);
            new SyncService(Context).Sync(42, false);

            new PaperService(Context).DeletePaper(int.Parse(Local("LocalPaperID")));
            _paper.Title = "Crops, Climate and Soil";
            SendFromAnotherMachine(_paper);
            new SyncService(Context).Sync(42, false);

            // The title sent from elsewhere is taken and IsDeleted is back at 0, and the server's
            // copy is not deleted either.
            Assert.Equal("Crops, Climate and Soil 0", Local("Title || ' ' || IsDeleted"));
            Assert.False(OnTheServer().IsDeleted);
            Assert.Equal("Crops, Climate and Soil", OnTheServer().Title);
        }
    }
}
