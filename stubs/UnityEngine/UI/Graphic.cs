// Part of the stand-in for Unity's engine: UnityEngine.UI's Graphic, MaskableGraphic and VertexHelper.
// Nothing is drawn: a graphic keeps its colour and material for the code that reads them.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    // Takes the vertices a graphic builds for drawing; there is no drawing, so it keeps none.
    public class VertexHelper
    {
        public void Clear()
        {
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField]
        protected Color m_Color = Color.white;

        [SerializeField]
        protected Material m_Material;

        protected bool useLegacyMeshGeneration { get; set; }

        public virtual Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        private static Material s_DefaultMaterial;

        // With no material of its own a graphic uses the default UI material, shared by all, as in Unity.
        public virtual Material material
        {
            get
            {
                if (m_Material != null)
                {
                    return m_Material;
                }
                if (s_DefaultMaterial == null)
                {
                    s_DefaultMaterial = new Material(Shader.Find("UI/Default"));
                    s_DefaultMaterial.name = "Default UI Material";
                }
                return s_DefaultMaterial;
            }
            set { m_Material = value; }
        }

        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }

        // Builds the graphic's geometry for drawing, which the stand-in never does.
        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
            vh.Clear();
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }
}
