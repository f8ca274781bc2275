// Stand-in for UnityEngine.Debug (engine stand-in; no Unity here): one line to standard output
// for each message. Tests and the player can listen to the lines through `logged`.
using System;

namespace UnityEngine
{
    public enum LogType
    {
        Error = 0,
        Assert = 1,
        Warning = 2,
        Log = 3,
        Exception = 4
    }

    public static class Debug
    {
        public static event Action<LogType, string> logged;

        static void Write(LogType type, string text)
        {
            string prefix = type == LogType.Log ? "" : type + ": ";
            Console.Out.WriteLine(prefix + text);
            if (logged != null)
            {
                logged(type, text);
            }
        }

        public static void Log(object message)
        {
            Write(LogType.Log, message == null ? "Null" : message.ToString());
        }

        /// <summary>
        /// The context is dropped; Unity uses it to pick out that object in the editor's console.
        /// </summary>
        public static void Log(object message, Object context)
        {
            Log(message);
        }

        public static void LogWarning(object message)
        {
            Write(LogType.Warning, message == null ? "Null" : message.ToString());
        }

        public static void LogWarning(object message, Object context)
        {
            LogWarning(message);
        }

        public static void LogError(object message)
        {
            Write(LogType.Error, message == null ? "Null" : message.ToString());
        }

        public static void LogError(object message, Object context)
        {
            LogError(message);
        }

        public static void LogFormat(string format, params object[] args)
        {
            Log(string.Format(format, args));
        }

        public static void LogException(Exception exception)
        {
            Write(LogType.Exception, exception.ToString().Replace(Environment.NewLine, " | "));
        }

        /// <summary>
        /// Draws nothing; Unity draws the ray in the editor's Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir)
        {
        }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color)
        {
        }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration)
        {
        }
    }
}
