// Stand-in for the engine's Debug log and UnityException: messages go to standard error; a logged
// exception is also kept in EngineLoop.Errors so tests can see what scripts threw.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        static void Write(string kind, object message) { Console.Error.WriteLine(kind + (message == null ? "Null" : message.ToString())); }

        public static void Log(object message) { Write("", message); }
        /// <summary>
        /// The context object is ignored here, unlike Unity, which uses it to link the console
        /// entry to that object.
        /// </summary>
        public static void Log(object message, Object context) { Write("", message); }
        public static void LogWarning(object message) { Write("Warning: ", message); }
        public static void LogWarning(object message, Object context) { Write("Warning: ", message); }
        public static void LogError(object message) { Write("Error: ", message); }
        public static void LogError(object message, Object context) { Write("Error: ", message); }
        public static void LogFormat(string format, params object[] args) { Write("", string.Format(format, args)); }
        public static void LogWarningFormat(string format, params object[] args) { Write("Warning: ", string.Format(format, args)); }
        public static void LogErrorFormat(string format, params object[] args) { Write("Error: ", string.Format(format, args)); }
        public static void LogException(Exception exception)
        {
            EngineLoop.Log(exception);
            Write("Exception: ", exception);
        }
        public static void LogException(Exception exception, Object context) { LogException(exception); }
    }

    public class UnityException : Exception
    {
        public UnityException() { }
        public UnityException(string message) : base(message) { }
        public UnityException(string message, Exception inner) : base(message, inner) { }
    }
}
