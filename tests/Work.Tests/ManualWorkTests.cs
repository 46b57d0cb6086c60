/*
 * Checks manual time entries and the history of today's entries against a new server with the
 * default data. Each test walks the phone to a phase with ToProject or to the history, types an
 * entry with Entry, and then checks both the printed pages and what server.History returns for
 * technician 12. Run flattens the command groups and passes them to ScanTests.Steps, so each
 * returned page is the one printed after the matching command, counting from the first command
 * after login.
 */
using System;
using System.Linq;
using Xunit;

namespace Work.Tests
{
    public class ManualWorkTests
    {
        /// <summary>
        /// Today in the yyyyMMdd form that Seed sends, so seeded entries fall on the day the
        /// history lists.
        /// </summary>
        static readonly string Today = DateTime.Today.ToString("yyyyMMdd");

        // From JobSelectorPage to PhasesPage with MON / SQ1 / C24-040 picked.
        static readonly string[] ToProject = { "tap Inserimento tempi", "tap ListView#1#0", "wait 1", "tap ListView#2#0", "wait 1", "tap ListView#1#0" };

        /// <summary>
        /// Nine commands, so each entry adds nine pages: the computed minutes appear after the
        /// sixth command, and the overlap or success alert appears after the ninth.
        /// </summary>
        static string[] Entry(string startH, string startM, string endH, string endM) => new[] {
            "tap INSERIMENTO MANUALE", "wait 1", $"type StartHour {startH}", $"type StartMinute {startM}", $"type EndHour {endH}", $"type EndMinute {endM}",
            "tap Inserisci", "answer Conferma", "wait 1" };

        static string[] Run(Phone phone, params string[][] parts) => ScanTests.Steps(phone, parts.SelectMany(p => p).ToArray());

        /// <summary>An entry of technician 12 for today, sent straight to the server.</summary>
        static void Seed(ServerProcess server, string from, string to, int minutes) =>
            server.Call($"{{\"action\":\"sendTechinicianProject\",\"idTechnician\":12,\"idProject\":40,\"idProcessing\":1,\"idResource\":101,\"descriptionProject\":\"Cucina Verdi\",\"descriptionProcessing\":\"Montaggio\",\"descriptionResource\":\"Squadra 1\",\"date\":\"{Today}\",\"fromTime\":\"{from}\",\"toTime\":\"{to}\",\"time\":{minutes}}}");

        /// <summary>
        /// Goes from the job selector to the editing page of the first history entry; s[4] is that
        /// page.
        /// </summary>
        static readonly string[] OpenFirstOfHistory = { "tap Inserimento tempi", "tap STORICO", "wait 1", "tap ListView#1#0", "wait 1" };

        [Fact]
        public void ManualEntryIsSentAndClosesThePage()
        {
            using var server = new ServerProcess();
            var s = Run(new Phone(server), ToProject, Entry("8", "30", "10", "0"), new[] { "answer Chiudi" });
            // s[11] follows typing the end minute: 08:30 to 10:00 gives 90 minutes. s[14] follows
            // the wait after confirming, and closing the alert in s[15] returns to the phases.
            Assert.Contains("Tempo lavorazione (minuti)\n90\n", s[11]);
            Assert.Contains("alert: Avviso / Inserimento avvenuto con successo", s[14]);
            Assert.StartsWith("== PhasesPage ==", s[15]);
            var entry = Assert.Single(server.History(12));
            Assert.Equal("100000", (string)entry["toTime"]);
            // The stored start time may lack its leading zero, so it is padded to six digits
            // before it is parsed as hhmmss.
            Assert.Equal(new TimeSpan(8, 30, 0), TimeSpan.ParseExact(((string)entry["fromTime"]).PadLeft(6, '0'), "hhmmss", null));
            Assert.Equal(90, (int)entry["time"]);
            Assert.Equal(40, (int)entry["idProject"]);
        }

        [Fact]
        public void OverlappingEntryIsNamedAndCanBeDropped()
        {
            using var server = new ServerProcess();
            var phone = new Phone(server);
            var s = Run(phone, ToProject, Entry("8", "30", "10", "0"), new[] { "answer Chiudi" }, Entry("9", "00", "9", "30"), new[] { "answer Annulla", "back" },
                Entry("8", "00", "11", "00"), new[] { "answer Annulla", "back" }, Entry("13", "00", "14", "00"), new[] { "answer Chiudi" });
            // The second entry, 09:00-09:30, lies inside the first, so s[24], after its wait,
            // names the first entry; cancelling in s[25] keeps the form with no alert, and back
            // then leaves it.
            Assert.Contains("è a cavallo con la lavorazione Cucina Verdi con orario\n[08:30-10:00]", s[24]);
            Assert.StartsWith("== ManualWorkPage ==", s[25]);
            Assert.DoesNotContain("alert:", s[25]);
            // A new slot around an existing one overlaps it too.
            Assert.Contains("è a cavallo con la lavorazione Cucina Verdi con orario\n[08:30-10:00]", s[35]);
            // Only the first entry and the 13:00-14:00 entry reach the server.
            Assert.Equal(2, server.History(12).Count);
            // With the server gone, the entry just sent is still checked.
            server.Dispose();
            // This is a new run on the same data folder, with the network turned off before the
            // refresh; 13:30-13:45 lies inside the 13:00-14:00 entry sent earlier.
            var page = Phone.LastPage(phone.Run(new[] { "tap Inserimento tempi", "wait 1", "network off", "tap refresh.png", "wait 1",
                "tap ListView#1#0", "tap ListView#2#0", "wait 1", "tap ListView#1#0" }.Concat(Entry("13", "30", "13", "45")).ToArray()));
            Assert.Contains("è a cavallo con la lavorazione Cucina Verdi con orario\n[13:00-14:00]", page);
        }

        [Fact]
        public void HistoryListsTodaysEntriesAndTheirTotal()
        {
            using var server = new ServerProcess();
            // Two entries of 90 and 45 minutes are seeded on the server, and the history adds them
            // to 135.
            Seed(server, "080000", "093000", 90);
            Seed(server, "100000", "104500", 45);
            var page = Run(new Phone(server), new[] { "tap Inserimento tempi", "tap STORICO", "wait 1" }).Last();
            Assert.StartsWith("== HistoryPage ==", page);
            Assert.Contains("Cucina Verdi | Montaggio - Squadra 1 | 08:00 | 09:30 | 90", page);
            Assert.Contains("Cucina Verdi | Montaggio - Squadra 1 | 10:00 | 10:45 | 45", page);
            Assert.Contains("Totale minuti di lavorazione: 135", page);
        }

        [Fact]
        public void CorrectedEntryChangesOnServerAndInHistory()
        {
            using var server = new ServerProcess();
            Seed(server, "080000", "093000", 90);
            var s = Run(new Phone(server), OpenFirstOfHistory, new[] { "type EndHour 10", "tap Aggiorna", "answer Conferma", "wait 1", "answer Chiudi", "wait 1" });
            Assert.StartsWith("== ManualWorkPage ==", s[4]);
            Assert.Contains("button: Aggiorna", s[4]);
            Assert.Contains("alert: Avviso / Aggiornamento avvenuto con successo", s[8]);
            // Changing the end hour from 9 to 10 keeps the minutes, so 08:00-10:30 is 150 minutes.
            // s[8] follows the wait after confirming, and s[10] follows the wait after closing the
            // alert, back on the history.
            Assert.Contains("| 08:00 | 10:30 | 150", s[10]);
            Assert.Contains("Totale minuti di lavorazione: 150", s[10]);
            // The server still holds one entry, changed in place rather than added.
            var entry = Assert.Single(server.History(12));
            Assert.Equal("103000", ((string)entry["toTime"]).PadLeft(6, '0'));
            Assert.Equal(150, (int)entry["time"]);
        }

        [Fact]
        public void DeletedEntryLeavesServerAndHistory()
        {
            using var server = new ServerProcess();
            Seed(server, "080000", "093000", 90);
            var s = Run(new Phone(server), OpenFirstOfHistory, new[] { "tap Elimina", "answer Conferma", "wait 1", "answer Chiudi", "wait 1" });
            // Deleting shows the same success text as an update.
            Assert.Contains("alert: Avviso / Aggiornamento avvenuto con successo", s[7]);
            Assert.StartsWith("== HistoryPage ==", s[9]);
            Assert.DoesNotContain("Cucina Verdi", s[9]);
            Assert.Contains("Totale minuti di lavorazione: 0", s[9]);
            Assert.Empty(server.History(12));
        }

        [Fact]
        public void EntryMadeOfflineWaitsUntilForcedSend()
        {
            using var server = new ServerProcess();
            var phone = new Phone(server);
            // ToProject.Skip(1) drops the first tap, because backing out of the history returns to
            // the page that tap opens.
            var s = Run(phone, ToProject, new[] { "network off" }, Entry("13", "00", "14", "00"),
                new[] { "answer Chiudi", "back", "tap STORICO", "wait 1", "back", "network on", "tap STORICO", "wait 1", "tap Forza invio", "wait 1", "back", "network off" },
                ToProject.Skip(1).ToArray(), Entry("15", "00", "15", "50"), new[] { "answer Chiudi" }, Entry("16", "00", "16", "10"), new[] { "answer Chiudi" });
            // s[19] is the history opened offline, where the entry waits in the queue and the
            // forced send is disabled. s[23] is the same page online, and s[25] follows the forced
            // send.
            Assert.Contains("Lavorazioni in coda da inviare al server: 1\nbutton: Forza invio (disabled)", s[19]);
            Assert.Contains("Lavorazioni in coda da inviare al server: 1\nbutton: Forza invio", s[23]);
            Assert.DoesNotContain("(disabled)", s[23]);
            Assert.Contains("Lavorazioni in coda da inviare al server: 0", s[25]);
            Assert.Single(server.History(12));
            // The two entries queued offline are sent at the next start.
            var page = Phone.LastPage(phone.Run("wait 1", "tap Inserimento tempi", "tap STORICO", "wait 1"));
            Assert.Contains("| 15:00 | 15:50 | 50", page);
            Assert.Contains("| 16:00 | 16:10 | 10", page);
            // The total also counts the 13:00-14:00 entry: 60 + 50 + 10 = 120.
            Assert.Contains("Totale minuti di lavorazione: 120", page);
            Assert.Contains("Lavorazioni in coda da inviare al server: 0", page);
            // History is newest first, so the two entries queued offline come before the one that
            // was forced earlier.
            Assert.Equal(new[] { "161000", "155000", "140000" }, server.History(12).Select(e => ((string)e["toTime"]).PadLeft(6, '0')));
        }
    }
}
