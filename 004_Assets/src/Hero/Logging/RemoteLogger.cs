/*
 * Formats messages and forwards them to the server's Papertrail sender, gated by a static integer
 * verbosity threshold.
 */
namespace Hero.Logging
{
    using Logging;
    using Hero.Network;

    public class RemoteLogger
    {
        static int LoggingVerbosity;

        public static void SetVerbosity(int verbosity)
        {
            LoggingVerbosity = verbosity;
        }

        public static void Log(string message, LogSeverity severity, params object[] args)
        {
            // Verbosity starts at 0, so nothing is sent until SetVerbosity raises it. With
            // verbosity 30, a severity whose integer value is 20 is sent and one of 30 is not.
            if (Server.Instance != null && (int)severity < LoggingVerbosity)
            {
                string finalMessage = StringUtils.SafeFormat(message, args);
                Server.Instance.SendMessageToPapertrail(finalMessage, LoggingVerbosity < 40);
            }
        }
    }
}
