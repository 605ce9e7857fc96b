namespace Alsanor.Foundation.Tools
{
    /// <summary>
    /// Severity level of a log message.
    /// </summary>    
    public enum SeverityId
    {
        /// <summary>
        /// No level has been set.
        /// </summary>
        NotSet,
        /// <summary>
        /// Informational.
        /// </summary>
        Debug,
        /// <summary>
        /// General information.
        /// </summary>
        Info,
        /// <summary>
        /// Minor error.
        /// </summary>
        Warning,
        /// <summary>
        /// Bad news.
        /// </summary>
        Error,
        /// <summary>
        /// No messages are logged.
        /// </summary>
        Silent
    }
}
