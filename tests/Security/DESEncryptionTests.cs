/*
 * Round-trips a short text through DESEncryption with its password, then checks that a different
 * password doesn't give it back.
 */
using Hero.Security;
using Xunit;

namespace Tests.Security
{
    public class DESEncryptionTests
    {
        [Fact]
        public void EncryptedTextComesBackWithItsPasswordOnly()
        {
            var encryption = new DESEncryption();
            var cipherText = encryption.Encrypt("gold=1200", "device-secret");

            Assert.NotEqual("gold=1200", cipherText);
            string plainText;
            Assert.True(encryption.TryDecrypt(cipherText, "device-secret", out plainText));
            Assert.Equal("gold=1200", plainText);

            string wrongText;
            // The return value is ignored: with the wrong password only the text must differ,
            // whatever TryDecrypt reports.
            encryption.TryDecrypt(cipherText, "another-secret", out wrongText);
            Assert.NotEqual("gold=1200", wrongText);
        }
    }
}
