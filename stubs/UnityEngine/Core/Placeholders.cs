// Part of the stand-in for Unity's engine (UnityEngine): blank placeholders for the assets that do not ship.
// A placeholder prefab grows the components asked of it, and each unset Object field of a component added
// to it gets a blank child (or blank asset) named after the field, so the scripts' references are there.
using System;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    internal static class Placeholders
    {
        private const int MaxDepth = 3;
        private static int s_Depth;

        // A blank asset of the asked type named after the path's last part.
        internal static Object Create(Type type, string path)
        {
            string name = Path.GetFileNameWithoutExtension(path ?? "");
            if (type == typeof(Object) || type == typeof(GameObject))
                return new GameObject(name, true, true, false);
            if (typeof(Component).IsAssignableFrom(type))
            {
                GameObject go = new GameObject(name, true, true, type == typeof(RectTransform));
                return type.IsAbstract || type.IsInterface ? null : go.GetComponent(type);
            }
            if (type.IsAbstract || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null)
                return null;
            Object asset = (Object)Activator.CreateInstance(type, true);
            asset.name = name;
            return asset;
        }

        internal static Component Grow(GameObject go, Type type)
        {
            if (!go.m_Placeholder || go.m_Destroyed || type.IsAbstract || type.IsInterface || !typeof(Component).IsAssignableFrom(type))
                return null;
            // A prefab named after a script of the asked kind (the widget "LoginWidget" asked for its ZWidgetBase) carries that script.
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type named = a.GetType(go.name, false);
                if (named != null && type.IsAssignableFrom(named) && !named.IsAbstract)
                    return go.AddComponent(named);
            }
            return go.AddComponent(type);
        }

        internal static void Fill(Component c)
        {
            foreach (FieldInfo f in Cloner.SerializedFields(c.GetType()))
            {
                Type ft = f.FieldType;
                if (!typeof(Object).IsAssignableFrom(ft) || (f.GetValue(c) as Object) != null)
                    continue;
                object value = null;
                if (ft == typeof(GameObject))
                    value = MakeChild(c, f.Name, false).gameObject;
                else if (ft == typeof(Transform) || ft == typeof(RectTransform))
                    value = MakeChild(c, f.Name, ft == typeof(RectTransform));
                else if (typeof(Component).IsAssignableFrom(ft))
                {
                    if (ft.IsAbstract || s_Depth >= MaxDepth)
                        continue;
                    s_Depth++;
                    try
                    {
                        value = MakeChild(c, f.Name, false).gameObject.AddComponent(ft);
                    }
                    finally
                    {
                        s_Depth--;
                    }
                }
                else
                {
                    value = Create(ft, f.Name);
                }
                if (value != null)
                    f.SetValue(c, value);
            }
        }

        internal static Transform MakeChild(Component owner, string name, bool rect = false)
        {
            GameObject parent = owner.m_GameObject;
            GameObject go = new GameObject(name, parent.m_IsAsset, true, rect || parent.m_Transform is RectTransform);
            Transform t = go.m_Transform;
            t.m_Parent = parent.m_Transform;
            parent.m_Transform.m_Children.Add(t);
            return t;
        }
    }
}
