namespace Alsanor.Foundation.Tools
{
    /// <summary>
    /// Delegate for receiving log messages (also used for logging sessions).
    /// </summary>    
    public delegate void LogHandler(string message, SeverityId severity);
}
