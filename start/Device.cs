/*
 * The device's screen and touch: finds objects by their path from the scene root, lists the active
 * widgets, and delivers a touch, a drag, typing, a key press or a prefab button's call to an object
 * as the player's input would.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Device
{
    /// <summary>
    /// An object's name as a path shows it: a second sibling of the same name is "name#2".
    /// </summary>
    static string PathName(Transform t, IList<Transform> siblings)
    {
        int n = 0;
        foreach (var s in siblings)
        {
            if (s.name == t.name)
            {
                n++;
            }
            if (s == t)
            {
                break;
            }
        }
        return n > 1 ? t.name + "#" + n : t.name;
    }

    /// <summary>
    /// The object's component of that type, if it has one. (GetComponent would add one to a
    /// blank placeholder prefab's copy, which grows what is asked of it.)
    /// </summary>
    static T Get<T>(GameObject go) where T : class
    {
        T[] found = go.GetComponents<T>();
        return found.Length > 0 ? found[0] : null;
    }

    static List<Transform> Roots()
    {
        var list = new List<Transform>();
        foreach (var go in PlayerHost.RootObjects)
        {
            list.Add(go.transform);
        }
        return list;
    }

    static List<Transform> Children(Transform t)
    {
        var list = new List<Transform>();
        for (int i = 0; i < t.childCount; i++)
        {
            list.Add(t.GetChild(i));
        }
        return list;
    }

    /// <summary>
    /// The object at PATH (names from the scene root separated by '/'), active or not, or null.
    /// Names may themselves hold a '/', so each step takes the name that the path goes on from.
    /// </summary>
    public static GameObject Find(string path)
    {
        List<Transform> level = Roots();
        while (true)
        {
            Transform next = null;
            int length = 0;
            foreach (var t in level)
            {
                string name = PathName(t, level);
                if (path == name)
                {
                    return t.gameObject;
                }
                if (path.StartsWith(name + "/") && name.Length + 1 > length)
                {
                    next = t;
                    length = name.Length + 1;
                }
            }
            if (next == null)
            {
                return null;
            }
            level = Children(next);
            path = path.Substring(length);
        }
    }

    /// <summary>
    /// The active objects under the canvases, one line each: its path, the text of its Text or
    /// InputField, and a Slider's value out of its maximum.
    /// </summary>
    public static List<string> Show()
    {
        var lines = new List<string>();
        List<Transform> roots = Roots();
        foreach (var t in roots)
        {
            ShowUnder(t, PathName(t, roots), false, lines);
        }
        return lines;
    }

    /// <summary>
    /// The object at PATH and its active children, one line each: its path, world position and
    /// rotation, for the objects that no canvas holds.
    /// </summary>
    public static List<string> Show(GameObject go, string path)
    {
        var lines = new List<string>();
        ShowPlace(go.transform, path, lines);
        return lines;
    }

    static void ShowPlace(Transform t, string path, List<string> lines)
    {
        if (!t.gameObject.activeInHierarchy)
        {
            return;
        }
        lines.Add(path + " " + t.position + " " + t.eulerAngles);
        List<Transform> children = Children(t);
        foreach (var c in children)
        {
            ShowPlace(c, path + "/" + PathName(c, children), lines);
        }
    }

    static void ShowUnder(Transform t, string path, bool underCanvas, List<string> lines)
    {
        if (!t.gameObject.activeInHierarchy)
        {
            return;
        }
        if (underCanvas)
        {
            string line = path;
            var text = Get<Text>(t.gameObject);
            if (text != null)
            {
                line += " \"" + Escape(text.text) + "\"";
            }
            var input = Get<InputField>(t.gameObject);
            if (input != null)
            {
                line += " \"" + Escape(input.text) + "\"";
            }
            var slider = Get<Slider>(t.gameObject);
            if (slider != null)
            {
                line += " [" + slider.value + "/" + slider.maxValue + "]";
            }
            lines.Add(line);
        }
        underCanvas = underCanvas || Get<Canvas>(t.gameObject) != null;
        List<Transform> children = Children(t);
        foreach (var c in children)
        {
            ShowUnder(c, path + "/" + PathName(c, children), underCanvas, lines);
        }
    }

    static string Escape(string s)
    {
        return s == null ? "" : s.Replace("\\", "\\\\").Replace("\n", "\\n").Replace("\"", "\\\"");
    }

    /// <summary>
    /// Where the object is on the screen: a widget through its canvas' camera, anything else
    /// through the main camera.
    /// </summary>
    static Vector2 ScreenPoint(GameObject go)
    {
        if (go.transform is RectTransform)
        {
            Canvas canvas = go.GetComponentInParent<Canvas>();
            return RectTransformUtility.WorldToScreenPoint(canvas == null ? null : canvas.worldCamera, go.transform.position);
        }
        Camera camera = Camera.main;
        return camera == null ? Vector2.zero : (Vector2)camera.WorldToScreenPoint(go.transform.position);
    }

    /// <summary>
    /// As the event system sends an event: to the nearest object from go up its parents that
    /// has an enabled handler, and to every such handler there. Returns whether one took it.
    /// </summary>
    static bool Send<T>(GameObject go, Action<T> call) where T : class
    {
        for (Transform t = go.transform; t != null; t = t.parent)
        {
            bool found = false;
            foreach (var c in t.GetComponents<Component>())
            {
                var handler = c as T;
                var behaviour = c as Behaviour;
                if (handler != null && (behaviour == null || behaviour.isActiveAndEnabled))
                {
                    call(handler);
                    found = true;
                }
            }
            if (found)
            {
                return true;
            }
        }
        return false;
    }

    static void Touchable(GameObject go)
    {
        if (!go.activeInHierarchy)
        {
            throw new Exception(go.name + " is not active");
        }
    }

    /// <summary>
    /// A tap on the object: pointer down, up and click (a Button's or Toggle's click among them).
    /// </summary>
    public static void Click(GameObject go)
    {
        Touchable(go);
        var data = new PointerEventData(EventSystem.current);
        data.position = ScreenPoint(go);
        Send<IPointerDownHandler>(go, h => h.OnPointerDown(data));
        Send<IPointerUpHandler>(go, h => h.OnPointerUp(data));
        Send<IPointerClickHandler>(go, h => h.OnPointerClick(data));
    }

    /// <summary>
    /// A touch that presses the object, moves by (x, y) screen pixels over ten frames and lifts:
    /// the pointer and drag handlers, and the mouse messages of an object with a collider.
    /// </summary>
    public static void Drag(GameObject go, float x, float y, Action frame)
    {
        const int steps = 10;
        Touchable(go);
        Vector2 start = ScreenPoint(go);
        bool mouse = Get<Collider2D>(go) != null;
        var data = new PointerEventData(EventSystem.current);
        data.position = start;
        Send<IPointerDownHandler>(go, h => h.OnPointerDown(data));
        if (mouse)
        {
            PlayerHost.SetMouse(start, true);
            Message(go, "OnMouseDown");
        }
        Send<IBeginDragHandler>(go, h => h.OnBeginDrag(data));
        for (int i = 1; i <= steps; i++)
        {
            data.position = start + new Vector2(x, y) * i / steps;
            Send<IDragHandler>(go, h => h.OnDrag(data));
            if (mouse)
            {
                PlayerHost.SetMouse(data.position, true);
                Message(go, "OnMouseDrag");
            }
            frame();
        }
        Send<IEndDragHandler>(go, h => h.OnEndDrag(data));
        Send<IPointerUpHandler>(go, h => h.OnPointerUp(data));
        if (mouse)
        {
            PlayerHost.SetMouse(data.position, false);
            Message(go, "OnMouseUp");
        }
    }

    /// <summary>
    /// A key press: the key is down for one frame.
    /// </summary>
    public static void Key(KeyCode key, Action frame)
    {
        PlayerHost.SetKeyDown(key);
        frame();
        PlayerHost.SetKeyDown(KeyCode.None);
    }

    /// <summary>
    /// Calls a Unity message (a method of that name without parameters) on the object's scripts.
    /// </summary>
    static void Message(GameObject go, string name)
    {
        foreach (var script in go.GetComponents<MonoBehaviour>())
        {
            if (!script.isActiveAndEnabled)
            {
                continue;
            }
            MethodInfo m = script.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, System.Type.EmptyTypes, null);
            if (m != null)
            {
                m.Invoke(script, null);
            }
        }
    }

    /// <summary>
    /// Typing into an InputField: its text changes (which raises onValueChanged), and editing ends.
    /// </summary>
    public static void Type(GameObject go, string text)
    {
        Touchable(go);
        var input = Get<InputField>(go);
        if (input == null)
        {
            throw new Exception(go.name + " has no InputField");
        }
        input.text = text;
        input.onEndEdit.Invoke(text);
    }

    /// <summary>
    /// Calls a public method of a script on the object (or of the object), or a script's context
    /// menu, with no argument or one, as a button wired in a prefab would call it.
    /// </summary>
    public static void Call(GameObject go, string method, string arg)
    {
        // The object's scripts, then the object itself (a button may call its SetActive).
        var targets = new List<object>(go.GetComponents<MonoBehaviour>());
        targets.Add(go);
        foreach (object script in targets)
        {
            foreach (MethodInfo m in script.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                ParameterInfo[] ps = m.GetParameters();
                // A public method, or an editor context menu's.
                if (m.Name != method || ps.Length != (arg == null ? 0 : 1) || !m.IsPublic && !m.IsDefined(typeof(ContextMenu), false))
                {
                    continue;
                }
                object[] args = null;
                if (arg != null)
                {
                    System.Type type = ps[0].ParameterType;
                    // A table (a row's data) is given as JSON.
                    args = new object[] { type.IsEnum ? Enum.Parse(type, arg) : type == typeof(System.Collections.Hashtable) ? arg.JsonToHashtable() : Convert.ChangeType(arg, type, CultureInfo.InvariantCulture) };
                }
                m.Invoke(script, args);
                return;
            }
        }
        throw new Exception(go.name + " has no public " + method + (arg == null ? "()" : "(arg)"));
    }
}
