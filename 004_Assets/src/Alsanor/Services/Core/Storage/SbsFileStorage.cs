/*
 * Stores each name as a file on disk, written through AtomicFile so that an interrupted write
 * leaves the previous content to recover.
 */
using System.IO;
using Alsanor.Foundation.IO;
using Alsanor.Services.Core.Data;

namespace Alsanor.Services.Core.Storage
{
    /// <summary>
    /// Keeps each named data in the file of that name: the format version on the first line, then the data.
    /// </summary>
    public class SbsFileStorage : ISbsStorage
    {
        public SbsRichData Load(string name)
        {
            // Exists also restores a backup left by an unfinished write before the file is read.
            if (!Exists(name))
            {
                return null;
            }
            string text = File.ReadAllText(name);
            int lineEnd = text.IndexOf('\n');
            // Only the first newline splits the text: for 1, a newline, then a two-line JSON body,
            // the version is 1 and the body keeps its inner newline.
            return new SbsRichData { FormatVersion = int.Parse(text.Substring(0, lineEnd)), Data = text.Substring(lineEnd + 1) };
        }

        public void Save(string name, string contents, int format_version)
        {
            AtomicFile.WriteAllTextAtomic(name, format_version + "\n" + contents);
        }

        public void Save(string name, SbsRichData data)
        {
            Save(name, data.Data, data.FormatVersion);
        }

        public void Delete(string name)
        {
            File.Delete(name);
        }

        public bool Exists(string name)
        {
            return AtomicFile.ExistsAndRecoverFromAtomicWrite(name);
        }
    }
}
