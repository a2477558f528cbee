// Part of the stand-in for Unity's engine (UnityEngine): GameObject, with its components and active state.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public enum PrimitiveType
    {
        Sphere = 0,
        Capsule = 1,
        Cylinder = 2,
        Cube = 3,
        Plane = 4,
        Quad = 5
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal Transform m_Transform;
        internal bool m_ActiveSelf = true;
        internal Scene m_Scene;
        // An asset (a loaded prefab and what hangs below it): no messages, in no scene.
        internal bool m_IsAsset;
        // A blank stand-in for a prefab that does not ship: it grows the components asked of it.
        internal bool m_Placeholder;

        /// <summary>
        /// This is a plain field that keeps any int, where Unity accepts only layers 0 to 31.
        /// </summary>
        public int layer;
        /// <summary>
        /// This is a plain field that takes any string, while setting a tag not defined in the Tag
        /// Manager throws in Unity.
        /// </summary>
        public string tag = "Untagged";

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, false, false, false)
        {
        }

        public GameObject(string name, params Type[] components)
            : this(name, false, false, Array.IndexOf(components, typeof(RectTransform)) >= 0)
        {
            foreach (Type t in components)
            {
                if (t != typeof(RectTransform) && t != typeof(Transform))
                    AddComponent(t);
            }
        }

        internal GameObject(string name, bool isAsset, bool placeholder, bool rect)
        {
            this.name = name;
            m_IsAsset = isAsset;
            m_Placeholder = placeholder;
            m_Transform = rect ? new RectTransform() : new Transform();
            m_Transform.m_GameObject = this;
            m_Components.Add(m_Transform);
            Engine.RegisterGameObject(this);
        }

        public Transform transform { get { return m_Transform; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return m_ActiveSelf; } }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = m_Transform; t != null; t = t.m_Parent)
                {
                    if (!t.m_GameObject.m_ActiveSelf)
                        return false;
                }
                return !m_Destroyed;
            }
        }

        public Scene scene
        {
            get { return m_Transform.root.gameObject.m_Scene; }
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value || m_Destroyed)
                return;
            bool before = activeInHierarchy;
            m_ActiveSelf = value;
            if (activeInHierarchy != before)
                Engine.HierarchyActiveChanged(this, !before);
        }

        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            // This gives only an empty object named after the primitive type, with no MeshFilter,
            // MeshRenderer or Collider, all of which Unity adds.
            return new GameObject(type.ToString());
        }

        public static GameObject Find(string name)
        {
            return Engine.FindGameObject(name);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            return Engine.AddComponent(this, componentType);
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_Components)
            {
                if (type.IsInstanceOfType(c) && !c.m_Destroyed)
                    return c;
            }
            // When no component matches, the result is left to Placeholders.Grow instead of being
            // null as in Unity.
            return Placeholders.Grow(this, type);
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            Collect(this, typeof(T), list);
            return list.ToArray();
        }

        public Component[] GetComponents(Type type)
        {
            List<Component> list = new List<Component>();
            Collect(this, type, list);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        }

        public Component GetComponentInChildren(Type type) { return GetComponentInChildren(type, false); }

        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            // The object called on is searched whatever its active state (NameShow reads the Text of its hidden copy); its children only when active.
            Component found = FindInChildren(m_Transform, type, includeInactive, true);
            if (found == null && (includeInactive || activeInHierarchy))
                found = Placeholders.Grow(this, type);
            return found;
        }

        private static Component FindInChildren(Transform t, Type type, bool includeInactive, bool self = false)
        {
            if (!self && !includeInactive && !t.m_GameObject.activeInHierarchy)
                return null;
            foreach (Component c in t.m_GameObject.m_Components)
            {
                if (type.IsInstanceOfType(c) && !c.m_Destroyed)
                    return c;
            }
            foreach (Transform child in t.m_Children)
            {
                Component found = FindInChildren(child, type, includeInactive);
                if (found != null)
                    return found;
            }
            return null;
        }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> list = new List<T>();
            CollectInChildren(m_Transform, typeof(T), includeInactive, list);
            return list.ToArray();
        }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            List<Component> list = new List<Component>();
            CollectInChildren(m_Transform, type, includeInactive, list);
            return list.ToArray();
        }

        private static void CollectInChildren<T>(Transform t, Type type, bool includeInactive, List<T> list)
        {
            if (!includeInactive && !t.m_GameObject.activeInHierarchy)
                return;
            Collect(t.m_GameObject, type, list);
            foreach (Transform child in t.m_Children)
                CollectInChildren(child, type, includeInactive, list);
        }

        private static void Collect<T>(GameObject go, Type type, List<T> list)
        {
            foreach (Component c in go.m_Components)
            {
                if (type.IsInstanceOfType(c) && !c.m_Destroyed)
                    list.Add((T)(object)c);
            }
        }

        public T GetComponentInParent<T>() { return GetComponentInParent<T>(false); }

        public T GetComponentInParent<T>(bool includeInactive)
        {
            return (T)(object)GetComponentInParent(typeof(T), includeInactive);
        }

        public Component GetComponentInParent(Type type, bool includeInactive = false)
        {
            for (Transform t = m_Transform; t != null; t = t.m_Parent)
            {
                if (!includeInactive && !t.m_GameObject.activeInHierarchy)
                    continue;
                foreach (Component c in t.m_GameObject.m_Components)
                {
                    if (type.IsInstanceOfType(c) && !c.m_Destroyed)
                        return c;
                }
            }
            return null;
        }

        public T[] GetComponentsInParent<T>(bool includeInactive = false)
        {
            List<T> list = new List<T>();
            for (Transform t = m_Transform; t != null; t = t.m_Parent)
            {
                if (includeInactive || t.m_GameObject.activeInHierarchy)
                    Collect(t.m_GameObject, typeof(T), list);
            }
            return list.ToArray();
        }
    }
}
