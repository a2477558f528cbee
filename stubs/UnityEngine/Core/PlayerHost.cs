// Part of the stand-in for Unity's engine (UnityEngine): the host's handle on the player (not a Unity type).
// The start and the tests step the player loop, register the scenes' builders and give focus, pause and pointer.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class PlayerHost
    {
        // One frame: pending Start, FixedUpdate as many times as fit, Update, coroutines, Invokes, LateUpdate,
        // end-of-frame coroutines, the destroys that were asked for, then scene-load progress.
        public static void Step(float deltaTime)
        {
            Engine.Step(deltaTime);
        }

        // The builder creates the root objects of the scene of that name when it loads.
        public static void RegisterScene(string name, Action build)
        {
            SceneManager.s_Builders[name] = build;
        }

        // Forgets every object (DontDestroyOnLoad ones too) without calling their scripts, and clears the
        // engine's statics, pending loads and time. The scene builders stay registered.
        public static void Reset()
        {
            Engine.Reset();
            SceneManager.Reset();
            Time.Reset();
            Resources.Reset();
            PlayerPrefs.Reset();
            Application.Reset();
            Random.Reset();
            Input.s_MousePosition = Vector3.zero;
            Input.s_MousePressed = false;
        }

        public static void SetFocus(bool focus)
        {
            Engine.SendToAll(Message.OnApplicationFocus, focus);
        }

        public static void SetKeyDown(KeyCode key)
        {
            Input.s_KeyDown = key;
        }

        public static void SetMouse(Vector3 position, bool pressed)
        {
            Input.s_MousePosition = position;
            Input.s_MousePressed = pressed;
        }

        // The start has given a placeholder prefab its content: it and what hangs below it (and their copies) grow
        // no more components, so that asking for a component tells whether the prefab has one.
        public static void Complete(GameObject prefab)
        {
            foreach (Transform t in prefab.GetComponentsInChildren<Transform>(true))
                t.m_GameObject.m_Placeholder = false;
        }

        // Every live root object, DontDestroyOnLoad ones included, in creation order.
        public static IEnumerable<GameObject> RootObjects
        {
            get { return Engine.RootObjects; }
        }
    }
}
