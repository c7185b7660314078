// Stand-in for UnityEngine.Debug (Unity engine): log calls raise Application.logMessageReceived (and stderr if Engine.EchoLog).
using System;

namespace UnityEngine
{
    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public sealed class Debug
    {
        static string Str(object message) => message == null ? "Null" : message.ToString();

        public static void Log(object message) => Emit(LogType.Log, Str(message), "");
        /// <summary>
        /// The context object is dropped; each overload with one logs as the one without.
        /// </summary>
        public static void Log(object message, Object context) => Log(message);
        public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
        public static void LogFormat(Object context, string format, params object[] args) => Log(string.Format(format, args));
        public static void LogWarning(object message) => Emit(LogType.Warning, Str(message), "");
        public static void LogWarning(object message, Object context) => LogWarning(message);
        public static void LogWarningFormat(string format, params object[] args) => LogWarning(string.Format(format, args));
        public static void LogWarningFormat(Object context, string format, params object[] args) => LogWarning(string.Format(format, args));
        public static void LogError(object message) => Emit(LogType.Error, Str(message), "");
        public static void LogError(object message, Object context) => LogError(message);
        public static void LogErrorFormat(string format, params object[] args) => LogError(string.Format(format, args));
        public static void LogErrorFormat(Object context, string format, params object[] args) => LogError(string.Format(format, args));
        public static void LogAssertion(object message) => Emit(LogType.Assert, Str(message), "");
        public static void LogException(Exception exception) => LogException(exception, null);
        public static void LogException(Exception exception, Object context)
        {
            if (exception == null) { Emit(LogType.Exception, "Null", ""); return; }
            Emit(LogType.Exception, $"{exception.GetType().Name}: {exception.Message}", exception.StackTrace ?? "");
        }
        public static void Assert(bool condition) { if (!condition) LogAssertion("Assertion failed"); }
        public static void Assert(bool condition, object message) { if (!condition) LogAssertion(message); }

        /// <summary>
        /// All DrawLine and DrawRay overloads draw nothing here.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration, bool depthTest) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration, bool depthTest) { }
        /// <summary>
        /// Break does nothing, and isDebugBuild is always false, whatever the build.
        /// </summary>
        public static void Break() { }
        public static bool isDebugBuild => false;

        static readonly object s_lock = new object();
        static bool s_inCallback;

        static void Emit(LogType type, string condition, string stackTrace)
        {
            lock (s_lock)
            {
                if (Engine.EchoLog)
                {
                    Console.Error.WriteLine($"[{type}] {condition}");
                    if (type == LogType.Exception && stackTrace.Length > 0) Console.Error.WriteLine(stackTrace);
                }
                if (s_inCallback) return;
                s_inCallback = true;
                try { Application.RaiseLog(condition, stackTrace, type); }
                catch (Exception e) { Console.Error.WriteLine("Exception in logMessageReceived handler: " + e); }
                finally { s_inCallback = false; }
            }
        }
    }
}
