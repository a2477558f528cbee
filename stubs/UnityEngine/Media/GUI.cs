// Part of the stand-in for Unity's engine: GUI, the immediate-mode debug drawing. Nothing is drawn.
namespace UnityEngine
{
    public static class GUI
    {
        // Returns the text as is, since nobody can edit it.
        public static string TextArea(Rect position, string text)
        {
            return text;
        }
    }
}
