/*
 * Wraps another storage and prefixes each saved text with a Base64 HMAC-SHA256 of it, keyed by the
 * UTF-8 bytes of the game id. Load checks that line and strips it, while the format version passes
 * through unchanged.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using Alsanor.Services.Core.Data;

namespace Alsanor.Services.Core.Storage
{
    /// <summary>
    /// Keeps the named data signed with the game's key, the signature on the first line; data whose
    /// signature doesn't match is refused as corrupt.
    /// </summary>
    public class SbsSignedStorage : ISbsStorage
    {
        private readonly ISbsStorage storage;
        private readonly byte[] key;

        public SbsSignedStorage(ISbsStorage storage, string gameId)
        {
            this.storage = storage;
            // A different game id gives a different key, so data signed under one id fails the
            // check under another.
            key = Encoding.UTF8.GetBytes(gameId);
        }

        public SbsRichData Load(string name)
        {
            SbsRichData signed = storage.Load(name);
            if (signed == null)
            {
                return null;
            }
            int lineEnd = signed.Data.IndexOf('\n');
            // With no newline there is no signature line, and the data is refused like a mismatch.
            string contents = lineEnd < 0 ? null : signed.Data.Substring(lineEnd + 1);
            // The contents "abc" are stored as the signature of "abc", a newline, then abc;
            // changing any byte of abc changes the expected signature.
            if (contents == null || signed.Data.Substring(0, lineEnd) != Sign(contents))
            {
                throw new InvalidOperationException(string.Format("Signature of '{0}' doesn't match its data.", name));
            }
            return new SbsRichData { Data = contents, FormatVersion = signed.FormatVersion };
        }

        public void Save(string name, string contents, int format_version)
        {
            storage.Save(name, Sign(contents) + "\n" + contents, format_version);
        }

        public void Save(string name, SbsRichData data)
        {
            Save(name, data.Data, data.FormatVersion);
        }

        public void Delete(string name)
        {
            storage.Delete(name);
        }

        public bool Exists(string name)
        {
            return storage.Exists(name);
        }

        private string Sign(string contents)
        {
            using (var hmac = new HMACSHA256(key))
            {
                return Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes(contents)));
            }
        }
    }
}
