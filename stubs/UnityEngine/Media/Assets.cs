// Part of the stand-in for Unity's engine: the plain assets (Font, Mesh, AudioClip, AnimationClip).
// Nothing is drawn or played; each keeps what it is given, and a blank one (the placeholder of a
// missing asset) is valid.
namespace UnityEngine
{
    public class Font : Object
    {
        public Font()
        {
        }
    }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public int[] triangles = new int[0];
        public Vector2[] uv = new Vector2[0];

        public Mesh()
        {
        }

        // The box around the vertices, kept up to date as Unity keeps it when vertices are set.
        public Bounds bounds
        {
            get
            {
                if (vertices.Length == 0)
                {
                    return new Bounds();
                }
                Vector3 min = vertices[0];
                Vector3 max = vertices[0];
                foreach (Vector3 v in vertices)
                {
                    min = Vector3.Min(min, v);
                    max = Vector3.Max(max, v);
                }
                return new Bounds((min + max) * 0.5f, max - min);
            }
        }

        public void Clear()
        {
            vertices = new Vector3[0];
            triangles = new int[0];
            uv = new Vector2[0];
        }

        public void RecalculateNormals()
        {
        }

        public void RecalculateBounds()
        {
        }
    }

    public class AudioClip : Object
    {
        // A blank clip lasts a second.
        [SerializeField]
        private float m_Length = 1f;

        public AudioClip()
        {
        }

        public float length
        {
            get { return m_Length; }
        }
    }

    public class AnimationClip : Object
    {
        [SerializeField]
        private float m_Length = 1f;

        public AnimationClip()
        {
        }

        public float length
        {
            get { return m_Length; }
        }
    }
}
