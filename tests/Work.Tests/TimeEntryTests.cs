/*
 * End-to-end tests that drive a phone session against a spawned server process through scripted
 * steps such as tap, type, wait, back, answer and network toggles. Most tests reach the projects
 * list of the first activity and its first resource through a shared step prefix, then assert on
 * the captured page texts or on the entries the server recorded. The offline tests depend on
 * order: a session first fills its local copy or leaves an entry unsent, and only later runs check
 * what was read or delivered.
 */
using System;
using System.Linq;
using Xunit;
using static Work.Tests.LoginTests;

namespace Work.Tests
{
    public class TimeEntryTests
    {
        // Rossi: time entry, activity Montaggio (row 0), resource Squadra 1 (row 0): its projects.
        static readonly string[] ToProjects = { "tap Inserimento tempi", "wait 1", "tap ListView#1#0", "tap ListView#2#0", "wait 1" };

        /// <summary>
        /// Appends the extra steps after the shared prefix, keeping their order, so each caller
        /// starts on that projects list; ToArray matches the string-array parameter that ToProjects
        /// already satisfies.
        /// </summary>
        static string[] Then(params string[] more) => ToProjects.Concat(more).ToArray();

        [Fact]
        public void ActivitiesThenResourcesThenActiveProjects()
        {
            using var server = new ServerProcess();
            // After reaching the projects, "back" returns to the activity list and the fourth
            // activity is opened, which the final assertion shows to have no resource step.
            var pages = Phone.Pages(new Phone(server).RunLoggedIn("1234", Then("back", "tap ListView#1#3", "wait 1")));
            Assert.StartsWith("== HomePage ==", pages[4]);
            Assert.Contains("row ListView#1#3: UFF | - Ufficio tecnico", pages[4]);
            Assert.Contains("row ListView#2#1: SQ2 | - Squadra 2", pages[5]);
            Assert.StartsWith("== PhasesPage ==", pages[7]);
            Assert.Contains("Montaggio | Squadra 1", pages[7]);
            // Splitting on "row " yields one more piece than there are rows, so one row gives two
            // pieces and the count 1 asserts exactly one project is listed.
            Assert.Equal(1, pages[7].Split("row ").Length - 1);
            Assert.Contains("C24-040 | - Cucina Verdi | Verdi Mario", pages[7]);
            // An activity without resources opens its projects at once.
            Assert.StartsWith("== PhasesPage ==", pages[10]);
            Assert.Contains("row ListView#1#0: INT-070 | - Progettazione", pages[10]);
        }

        [Fact]
        public void SearchAndClosedProjects()
        {
            using var server = new ServerProcess();
            // Typing an empty text into the search bar clears the filter before the closed
            // projects are hidden again, so the last page is filtered only by the closed state.
            var pages = Phone.Pages(new Phone(server).RunLoggedIn("1234", Then("tap Mostra Chiusi", "type SearchBar#1 neri", "type SearchBar#1 ", "tap Nascondi chiusi")));
            Assert.Contains("C24-041 | - Armadio Neri", pages[8]);
            Assert.Contains("C24-040", pages[8]);
            Assert.DoesNotContain("C24-040", pages[9]);
            Assert.Contains("row ListView#1#0: C24-041", pages[9]);
            Assert.DoesNotContain("C24-041", pages[11]);
            Assert.Contains("row ListView#1#0: C24-040", pages[11]);
        }

        [Fact]
        public void TimerEntryIsSentToServer()
        {
            using var server = new ServerProcess();
            // The pause and resume pair comes after the long wait, and the confirmation answer is
            // needed before the entry is sent.
            var output = new Phone(server).RunLoggedIn("1234", Then("tap ListView#1#0", "tap TIMER", "tap Inizia", "wait 65",
                "tap Pausa", "tap Riprendi", "tap Termina", "answer Conferma", "wait 2"));
            Assert.Contains("Completato", Phone.LastPage(output));
            // Assert.Single fails both when nothing was recorded and when the entry was sent more
            // than once.
            var entry = Assert.Single(server.History(12));
            Assert.Equal((40, 1, 101), ((int)entry["idProject"], (int)entry["idProcessing"], (int)entry["idResource"]));
            // The date is compared in yyyyMMdd form against the local clock of the test machine.
            Assert.Equal(DateTime.Now.ToString("yyyyMMdd"), (string)entry["date"]);
            Assert.True((int)entry["time"] >= 1);
        }

        [Fact]
        public void TimerEntryMadeOfflineIsSentWithItsPauseAtNextStart()
        {
            using var server = new ServerProcess();
            var phone = new Phone(server);
            // The network goes off only after the pause and resume, so the finished entry must be
            // kept locally with its break.
            phone.RunLoggedIn("1234", Then("tap ListView#1#0", "tap TIMER", "tap Inizia", "tap Pausa", "tap Riprendi",
                "network off", "tap Termina", "answer Conferma", "wait 1"));
            Assert.Empty(server.History(12));
            // The same phone runs on, so delivery here can only come from what the earlier run
            // kept.
            phone.Run("wait 2");
            var entry = Assert.Single(server.History(12));
            // The break list carries the pause made before the network went off.
            Assert.NotEmpty(entry["break"].AsArray());
        }

        [Fact]
        public void TimerGoesOnAfterLeavingAndWithoutResource()
        {
            using var server = new ServerProcess();
            // No shared prefix here: the resourceless fourth activity opens its projects directly,
            // and leaving with back checks that the timer keeps running.
            var pages = Phone.Pages(new Phone(server).RunLoggedIn("1234", "tap Inserimento tempi", "wait 1", "tap ListView#1#3", "wait 1",
                "tap ListView#1#0", "tap TIMER", "tap Inizia", "wait 3", "back", "tap ListView#1#0", "tap TIMER",
                "tap Termina", "answer Conferma", "wait 2"));
            Assert.StartsWith("== WorkPage ==", pages[13]);
            Assert.Contains("In corso", pages[13]);
            // Accepts any elapsed time from 3 to 59 seconds, since at least the 3-unit wait has
            // passed.
            Assert.Matches(@"00:00:(0[3-9]|[1-5]\d)", pages[13]);
            Assert.Contains("button: Termina", pages[13]);
            var entry = Assert.Single(server.History(12));
            Assert.Equal(70, (int)entry["idProject"]);
            Assert.Null(entry["idResource"]);
        }

        [Fact]
        public void ListsComeFromLocalCopyOffline()
        {
            using var server = new ServerProcess();
            var phone = new Phone(server);
            phone.RunLoggedIn("1234", ToProjects);
            // The first run has already loaded the lists, so every page below must come from the
            // phone's local copy.
            server.Dispose(); // from here on only the local copy answers
            var pages = Phone.Pages(phone.Run("tap Inserimento tempi", "wait 1", "network off", "tap refresh.png", "wait 1",
                "tap ListView#1#0", "tap ListView#2#0", "wait 1"));
            Assert.Contains("row ListView#1#0: MON | - Montaggio", pages[4]);
            Assert.Contains("row ListView#2#0: SQ1 | - Squadra 1", pages[5]);
            Assert.StartsWith("== PhasesPage ==", pages[7]);
            Assert.Contains("row ListView#1#0: C24-040", pages[7]);
        }

        [Fact]
        public void UpdateOpensApkAddress()
        {
            using var server = new ServerProcess();
            // The confirmation answer is required before the update address is opened.
            var output = new Phone(server).RunLoggedIn("1234", "tap Inserimento tempi", "wait 1", "tap download.png", "answer Conferma");
            Assert.Contains("open: https://updates.example/app.apk", output);
        }
    }
}
