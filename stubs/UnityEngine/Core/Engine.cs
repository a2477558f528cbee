// Part of the stand-in for Unity's engine (UnityEngine): the engine's inside (the objects alive, their life cycle and the frame loop).
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal static class Engine
    {
        // Every live scene object, in creation order.
        internal static readonly List<GameObject> s_GameObjects = new List<GameObject>();
        // Every behaviour on a scene object, in the order they were added (the order of Update calls).
        private static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        private static readonly List<MonoBehaviour> s_PendingStart = new List<MonoBehaviour>();
        private static readonly List<KeyValuePair<Object, float>> s_PendingDestroy = new List<KeyValuePair<Object, float>>();
        // While a scene is being built, Awake and OnEnable wait until its builder is done.
        internal static int s_Suspended;
        private static readonly List<MonoBehaviour> s_Deferred = new List<MonoBehaviour>();

        internal static void RegisterGameObject(GameObject go)
        {
            if (go.m_IsAsset)
                return;
            go.m_Scene = SceneManager.GetActiveScene();
            s_GameObjects.Add(go);
        }

        internal static int RootIndex(GameObject go)
        {
            int i = 0;
            foreach (GameObject g in s_GameObjects)
            {
                if (g == go)
                    return i;
                if (g.m_Transform.m_Parent == null && g.m_Scene == go.m_Scene)
                    i++;
            }
            return 0;
        }

        internal static IEnumerable<Object> FindObjects(Type type)
        {
            foreach (GameObject go in s_GameObjects.ToArray())
            {
                if (go.m_Destroyed || !go.activeInHierarchy)
                    continue;
                if (type.IsInstanceOfType(go))
                    yield return go;
                foreach (Component c in go.m_Components.ToArray())
                {
                    if (type.IsInstanceOfType(c) && !c.m_Destroyed)
                        yield return c;
                }
            }
        }

        internal static GameObject FindGameObject(string name)
        {
            if (name.Contains("/"))
            {
                string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
                foreach (GameObject go in s_GameObjects)
                {
                    if (go.m_Transform.m_Parent != null || go.name != parts[0] || !go.activeInHierarchy)
                        continue;
                    Transform t = parts.Length > 1 ? go.m_Transform.Find(parts[1]) : go.m_Transform;
                    if (t != null && t.gameObject.activeInHierarchy)
                        return t.gameObject;
                }
                return null;
            }
            foreach (GameObject go in s_GameObjects)
            {
                if (go.name == name && !go.m_Destroyed && go.activeInHierarchy)
                    return go;
            }
            return null;
        }

        internal static Component AddComponent(GameObject go, Type type)
        {
            if (go.m_Destroyed)
                return null;
            if (type.IsAbstract || type.IsInterface || !typeof(Component).IsAssignableFrom(type))
            {
                Debug.LogError("Cannot add component of type " + type.Name + ": it is not a concrete Component.");
                return null;
            }
            if (type == typeof(RectTransform) || type == typeof(Transform))
                return type == typeof(RectTransform) ? MakeRectTransform(go) : go.m_Transform;
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type t in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                {
                    if (t != null && !t.IsAbstract && HasNoComponent(go, t))
                        AddComponent(go, t);
                }
            }
            // There is no DisallowMultipleComponent check, so a second copy of such a component is
            // always added, where Unity refuses it and logs an error.
            Component c = (Component)Activator.CreateInstance(type, true);
            Attach(go, c);
            if (go.m_Placeholder)
                Placeholders.Fill(c);
            if (c is MonoBehaviour mb && go.activeInHierarchy)
                Activate(mb);
            return c;
        }

        private static bool HasNoComponent(GameObject go, Type t)
        {
            foreach (Component c in go.m_Components)
            {
                if (t.IsInstanceOfType(c))
                    return false;
            }
            return true;
        }

        internal static void Attach(GameObject go, Component c)
        {
            c.m_GameObject = go;
            go.m_Components.Add(c);
            if (c is MonoBehaviour mb && !go.m_IsAsset)
                s_Behaviours.Add(mb);
        }

        // A RectTransform takes the place of the plain Transform, keeping its place in the hierarchy.
        internal static RectTransform MakeRectTransform(GameObject go)
        {
            RectTransform rt = go.m_Transform as RectTransform;
            if (rt != null)
                return rt;
            Transform old = go.m_Transform;
            rt = new RectTransform();
            rt.m_GameObject = go;
            rt.m_Parent = old.m_Parent;
            if (old.m_Parent != null)
                old.m_Parent.m_Children[old.m_Parent.m_Children.IndexOf(old)] = rt;
            foreach (Transform child in old.m_Children)
            {
                child.m_Parent = rt;
                rt.m_Children.Add(child);
            }
            rt.m_LocalPosition = old.m_LocalPosition;
            rt.SetLocalPosition(old.m_LocalPosition);
            rt.m_LocalRotation = old.m_LocalRotation;
            rt.m_LocalScale = old.m_LocalScale;
            go.m_Components[0] = rt;
            go.m_Transform = rt;
            old.m_Destroyed = true;
            return rt;
        }

        // Awake (once) and OnEnable, for a behaviour whose object is active.
        internal static void Activate(MonoBehaviour mb)
        {
            if (mb.m_Destroyed || mb.m_GameObject.m_IsAsset)
                return;
            if (s_Suspended > 0)
            {
                s_Deferred.Add(mb);
                return;
            }
            if (!mb.m_Awoken)
            {
                mb.m_Awoken = true;
                Messages.Send(mb, Message.Awake);
            }
            if (!mb.m_Destroyed && !mb.m_EnableSent && mb.enabled && mb.m_GameObject.activeInHierarchy)
            {
                mb.m_EnableSent = true;
                if (!mb.m_Started && !mb.m_StartQueued)
                {
                    mb.m_StartQueued = true;
                    s_PendingStart.Add(mb);
                }
                Messages.Send(mb, Message.OnEnable);
            }
        }

        private static void Deactivate(MonoBehaviour mb)
        {
            if (!mb.m_EnableSent)
                return;
            mb.m_EnableSent = false;
            Messages.Send(mb, Message.OnDisable);
        }

        internal static void EnabledChanged(MonoBehaviour mb)
        {
            if (mb.enabled)
            {
                if (mb.m_Awoken && mb.m_GameObject.activeInHierarchy)
                    Activate(mb);
            }
            else
            {
                Deactivate(mb);
            }
        }

        // The behaviours of t and below; with activeOnly, not below a child that is inactive itself.
        private static void CollectBehaviours(Transform t, bool activeOnly, List<MonoBehaviour> list)
        {
            foreach (Component c in t.m_GameObject.m_Components)
            {
                if (c is MonoBehaviour mb)
                    list.Add(mb);
            }
            foreach (Transform child in t.m_Children)
            {
                if (!activeOnly || child.m_GameObject.m_ActiveSelf)
                    CollectBehaviours(child, activeOnly, list);
            }
        }

        internal static void HierarchyActiveChanged(GameObject go, bool active)
        {
            if (go.m_IsAsset)
                return;
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            CollectBehaviours(go.m_Transform, true, list);
            foreach (MonoBehaviour mb in list)
            {
                if (active)
                {
                    if (mb.m_GameObject.activeInHierarchy)
                        Activate(mb);
                }
                else
                {
                    Coroutines.StopAll(mb);
                    Deactivate(mb);
                }
            }
        }

        // After a scene's builder: Awake and OnEnable for what it created, in creation order.
        internal static void ActivateDeferred()
        {
            MonoBehaviour[] list = s_Deferred.ToArray();
            s_Deferred.Clear();
            foreach (MonoBehaviour mb in list)
            {
                if (!mb.m_Destroyed && mb.m_GameObject.activeInHierarchy)
                    Activate(mb);
            }
        }

        internal static void ScheduleDestroy(Object obj, float t)
        {
            s_PendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.m_Destroyed)
                return;
            if (obj is GameObject go)
            {
                DestroyGameObject(go);
            }
            else if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            }
            else if (obj is Component c)
            {
                if (c is MonoBehaviour mb)
                {
                    Deactivate(mb);
                    if (mb.m_Awoken && !c.m_GameObject.m_IsAsset)
                        Messages.Send(mb, Message.OnDestroy);
                    Coroutines.StopAll(mb);
                    Invokes.Cancel(mb);
                }
                c.m_GameObject.m_Components.Remove(c);
                c.m_Destroyed = true;
            }
            else
            {
                obj.m_Destroyed = true;
            }
        }

        private static void DestroyGameObject(GameObject go)
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            CollectBehaviours(go.m_Transform, false, list);
            foreach (MonoBehaviour mb in list)
                Deactivate(mb);
            foreach (MonoBehaviour mb in list)
            {
                if (mb.m_Awoken && !mb.m_Destroyed && !go.m_IsAsset)
                    Messages.Send(mb, Message.OnDestroy);
                Coroutines.StopAll(mb);
                Invokes.Cancel(mb);
            }
            if (go.m_Transform.m_Parent != null)
                go.m_Transform.m_Parent.m_Children.Remove(go.m_Transform);
            MarkDestroyed(go.m_Transform);
        }

        private static void MarkDestroyed(Transform t)
        {
            GameObject go = t.m_GameObject;
            go.m_Destroyed = true;
            foreach (Component c in go.m_Components)
                c.m_Destroyed = true;
            foreach (Transform child in t.m_Children)
                MarkDestroyed(child);
        }

        // Destroys every object of the scenes left behind (DontDestroyOnLoad ones stay).
        internal static void DestroySceneObjects(Func<GameObject, bool> leaves)
        {
            foreach (GameObject go in s_GameObjects.ToArray())
            {
                if (!go.m_Destroyed && go.m_Transform.m_Parent == null && leaves(go))
                    DestroyNow(go);
            }
        }

        internal static IEnumerable<GameObject> RootObjects
        {
            get
            {
                foreach (GameObject go in s_GameObjects.ToArray())
                {
                    if (!go.m_Destroyed && go.m_Transform.m_Parent == null)
                        yield return go;
                }
            }
        }

        internal static void Step(float deltaTime)
        {
            Time.BeginFrame(deltaTime);
            RunPendingStarts();
            while (Time.BeginFixedStep())
            {
                // Only the FixedUpdate messages and fixed-step coroutines run here, with no
                // physics step and no collision or trigger messages after them, as Unity would
                // have.
                CallAll(Message.FixedUpdate);
                Coroutines.Run(Coroutines.Phase.FixedUpdate);
                Time.EndFixedStep();
            }
            CallAll(Message.Update);
            Coroutines.Run(Coroutines.Phase.Update);
            Invokes.Run();
            CallAll(Message.LateUpdate);
            // Nothing is rendered and OnGUI is never called between LateUpdate and the
            // end-of-frame coroutines, unlike in Unity.
            Coroutines.Run(Coroutines.Phase.EndOfFrame);
            RunDestroys();
            SceneManager.Progress();
            Compact();
        }

        private static void RunPendingStarts()
        {
            while (s_PendingStart.Count > 0)
            {
                MonoBehaviour[] batch = s_PendingStart.ToArray();
                s_PendingStart.Clear();
                foreach (MonoBehaviour mb in batch)
                {
                    mb.m_StartQueued = false;
                    if (mb.m_Destroyed || mb.m_Started || !mb.isActiveAndEnabled)
                        continue;
                    mb.m_Started = true;
                    Messages.Send(mb, Message.Start);
                }
            }
        }

        private static void CallAll(Message message)
        {
            // Behaviours are called in the order they were added, so Script Execution Order
            // settings and DefaultExecutionOrder attributes have no effect here, unlike in Unity.
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
            {
                if (mb.m_Started && !mb.m_Destroyed && mb.m_EnableSent && mb.enabled && Messages.Has(mb, message))
                    Messages.Send(mb, message);
            }
        }

        internal static void SendToAll(Message message, object arg)
        {
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
            {
                if (!mb.m_Destroyed && mb.m_EnableSent && mb.isActiveAndEnabled)
                    Messages.Send(mb, message, arg);
            }
        }

        private static void RunDestroys()
        {
            if (s_PendingDestroy.Count == 0)
                return;
            KeyValuePair<Object, float>[] due = s_PendingDestroy.ToArray();
            s_PendingDestroy.Clear();
            foreach (KeyValuePair<Object, float> d in due)
            {
                if (d.Value <= Time.time)
                    DestroyNow(d.Key);
                else if (!d.Key.m_Destroyed)
                    s_PendingDestroy.Add(d);
            }
        }

        private static void Compact()
        {
            s_GameObjects.RemoveAll(g => g.m_Destroyed);
            s_Behaviours.RemoveAll(b => b.m_Destroyed);
        }

        // Forgets every object without calling the scripts (for tests).
        internal static void Reset()
        {
            foreach (GameObject go in s_GameObjects)
                MarkDestroyed(go.m_Transform);
            s_GameObjects.Clear();
            s_Behaviours.Clear();
            s_PendingStart.Clear();
            s_PendingDestroy.Clear();
            s_Suspended = 0;
            s_Deferred.Clear();
            Coroutines.Reset();
            Invokes.Reset();
        }
    }
}
