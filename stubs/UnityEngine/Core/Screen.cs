// Part of the stand-in for Unity's engine (UnityEngine): Screen and Input, with fixed values and the host's pointer and key.
namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get { return 1920; } }
        public static int height { get { return 1080; } }
    }

    public enum KeyCode
    {
        None = 0,
        Space = 32
    }

    public static class Input
    {
        internal static Vector3 s_MousePosition;
        internal static bool s_MousePressed;
        internal static KeyCode s_KeyDown;

        public static Vector3 mousePosition { get { return s_MousePosition; } }

        // The key the host holds down for a frame.
        public static bool GetKeyDown(KeyCode key) { return key == s_KeyDown; }
    }
}
