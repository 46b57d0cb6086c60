using System.IO;
using Xunit;

namespace Work.Tests
{
    public class LoginTests
    {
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
            Assert.Contains("12 | Rossi", page);
            Assert.StartsWith("== JobSelectorPage ==", Phone.LastPage(phone.Run("show")));
        }
    }
}
