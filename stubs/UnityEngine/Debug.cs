// Stands in for Unity's engine (UnityEngine.Debug): writes the log to the standard output (warnings and errors to
// standard error), as the player's log file, whatever the game sets the Console's writer to, and tells
// Application.logMessageReceived.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Debug
    {
        static readonly TextWriter log = new StreamWriter(Console.OpenStandardOutput()) { AutoFlush = true };

        public static void Log(object message)
        {
            log.WriteLine(message);
            Application.RaiseLogMessage(message == null ? "Null" : message.ToString(), string.Empty, LogType.Log);
        }

        public static void LogFormat(string format, params object[] args)
        {
            log.WriteLine(format, args);
            Application.RaiseLogMessage(string.Format(format, args), string.Empty, LogType.Log);
        }

        public static void LogWarning(object message)
        {
            Console.Error.WriteLine("Warning: " + message);
            Application.RaiseLogMessage(message == null ? "Null" : message.ToString(), string.Empty, LogType.Warning);
        }

        public static void LogError(object message)
        {
            Console.Error.WriteLine("Error: " + message);
            Application.RaiseLogMessage(message == null ? "Null" : message.ToString(), string.Empty, LogType.Error);
        }

        public static void LogException(Exception exception)
        {
            Console.Error.WriteLine("Exception: " + exception);
            Application.RaiseLogMessage(exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? string.Empty, LogType.Exception);
        }
    }

    public enum LogType
    {
        Error,
        Assert,
        Warning,
        Log,
        Exception
    }
}
