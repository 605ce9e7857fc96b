// Stands in for Unity's engine (UnityEngine.Debug): writes the log to the console (warnings and errors to
// standard error) and tells Application.logMessageReceived.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
            Application.RaiseLogMessage(message == null ? "Null" : message.ToString(), string.Empty, LogType.Log);
        }

        public static void LogFormat(string format, params object[] args)
        {
            Console.WriteLine(format, args);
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
