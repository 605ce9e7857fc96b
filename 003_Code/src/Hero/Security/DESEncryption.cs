/*
 * Encrypts a string with DES under a key derived from a password, and reverses it. Encrypt puts a
 * fresh random 8-byte IV in the clear ahead of the ciphertext and Base64-encodes both. TryDecrypt
 * reads that IV back, derives the same key from it and the password, and decrypts the rest. Both
 * methods must agree on iteration count, key length and IV length, or the keys no longer match.
 */
using System;
using System.IO;
using System.Security.Cryptography;

namespace Hero.Security
{
    public class DESEncryption : IEncryption
    {
        private const Int32 Iterations = 1000;

        public String Encrypt(String plainText, String password)
        {
            if (plainText == null) 
                throw new ArgumentNullException("plainText");
            if (String.IsNullOrEmpty(password))
                throw new ArgumentNullException("password");

            var algorithm = new DESCryptoServiceProvider();
            // The IV also serves as the PBKDF2 salt, so each call yields a different key and a
            // different output even for equal inputs.
            algorithm.GenerateIV();
            var passwordBytes = new Rfc2898DeriveBytes(password, algorithm.IV, Iterations);
            var key = passwordBytes.GetBytes(8);

            using (var memoryStream = new MemoryStream())
            {
                using (var cryptoStream = new CryptoStream(memoryStream, algorithm.CreateEncryptor(key, algorithm.IV), CryptoStreamMode.Write))
                {
                    // Written to the underlying stream, bypassing the encryptor, so the first 8
                    // bytes of the output stay plain for TryDecrypt to read.
                    memoryStream.Write(algorithm.IV, 0, algorithm.IV.Length);
                    var plainTextBytes = System.Text.Encoding.UTF8.GetBytes(plainText);
                    cryptoStream.Write(plainTextBytes, 0, plainTextBytes.Length);
                    cryptoStream.FlushFinalBlock();

                    // After FlushFinalBlock the padded last block is in memoryStream; for example,
                    // 5 bytes of text pad to one 8-byte block, which gives 16 bytes with the IV
                    // and 24 Base64 characters.
                    return Convert.ToBase64String(memoryStream.ToArray());
                }
            }
        }

        public Boolean TryDecrypt(String cipherText, String password, out String plainText)
        {
            if (String.IsNullOrEmpty(cipherText) || String.IsNullOrEmpty(password))
            {
                plainText = String.Empty;
                return false;
            }

            try
            {
                // Bad Base64, a wrong password that fails the padding check, or any other
                // exception lands in the catch, which returns false with empty text.
                var cipherTextBytes = Convert.FromBase64String(cipherText);
                using (var memoryStream = new MemoryStream(cipherTextBytes))
                {
                    var decryptionAlgorithm = new DESCryptoServiceProvider();
                    var iv = new Byte[8];
                    memoryStream.Read(iv, 0, iv.Length);

                    var passwordBytes = new Rfc2898DeriveBytes(password, iv, Iterations);
                    var key = passwordBytes.GetBytes(8);

                    using (var cryptoStream = new CryptoStream(memoryStream, decryptionAlgorithm.CreateDecryptor(key, iv), CryptoStreamMode.Read))
                    using (var streamReader = new StreamReader(cryptoStream))
                    {
                        plainText = streamReader.ReadToEnd();
                        return true;
                    }
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                plainText = String.Empty;
                return false;
            }
        }
    }
}
