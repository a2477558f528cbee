// Part of the stand-in for Unity's engine (UnityEngine): PlayerPrefs, kept in Application.persistentDataPath/PlayerPrefs.txt.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// Only string and int values are kept; Unity's PlayerPrefs also has float values, HasKey and
    /// DeleteKey, and keeps its data in the platform's own store, not in a text file.
    /// </summary>
    public static class PlayerPrefs
    {
        // One line a key: the key, a tab, the kind (s or i), a tab, the value; \ \t \n escaped.
        private static Dictionary<string, object> s_Values;

        private static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); }
        }

        private static Dictionary<string, object> Values
        {
            get
            {
                if (s_Values == null)
                {
                    s_Values = new Dictionary<string, object>();
                    if (File.Exists(FilePath))
                    {
                        foreach (string line in File.ReadAllLines(FilePath, Encoding.UTF8))
                        {
                            string[] parts = line.Split('\t');
                            if (parts.Length != 3)
                                continue;
                            string value = Unescape(parts[2]);
                            int i;
                            if (parts[1] == "i" && int.TryParse(value, out i))
                                s_Values[Unescape(parts[0])] = i;
                            else
                                s_Values[Unescape(parts[0])] = value;
                        }
                    }
                }
                return s_Values;
            }
        }

        public static void SetString(string key, string value)
        {
            Values[key] = value ?? "";
            // Every set writes the whole file at once, whereas Unity writes to disk only on Save
            // or when the application quits.
            Save();
        }

        public static void SetInt(string key, int value)
        {
            Values[key] = value;
            Save();
        }

        public static string GetString(string key, string defaultValue = "")
        {
            object v;
            return Values.TryGetValue(key, out v) && v is string s ? s : defaultValue;
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            object v;
            return Values.TryGetValue(key, out v) && v is int i ? i : defaultValue;
        }

        public static void Save()
        {
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<string, object> kv in Values)
            {
                sb.Append(Escape(kv.Key)).Append('\t').Append(kv.Value is int ? "i" : "s").Append('\t')
                    .Append(Escape(kv.Value.ToString())).Append('\n');
            }
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            File.WriteAllText(FilePath, sb.ToString(), new UTF8Encoding(false));
        }

        private static string Escape(string s)
        {
            return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        }

        private static string Unescape(string s)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c == '\\' && i + 1 < s.Length)
                {
                    char n = s[++i];
                    sb.Append(n == 't' ? '\t' : n == 'n' ? '\n' : n == 'r' ? '\r' : n);
                }
                else
                {
                    sb.Append(c);
                }
            }
            return sb.ToString();
        }

        // Forgets what was read, so the file is read again (for tests).
        internal static void Reset()
        {
            s_Values = null;
        }
    }
}
