/*
 * Passes every call on to the inner storage, with the name placed under basePath by Path.Combine.
 */
using System.IO;
using Alsanor.Services.Core.Data;

namespace Alsanor.Services.Core.Storage
{
    /// <summary>
    /// Keeps the named data in a storage under a folder.
    /// </summary>
    public class SbsBasePathStorage : ISbsStorage
    {
        private readonly string basePath;
        private readonly ISbsStorage storage;

        public SbsBasePathStorage(string basePath, ISbsStorage storage)
        {
            this.basePath = basePath;
            this.storage = storage;
        }

        public SbsRichData Load(string name)
        {
            // For basePath "saves" and name "creds.json", the inner storage sees saves/creds.json
            // with the platform's separator; a rooted name makes Path.Combine drop basePath.
            return storage.Load(Path.Combine(basePath, name));
        }

        public void Save(string name, string contents, int format_version)
        {
            storage.Save(Path.Combine(basePath, name), contents, format_version);
        }

        public void Save(string name, SbsRichData data)
        {
            storage.Save(Path.Combine(basePath, name), data);
        }

        public void Delete(string name)
        {
            storage.Delete(Path.Combine(basePath, name));
        }

        /// <summary>
        /// The inner storage's own Exists check runs on the combined path, so whatever it does
        /// there happens for this name too.
        /// </summary>
        public bool Exists(string name)
        {
            return storage.Exists(Path.Combine(basePath, name));
        }
    }
}
