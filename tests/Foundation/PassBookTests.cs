/*
 * Saves a passbook holding one passport to a fresh directory and loads it back. The passport's
 * provider id returns its user name, and a provider never added yields a passport with no user id.
 */
using System.IO;
using Alsanor.Services.Identity;
using Xunit;

namespace Tests.Foundation
{
    public class PassBookTests
    {
        [Fact]
        public void APassbookKeptOnDiskGivesBackTheIdentityOfEachProvider()
        {
            // A random directory name keeps separate runs from reading each other's passbook.
            var directory = Path.Combine(Path.GetTempPath(), "PassBookTests-" + Path.GetRandomFileName());
            Directory.CreateDirectory(directory);
            var passbook = new PassBook();
            passbook.Add(new Passport { UserId = "g-42", UserName = "Aldric", ProviderId = "google_play" });
            PassBook.SavePassbook(passbook, directory);

            var loaded = PassBook.LoadPassbook(directory);
            Assert.Equal("Aldric", loaded.GetIdentityOf("google_play").ValueOr(new Passport()).UserName);
            Assert.Null(loaded.GetIdentityOf("game_center").ValueOr(new Passport()).UserId);
        }
    }
}
