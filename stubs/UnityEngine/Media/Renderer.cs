// Part of the stand-in for Unity's engine: the renderers and MeshFilter. Nothing is drawn; each keeps
// its materials, sorting, sprite and colour for the code that reads them back, and its bounds are
// the world box around its sprite or mesh.
namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField]
        private bool m_Enabled = true;

        [SerializeField]
        private Material m_Material;

        [SerializeField]
        private int m_SortingOrder;

        // Set once the renderer has made its own copy of the shared material.
        private bool m_OwnMaterial;

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        public Material sharedMaterial
        {
            get { return m_Material; }
            set { m_Material = value; m_OwnMaterial = false; }
        }

        // The renderer's own copy of its material, made on first use as in Unity.
        public Material material
        {
            get
            {
                if (!m_OwnMaterial && m_Material != null)
                {
                    m_Material = new Material(m_Material);
                    m_OwnMaterial = true;
                }
                return m_Material;
            }
            set { m_Material = value; m_OwnMaterial = true; }
        }

        public int sortingOrder
        {
            get { return m_SortingOrder; }
            set { m_SortingOrder = value; }
        }

        // The world-space box around what the renderer draws; an empty point at its position here.
        public Bounds bounds
        {
            get { return GetLocalBounds(out Bounds local) ? ToWorld(local) : new Bounds(transform.position, Vector3.zero); }
        }

        internal virtual bool GetLocalBounds(out Bounds local)
        {
            local = new Bounds();
            return false;
        }

        // The axis-aligned box around the eight corners of a local box moved into world space.
        private Bounds ToWorld(Bounds local)
        {
            Vector3 min = Vector3.one * float.MaxValue;
            Vector3 max = Vector3.one * float.MinValue;
            for (int i = 0; i < 8; i++)
            {
                Vector3 corner = local.min;
                if ((i & 1) != 0) corner.x = local.max.x;
                if ((i & 2) != 0) corner.y = local.max.y;
                if ((i & 4) != 0) corner.z = local.max.z;
                Vector3 world = transform.TransformPoint(corner);
                min = Vector3.Min(min, world);
                max = Vector3.Max(max, world);
            }
            return new Bounds((min + max) * 0.5f, max - min);
        }
    }

    public class SpriteRenderer : Renderer
    {
        [SerializeField]
        private Sprite m_Sprite;

        [SerializeField]
        private Color m_Color = Color.white;

        private static Material s_Default;

        // A new sprite renderer draws with the default sprite material, as in Unity.
        public SpriteRenderer()
        {
            if (s_Default == null)
                s_Default = new Material(Shader.Find("Sprites/Default"));
            sharedMaterial = s_Default;
        }

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; }
        }

        public Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        internal override bool GetLocalBounds(out Bounds local)
        {
            local = m_Sprite != null ? m_Sprite.bounds : new Bounds();
            return m_Sprite != null;
        }
    }

    public class MeshRenderer : Renderer
    {
        internal override bool GetLocalBounds(out Bounds local)
        {
            MeshFilter[] filters = GetComponents<MeshFilter>();
            Mesh mesh = filters.Length > 0 ? filters[0].sharedMesh : null;
            local = mesh != null ? mesh.bounds : new Bounds();
            return mesh != null && mesh.vertices.Length > 0;
        }
    }

    public class TrailRenderer : Renderer
    {
        // Seconds a point of the trail lives.
        public float time = 5f;

        // Drops the trail's points; there are none to drop.
        public void Clear()
        {
        }
    }

    public class MeshFilter : Component
    {
        [SerializeField]
        private Mesh m_Mesh;

        public Mesh sharedMesh
        {
            get { return m_Mesh; }
            set { m_Mesh = value; }
        }

        public Mesh mesh
        {
            get
            {
                if (m_Mesh == null)
                {
                    m_Mesh = new Mesh();
                }
                return m_Mesh;
            }
            set { m_Mesh = value; }
        }
    }
}
