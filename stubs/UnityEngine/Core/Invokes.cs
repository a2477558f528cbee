// Part of the stand-in for Unity's engine (UnityEngine): MonoBehaviour.Invoke on the player loop.
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class Invokes
    {
        private sealed class Entry
        {
            internal MonoBehaviour owner;
            internal string method;
            internal float time;
            internal bool cancelled;
        }

        private static readonly List<Entry> s_Entries = new List<Entry>();

        internal static void Add(MonoBehaviour owner, string method, float time)
        {
            s_Entries.Add(new Entry { owner = owner, method = method, time = Time.time + time });
        }

        internal static void Cancel(MonoBehaviour owner)
        {
            foreach (Entry e in s_Entries)
            {
                if (e.owner == owner)
                    e.cancelled = true;
            }
            s_Entries.RemoveAll(e => e.cancelled);
        }

        internal static void Run()
        {
            foreach (Entry e in s_Entries.ToArray())
            {
                if (e.cancelled || e.time > Time.time)
                    continue;
                if (e.owner.m_Destroyed)
                {
                    e.cancelled = true;
                    continue;
                }
                if (!e.owner.m_GameObject.activeInHierarchy)
                    continue;
                e.cancelled = true;
                Messages.CallByName(e.owner, e.method);
            }
            s_Entries.RemoveAll(e => e.cancelled);
        }

        internal static void Reset()
        {
            s_Entries.Clear();
        }
    }
}
