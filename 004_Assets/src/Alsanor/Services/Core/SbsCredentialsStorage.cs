/*
 * Saves the credentials as JSON under one fixed file name in the given storage, tagged with format
 * version 1, and reads them back the same way.
 */
using Alsanor.Foundation.Json;
using Alsanor.Services.Core.Data;
using Alsanor.Services.Core.Storage;

namespace Alsanor.Services.Core
{
    /// <summary>
    /// Keeps the user's credentials in a storage.
    /// </summary>
    public class SbsCredentialsStorage
    {
        private const string FILE_NAME = "Alsanor.Sbs.Credentials.json";
        private const int FORMAT_VERSION = 1;

        private readonly ISbsStorage storage;

        public SbsCredentialsStorage(ISbsStorage storage)
        {
            this.storage = storage;
        }

        public SbsCredentials LoadCredentials()
        {
            SbsRichData data = storage.Load(FILE_NAME);
            // Null when the storage has nothing under that name; the stored format version is not
            // checked here.
            return data == null ? null : JSON.Deserialize<SbsCredentials>(data.Data);
        }

        public void SaveCredentials(SbsCredentials credentials)
        {
            storage.Save(FILE_NAME, JSON.Serialize(credentials), FORMAT_VERSION);
        }
    }
}
