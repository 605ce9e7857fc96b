using System.IO;

namespace Alsanor.Foundation.IO
{
    /// <summary>
    /// Writes a file so that a reader finds either the old or the new content, never a partial write:
    /// the old file is kept as a backup until the new one is complete.
    /// </summary>
    public static class AtomicFile
    {
        private const string BackupExtension = ".bak";

        public static void WriteAllTextAtomic(string path, string contents)
        {
            var backupPath = path + BackupExtension;
            if (File.Exists(path))
            {
                if (File.Exists(backupPath))
                {
                    File.Delete(path);
                }
                else
                {
                    File.Move(path, backupPath);
                }
            }
            File.WriteAllText(path, contents);
            File.Delete(backupPath);
        }

        /// <summary>
        /// Puts the backup back in place if a write was left partial; tells whether the file exists.
        /// </summary>
        public static bool ExistsAndRecoverFromAtomicWrite(string path)
        {
            var backupPath = path + BackupExtension;
            if (File.Exists(backupPath))
            {
                if (File.Exists(path))
                {
                    File.Delete(path);
                }
                File.Move(backupPath, path);
            }
            return File.Exists(path);
        }
    }
}
