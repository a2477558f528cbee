// Part of the stand-in for Unity's engine (UnityEngine): Application, with fixed values and the data paths.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        internal static LogCallback s_LogMessageReceived;

        public static event LogCallback logMessageReceived
        {
            add { s_LogMessageReceived += value; }
            remove { s_LogMessageReceived -= value; }
        }

        public static int targetFrameRate = -1;

        /// <summary>
        /// These are fixed here, whereas Unity reports the real play state, whether it runs in the
        /// editor, and the project's version setting.
        /// </summary>
        public static bool isPlaying { get { return true; } }
        public static bool isEditor { get { return false; } }
        public static string version { get { return "1.0"; } }

        // ARA_DATA_PATH when set, else PersistentData in the current directory.
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("ARA_DATA_PATH");
                return string.IsNullOrEmpty(path) ? Path.Combine(Directory.GetCurrentDirectory(), "PersistentData") : path;
            }
        }

        public static string streamingAssetsPath
        {
            get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); }
        }

        public static void Quit()
        {
            // The player ends, as on a device.
            Engine.SendToAll(Message.OnApplicationQuit, null);
            Environment.Exit(0);
        }

        public static void OpenURL(string url)
        {
            // Unity opens the URL with the system's default handler, while this stub only logs it.
            Debug.Log("OpenURL: " + url);
        }

        internal static void Reset()
        {
            s_LogMessageReceived = null;
            targetFrameRate = -1;
        }
    }
}
