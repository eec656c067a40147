// Stand-in for UnityEngine.Debug (Unity engine): log messages go to the console and to
// Application.logMessageReceived; drawing calls draw nothing.
using System;

namespace UnityEngine
{
    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        public static void Log(object message) => Write(LogType.Log, message);
        public static void Log(object message, Object context) => Write(LogType.Log, message);
        public static void LogWarning(object message) => Write(LogType.Warning, message);
        public static void LogWarning(object message, Object context) => Write(LogType.Warning, message);
        public static void LogError(object message) => Write(LogType.Error, message);
        public static void LogError(object message, Object context) => Write(LogType.Error, message);
        public static void LogException(Exception exception) => Write(LogType.Exception, exception);
        public static void LogException(Exception exception, Object context) => Write(LogType.Exception, exception);
        public static void Assert(bool condition) { if (!condition) Write(LogType.Assert, "Assertion failed"); }
        public static void Assert(bool condition, object message) { if (!condition) Write(LogType.Assert, message); }

        private static void Write(LogType type, object message)
        {
            var text = message is Exception e ? $"{e.GetType().Name}: {e.Message}" : message?.ToString() ?? "Null";
            // Only exceptions carry a stack trace here, whereas Unity also passes one for plain
            // log messages, as its stack trace settings allow.
            var stack = message is Exception ex ? ex.StackTrace ?? string.Empty : string.Empty;
            var prefix = type == LogType.Log ? "" : type == LogType.Warning ? "Warning: " : type == LogType.Exception ? "Exception: " : "Error: ";
            lock (Console.Out) Console.Out.WriteLine(prefix + text);
            Application.RaiseLog(text, stack, type);
        }
    }
}
