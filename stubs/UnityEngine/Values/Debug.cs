// Stand-in for Unity's UnityEngine.Debug (engine not available here): writes to the console with a prefix and raises
// Application.logMessageReceived, as the engine does.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        static readonly object gate = new object();

        public static void Log(object message) => Write(LogType.Log, message);
        public static void LogWarning(object message) => Write(LogType.Warning, message);
        public static void LogError(object message) => Write(LogType.Error, message);
        public static void LogFormat(string format, params object[] args) => Write(LogType.Log, string.Format(format, args));

        public static void LogException(Exception exception)
        {
            string condition = exception.GetType().Name + ": " + exception.Message;
            Emit(LogType.Exception, condition, exception.StackTrace ?? string.Empty);
        }

        static void Write(LogType type, object message)
        {
            string text = message == null ? "Null" : message.ToString();
            Emit(type, text, new System.Diagnostics.StackTrace(2, false).ToString());
        }

        static void Emit(LogType type, string condition, string stackTrace)
        {
            string prefix = type == LogType.Log ? "[Log] " : "[" + type + "] ";
            lock (gate)
            {
                Console.WriteLine(prefix + condition);
                if (type == LogType.Exception) Console.WriteLine(stackTrace);
            }
            // The event is raised on whatever thread logged, unlike Unity, which raises
            // logMessageReceived only on the main thread.
            Application.RaiseLog(condition, stackTrace, type);
        }
    }
}
