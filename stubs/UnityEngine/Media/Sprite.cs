// Part of the stand-in for Unity's engine: Sprite. A blank sprite (the placeholder of a missing
// asset) is 100 by 100 pixels at 100 pixels per unit, centred, on a blank texture of its size.
namespace UnityEngine
{
    public class Sprite : Object
    {
        [SerializeField]
        private Rect m_Rect = new Rect(0f, 0f, 100f, 100f);

        // The pivot in pixels from the rect's bottom left.
        [SerializeField]
        private Vector2 m_Pivot = new Vector2(50f, 50f);

        [SerializeField]
        private float m_PixelsPerUnit = 100f;

        [SerializeField]
        private Texture2D m_Texture;

        public Sprite()
        {
        }

        public Rect rect
        {
            get { return m_Rect; }
        }

        public float pixelsPerUnit
        {
            get { return m_PixelsPerUnit; }
        }

        public Texture2D texture
        {
            get
            {
                if (m_Texture == null)
                {
                    m_Texture = new Texture2D((int)m_Rect.width, (int)m_Rect.height);
                    m_Texture.name = name;
                }
                return m_Texture;
            }
        }

        // The sprite's extent in local units around its pivot.
        public Bounds bounds
        {
            get
            {
                Vector2 size = m_Rect.size / m_PixelsPerUnit;
                Vector2 center = (m_Rect.size * 0.5f - m_Pivot) / m_PixelsPerUnit;
                return new Bounds(center, size);
            }
        }
    }
}
