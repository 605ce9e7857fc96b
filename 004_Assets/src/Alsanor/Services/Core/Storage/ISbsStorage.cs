/*
 * Keeps named data records together with their format version, and the same name serves as the key
 * for saving, loading, checking and deleting them.
 */
using Alsanor.Services.Core.Data;

namespace Alsanor.Services.Core.Storage
{
    public interface ISbsStorage
    {
        SbsRichData Load(string name);
        void Save(string name, string contents, int format_version);
        void Save(string name, SbsRichData data);
        void Delete(string name);
        bool Exists(string name);
    }
}
