/*
 * Checks production control: the project and phase lists, the scan page's rows, and how a scanned
 * or photographed label, a typed quantity or a project code changes the phone and the server.
 * Steps runs a logged-in session and drops the three login pages, so each returned page belongs to
 * one command; OnScanPage also drops the pages of ToTaglio. QtVerified asks the server for
 * technician 12's details to check what a scan saved.
 */
using System;
using System.Linq;
using System.Text.Json.Nodes;
using Xunit;

namespace Work.Tests
{
    public class ScanTests
    {
        /// <summary>Runs logged in as 1234 and returns the page printed after each of these commands.</summary>
        internal static string[] Steps(Phone phone, params string[] commands)
        {
            var output = phone.RunLoggedIn("1234", commands);
            var pages = Phone.Pages(output);
            // Phone.ServerDown prints no page, so it is not counted, and the whole output becomes
            // the failure message.
            Assert.True(pages.Length >= commands.Count(c => c != Phone.ServerDown) + 3, output);
            return pages.Skip(3).ToArray();
        }

        /// <summary>
        /// Goes from the job selector to the scan page of Taglio, the first phase of C24-040, the
        /// first active project.
        /// </summary>
        static readonly string[] ToTaglio = { "tap Controllo produzione", "wait 1", "tap ListView#1#0", "tap ProcessingProjectList#0" };

        static string[] OnScanPage(Phone phone, params string[] commands) => Steps(phone, ToTaglio.Concat(commands).ToArray()).Skip(ToTaglio.Length).ToArray();

        static string[] Rows(string page) => page.Split('\n').Where(l => l.StartsWith("row ScanListView#")).ToArray();

        /// <summary>
        /// Flattens the processing rows of every returned project and takes the row with this
        /// detail id. The result is null when qtVerified is null or absent, and Single throws
        /// unless the id appears exactly once.
        /// </summary>
        static int? QtVerified(ServerProcess server, int idDetail) =>
            (int?)server.Call("{\"action\":\"getProcessingProjectDetail\",\"idTechnician\":12}")["toDevice"]["processingprojectdetail"].AsArray()
                .SelectMany(p => p["processing"].AsArray()).Single(r => (int)r["idProcessingProjectDetail"] == idDetail)["qtVerified"];

        [Fact]
        public void ProductionCheckListsActiveProjectsThenPhasesThenRows()
        {
            using var server = new ServerProcess();
            var s = Steps(new Phone(server), "tap Controllo produzione", "wait 1", "tap Mostra Chiusi", "tap Nascondi chiusi",
                "type SearchBar#1 ferr", "type SearchBar#1 ", "tap ListView#1#0", "tap ProcessingProjectList#0");
            // s[1] follows the wait and lists the active projects; s[2] and s[3] show and then
            // hide the closed ones; s[4] and s[5] search and then clear; s[6] opens C24-040's
            // phases; and s[7] opens its Taglio scan page.
            Assert.StartsWith("== PhasesPage ==", s[1]);
            Assert.Contains("C24-040 | Cucina Verdi", s[1]);
            Assert.Contains("C24-050 | Ufficio Ferrari", s[1]);
            Assert.DoesNotContain("C24-041", s[1]);
            // The closed projects are shown and hidden again.
            Assert.Contains("C24-041", s[2]);
            Assert.DoesNotContain("C24-041", s[3]);
            Assert.Contains("C24-050", s[4]);
            Assert.DoesNotContain("C24-040", s[4]);
            Assert.Contains("C24-040", s[5]);
            Assert.StartsWith("== ProjectSelectorPage ==", s[6]);
            Assert.Contains("C24-040 | Cucina Verdi", s[6]);
            Assert.Contains("row ProcessingProjectList#0: Taglio", s[6]);
            Assert.Contains("row ProcessingProjectList#2: Montaggio", s[6]);
            Assert.StartsWith("== ScanPage ==", s[7]);
            Assert.Contains("C24-040 | Taglio", s[7]);
            Assert.Contains("row ScanListView#1: FIA-600", s[7]);
            Assert.Contains("row ScanListView#2: RIP-560 | Ripiano 560 | 6 | Bianco", s[7]);
            Assert.DoesNotContain("ANT-400", s[7]);
        }

        [Fact]
        public void ScanOrCameraOfPartLabelVerifiesItsRow()
        {
            using var server = new ServerProcess();
            var s = OnScanPage(new Phone(server), "scan RIP-560|2", "scan RIP-560");
            // A label with a quantity after the bar sets the row's verified count, here 2 of 6,
            // while the same code with no quantity leaves the rows as they were.
            Assert.Contains("row ScanListView#2: RIP-560 | Ripiano 560 | 6 | 2 |", s[0]);
            Assert.Equal(Rows(s[0]), Rows(s[1]));
            Assert.Equal(2, QtVerified(server, 503));
            // A second Phone has its own data folder but uses the same server; s[1] follows the
            // camera, and its 6 replaces the 2.
            s = OnScanPage(new Phone(server), "tap photo_camera", "camera RIP-560|6");
            Assert.Contains("row ScanListView#2: RIP-560 | Ripiano 560 | 6 | 6 |", s[1]);
            Assert.Equal(6, QtVerified(server, 503));
            // With the server gone the quantity is not saved, and the user is told.
            s = OnScanPage(new Phone(server), Phone.ServerDown, "scan RIP-560|4");
            Assert.Contains("alert: Errore / Aggiornamento non avvenuto. Controllare la connessione alla rete e riprovare", s[0]);
        }

        [Fact]
        public void ScanOfPartInSeveralOrdersAsksTheOrder()
        {
            using var server = new ServerProcess();
            var s = OnScanPage(new Phone(server), "scan FIA-600|2", "pick Picker#1 1", "show");
            // FIA-600 belongs to two orders, so a popup asks which one; picking index 1, the
            // second, saves 2 on detail 502 and leaves 501 unset.
            Assert.StartsWith("== RequestOrderPopupPage ==", s[0]);
            Assert.Contains("Prima | Seconda", s[0]);
            Assert.Contains("row ScanListView#1: FIA-600 | Fianco base 600 | 2 | 2 |", s[2]);
            Assert.Equal(2, QtVerified(server, 502));
            Assert.Null(QtVerified(server, 501));
        }

        [Fact]
        public void TappedRowTakesTheTypedQuantity()
        {
            using var server = new ServerProcess();
            var s = OnScanPage(new Phone(server), "scan RIP-560|2", "tap ScanListView#2", "answer 3");
            // Tapping a row prompts for a quantity, and the typed 3 replaces the scanned 2.
            Assert.Contains("prompt: RIP-560 / Inserisci quantità", s[1]);
            Assert.Contains("row ScanListView#2: RIP-560 | Ripiano 560 | 6 | 3 |", s[2]);
            Assert.Equal(3, QtVerified(server, 503));
        }

        [Fact]
        public void FiltersNarrowTheRowsAndResetShowsAll()
        {
            using var server = new ServerProcess();
            var s = OnScanPage(new Phone(server), "scan RIP-560|6", "tap Filters", "tap CheckBox#1", "tap CheckBox#1", "tap CheckBox#2",
                "tap CheckBox#2", "tap CheckBox#3", "tap Rimuovi filtri", "pick _extra1Picker 1", "tap Rimuovi filtri");
            // With RIP-560 verified to its full 6, the first box leaves the other two rows, the
            // second leaves only RIP-560 and the third leaves none; the reset in s[7] shows all
            // three.
            Assert.Contains("picker _extra1Picker \"Impiallacciatura front.\": Rovere | Bianco", s[1]);
            Assert.Equal(2, Rows(s[2]).Length);
            Assert.DoesNotContain("RIP-560 |", s[2]);
            Assert.Single(Rows(s[4]));
            Assert.Contains("RIP-560 |", s[4]);
            Assert.Empty(Rows(s[6]));
            Assert.Equal(3, Rows(s[7]).Length);
            // Picking index 1, Bianco, leaves only RIP-560, now numbered row 0.
            Assert.Single(Rows(s[8]));
            Assert.Contains("row ScanListView#0: RIP-560", s[8]);
            Assert.Equal(3, Rows(s[9]).Length);
        }

        [Fact]
        public void ProjectCodeByCameraOrScannerOpensItsPhases()
        {
            using var server = new ServerProcess();
            var s = Steps(new Phone(server), "tap photo_camera", "camera C24-050", "back", "scan C24-040", "scan NOPE", "tap ProcessingProjectList#0", "back", "back", "scan NOPE");
            // The test starts on the job selector: a photographed project code opens that
            // project's phases, and after back the scanner does the same for another code.
            Assert.StartsWith("== ProjectSelectorPage ==", s[1]);
            Assert.Contains("C24-050 | Ufficio Ferrari", s[1]);
            Assert.StartsWith("== ProjectSelectorPage ==", s[3]);
            Assert.Contains("C24-040 | Cucina Verdi", s[3]);
            // An unknown code keeps the selected project.
            Assert.StartsWith("== ProjectSelectorPage ==", s[4]);
            Assert.Contains("C24-040 | Taglio", s[5]);
            Assert.Contains("row ScanListView#1: FIA-600", s[5]);
            // After two backs from the scan page, an unknown code leaves the job selector open.
            Assert.StartsWith("== JobSelectorPage ==", s[8]);
        }
    }
}
