// Part of the stand-in for Unity's engine (UnityEngine): Debug, writing to the console and raising Application.logMessageReceived.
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
        private static bool s_InCallback;

        public static void Log(object message) { Write(LogType.Log, message); }
        /// <summary>
        /// The context argument is ignored here, while Unity uses it to link the message to that
        /// object in the Console.
        /// </summary>
        public static void Log(object message, Object context) { Write(LogType.Log, message); }
        public static void LogWarning(object message) { Write(LogType.Warning, message); }
        public static void LogWarning(object message, Object context) { Write(LogType.Warning, message); }
        public static void LogError(object message) { Write(LogType.Error, message); }
        public static void LogError(object message, Object context) { Write(LogType.Error, message); }

        public static void LogException(Exception exception)
        {
            Emit(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "");
        }

        private static void Write(LogType type, object message)
        {
            string text = message == null ? "Null" : message.ToString();
            // Only errors pass a stack trace to the handler in this stub, whereas Unity also gives
            // one for warnings and plain logs unless stack traces are turned off for that log
            // type.
            Emit(type, text, type == LogType.Error ? Environment.StackTrace : "");
        }

        private static void Emit(LogType type, string condition, string stackTrace)
        {
            if (type == LogType.Log)
                Console.Out.WriteLine(condition);
            else
                Console.Error.WriteLine(type + ": " + condition + (type == LogType.Exception ? "\n" + stackTrace : ""));
            Application.LogCallback handler = Application.s_LogMessageReceived;
            if (handler == null || s_InCallback)
                return;
            s_InCallback = true;
            try
            {
                handler(condition, stackTrace, type);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("Exception in a log callback: " + e);
            }
            finally
            {
                s_InCallback = false;
            }
        }
    }
}
