/*
 * Copies data from the old storage into the new one on its first load and deletes the old copy,
 * then serves everything from the new one.
 */
using Alsanor.Services.Core.Data;

namespace Alsanor.Services.Core.Storage
{
    /// <summary>
    /// Moves the named data from an old storage to a new one as it is read; writes go to the new one.
    /// </summary>
    public class SbsMigratingStorage : ISbsStorage
    {
        private readonly ISbsStorage from;
        private readonly ISbsStorage to;

        public SbsMigratingStorage(ISbsStorage from, ISbsStorage to)
        {
            this.from = from;
            this.to = to;
        }

        public SbsRichData Load(string name)
        {
            // Copying only when the new storage lacks the name keeps a newer save from being
            // overwritten by an old one.
            if (!to.Exists(name) && from.Exists(name))
            {
                to.Save(name, from.Load(name));
                from.Delete(name);
            }
            return to.Load(name);
        }

        public void Save(string name, string contents, int format_version)
        {
            to.Save(name, contents, format_version);
        }

        public void Save(string name, SbsRichData data)
        {
            to.Save(name, data);
        }

        public void Delete(string name)
        {
            if (from.Exists(name))
            {
                from.Delete(name);
            }
            if (to.Exists(name))
            {
                to.Delete(name);
            }
        }

        public bool Exists(string name)
        {
            // True also while data still sits only in the old storage, before its first load moves
            // it.
            return to.Exists(name) || from.Exists(name);
        }
    }
}
