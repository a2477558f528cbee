// Part of the stand-in for Unity's engine: textures. Nothing is drawn; a Texture2D keeps the pixels
// set on it (the rest read as opaque white) for the code that reads them back.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TextureFormat
    {
        Alpha8 = 1,
        RGBAHalf = 17
    }

    public enum FilterMode
    {
        Point = 0,
        Bilinear = 1,
        Trilinear = 2
    }

    public class Texture : Object
    {
        public FilterMode filterMode = FilterMode.Bilinear;

        [SerializeField]
        protected int m_Width = 100;

        [SerializeField]
        protected int m_Height = 100;

        public int width
        {
            get { return m_Width; }
        }

        public int height
        {
            get { return m_Height; }
        }
    }

    public class Texture2D : Texture
    {
        private Dictionary<int, Color> m_Pixels;

        // A blank texture, as a placeholder asset.
        public Texture2D()
        {
        }

        public Texture2D(int width, int height)
        {
            m_Width = width;
            m_Height = height;
        }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height)
        {
        }

        // Coordinates outside the texture wrap round, as with the default repeat mode.
        private int Index(int x, int y)
        {
            x = ((x % m_Width) + m_Width) % m_Width;
            y = ((y % m_Height) + m_Height) % m_Height;
            return y * m_Width + x;
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (m_Pixels == null)
            {
                m_Pixels = new Dictionary<int, Color>();
            }
            m_Pixels[Index(x, y)] = color;
        }

        public Color GetPixel(int x, int y)
        {
            Color c;
            if (m_Pixels != null && m_Pixels.TryGetValue(Index(x, y), out c))
            {
                return c;
            }
            return Color.white;
        }

        // Uploads to the GPU in Unity; here the pixels are already where GetPixel reads them.
        public void Apply()
        {
        }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture()
        {
        }

        public RenderTexture(int width, int height, int depth)
        {
            m_Width = width;
            m_Height = height;
        }
    }
}
