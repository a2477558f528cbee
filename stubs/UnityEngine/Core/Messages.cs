// Part of the stand-in for Unity's engine (UnityEngine): Unity's messages (Awake, Update, ...) found by name and called by reflection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Only these messages are looked up and sent here; Unity also sends others, such as
    /// OnApplicationPause, OnGUI and the 2D trigger and collision messages, and this table has no
    /// entry for them.
    /// </summary>
    internal enum Message
    {
        Awake,
        OnEnable,
        Start,
        Update,
        LateUpdate,
        FixedUpdate,
        OnDisable,
        OnDestroy,
        OnApplicationFocus,
        OnApplicationQuit,
        Count
    }

    internal static class Messages
    {
        private const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private static readonly Dictionary<Type, MethodInfo[]> s_Cache = new Dictionary<Type, MethodInfo[]>();

        // The most derived method of that name, of any access, declared below MonoBehaviour.
        internal static MethodInfo Find(Type type, string name, int paramCount)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(Flags))
                {
                    if (m.Name == name && m.GetParameters().Length == paramCount && !m.IsGenericMethodDefinition)
                        return m;
                }
            }
            return null;
        }

        private static MethodInfo Get(Type type, Message message)
        {
            MethodInfo[] methods;
            if (!s_Cache.TryGetValue(type, out methods))
            {
                methods = new MethodInfo[(int)Message.Count];
                for (int i = 0; i < methods.Length; i++)
                {
                    Message m = (Message)i;
                    int count = m == Message.OnApplicationFocus ? 1 : 0;
                    methods[i] = Find(type, m.ToString(), count);
                }
                s_Cache[type] = methods;
            }
            return methods[(int)message];
        }

        internal static bool Has(MonoBehaviour mb, Message message)
        {
            return Get(mb.GetType(), message) != null;
        }

        // Calls the message; an exception from the script is logged and the loop goes on, as in Unity.
        internal static void Send(MonoBehaviour mb, Message message, object arg = null)
        {
            MethodInfo m = Get(mb.GetType(), message);
            if (m == null)
                return;
            object result = Call(mb, m, m.GetParameters().Length == 1 ? new object[] { arg } : null);
            if (message == Message.Start && result is IEnumerator routine && !mb.m_Destroyed)
                Coroutines.Start(mb, routine);
        }

        internal static object CallByName(MonoBehaviour mb, string methodName)
        {
            MethodInfo m = Find(mb.GetType(), methodName, 0);
            if (m == null)
            {
                Debug.LogError("Trying to Invoke method: " + mb.GetType().Name + "." + methodName + " couldn't be called.");
                return null;
            }
            return Call(mb, m, null);
        }

        private static object Call(object target, MethodInfo m, object[] args)
        {
            try
            {
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }
    }
}
