/*
 * Checks login, logout, the offline hint and the local wipe by running the phone program against a
 * new server with the default data and reading the pages it prints. A Phone keeps one data folder,
 * so a second Run on the same Phone starts from what the first one saved; that is how these tests
 * check what is restored at the next start.
 */
using System.IO;
using System.Linq;
using Microsoft.Data.Sqlite;
using Xunit;

namespace Work.Tests
{
    public class LoginTests
    {
        /// <summary>
        /// Counts a table's rows in the phone's work.db; the table name goes straight into the SQL.
        /// Pooling is off so no pooled connection keeps the file open once the count is done.
        /// </summary>
        internal static long Count(Phone phone, string table)
        {
            using var db = new SqliteConnection($"Data Source={phone.File("work.db")};Pooling=False");
            db.Open();
            using var cmd = new SqliteCommand($"SELECT COUNT(*) FROM {table}", db);
            return (long)cmd.ExecuteScalar();
        }

        [Fact]
        public void StartOnNewDataFolderShowsLoginPage()
        {
            using var server = new ServerProcess();
            var output = new Phone(server).Run("show");
            var page = Phone.LastPage(output);
            Assert.StartsWith("== LoginPageView ==", page);
            Assert.Contains("Inserisci il tuo codice utente", page);
            Assert.Contains("entry LoginUserEntry: \"\"", page);
            Assert.Contains("button: LOGIN", page);
        }

        [Fact]
        public void LoginOpensJobSelectorAndIsRestoredAtNextStart()
        {
            using var server = new ServerProcess();
            var phone = new Phone(server);
            var page = Phone.LastPage(phone.RunLoggedIn("1234"));
            Assert.StartsWith("== JobSelectorPage ==", page);
            // PIN 1234 logs in technician 12 of the default data.
            Assert.Contains("12 | Rossi", page);
            // A second run on the same folder, with no PIN typed, opens on the job selector again.
            Assert.StartsWith("== JobSelectorPage ==", Phone.LastPage(phone.Run("show")));
        }

        [Theory]
        [InlineData("9999")]
        [InlineData("")]
        public void WrongOrEmptyPinShowsErrorAndLoginWorksAgain(string pin)
        {
            using var server = new ServerProcess();
            var pages = Phone.Pages(new Phone(server).Run($"type LoginUserEntry {pin}", "tap LOGIN", "wait 1",
                "type LoginUserEntry 5678", "tap LOGIN", "wait 1"));
            // Pages follow the commands one to one: pages[2] comes after the first wait and is
            // still the login page with the error, and pages[5] comes after the second wait, where
            // PIN 5678 has logged in technician 15.
            Assert.StartsWith("== LoginPageView ==", pages[2]);
            Assert.Contains("Pin errato", pages[2]);
            Assert.StartsWith("== JobSelectorPage ==", pages[5]);
            Assert.Contains("15 | Bianchi", pages[5]);
        }

        [Fact]
        public void LogoutOpensLoginPageAndNextStartStaysThere()
        {
            using var server = new ServerProcess();
            var phone = new Phone(server);
            var pages = Phone.Pages(phone.RunLoggedIn("1234", "tap return_1.png", "answer Conferma"));
            // After the three login pages, pages[3] follows the tap on the return image and
            // pages[4] follows the confirm.
            Assert.Contains("Vuoi effettuare il logout?", pages[3]);
            Assert.StartsWith("== LoginPageView ==", pages[4]);
            Assert.StartsWith("== LoginPageView ==", Phone.LastPage(phone.Run("show")));
        }

        [Fact]
        public void OfflineHintAndConnectionImageFollowTheNetwork()
        {
            const string hint = "Connessione internet assente - collegarsi per effettuare il login.";
            using var server = new ServerProcess();
            // Each wait gives the app time to notice the network change: pages[1] and pages[3] are
            // the waits before login, and pages[8] and pages[10] are the waits after it.
            var pages = Phone.Pages(new Phone(server).Run("network off", "wait 8", "network on", "wait 8",
                "type LoginUserEntry 1234", "tap LOGIN", "wait 1", "network off", "wait 11", "network on", "wait 11"));
            Assert.Contains(hint, pages[1]);
            Assert.DoesNotContain(hint, pages[3]);
            Assert.Contains("ConnectivityImage: link_offline.png", pages[8]);
            Assert.Contains("ConnectivityImage: link.png", pages[10]);
        }

        [Fact]
        public void WipeOnHomePageDeletesLocalDataAndLogsOut()
        {
            using var server = new ServerProcess();
            var phone = new Phone(server);
            var pages = Phone.Pages(phone.RunLoggedIn("1234", "tap Inserimento tempi", "wait 1", "tap ListView#1#0", "tap ListView#2#0", "wait 1",
                "tap ListView#1#0", "tap TIMER", "tap Inizia", "back", "back", "wait 1", "tap delete.png", "answer Annulla"));
            // Cancelling the wipe keeps the technician and the timer started just before.
            Assert.StartsWith("== HomePage ==", pages.Last());
            Assert.Equal(1, Count(phone, "technician"));
            Assert.Equal(1, Count(phone, "workTimer"));

            pages = Phone.Pages(phone.Run("tap Inserimento tempi", "wait 1", "tap delete.png", "answer Conferma"));
            Assert.StartsWith("== LoginPageView ==", pages.Last());
            // The next run reopens the home page from the saved session, and confirming the wipe
            // empties these four tables.
            Assert.Equal(0, Count(phone, "technician") + Count(phone, "workTimer") + Count(phone, "workData") + Count(phone, "processing"));
            Assert.StartsWith("== LoginPageView ==", Phone.LastPage(phone.Run("show")));
        }
    }
}
