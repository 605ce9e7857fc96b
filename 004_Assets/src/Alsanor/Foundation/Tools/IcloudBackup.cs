namespace Alsanor.Foundation.Tools
{
    public static class IcloudBackup
    {
        /// <summary>
        /// Keeps the file out of the device's iCloud backup. Only the iOS player backs files up to iCloud,
        /// through its native plugin; this build has no iCloud backup, so there is nothing to exclude.
        /// </summary>
        public static void Exclude(string path)
        {
        }
    }
}
