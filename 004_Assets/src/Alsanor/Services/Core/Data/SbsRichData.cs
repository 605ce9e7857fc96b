namespace Alsanor.Services.Core.Data
{
    /// <summary>
    /// Stored data with the version of the format it was written in.
    /// </summary>
    public class SbsRichData : ISbsData
    {
        public string Data { get; set; }
        /// <summary>
        /// Lets a reader tell which layout Data is in.
        /// </summary>
        public int FormatVersion { get; set; }
    }
}
