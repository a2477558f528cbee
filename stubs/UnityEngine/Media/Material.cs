// Part of the stand-in for Unity's engine: Material and Shader. Nothing is drawn; a material keeps
// the shader and the property values set on it.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        public Shader()
        {
        }

        public static Shader Find(string name)
        {
            Shader shader = new Shader();
            shader.name = name;
            return shader;
        }
    }

    public class Material : Object
    {
        [SerializeField]
        private Shader m_Shader;

        private Dictionary<string, object> m_Properties = new Dictionary<string, object>();

        // A blank material, as a placeholder asset.
        public Material()
        {
        }

        public Material(Shader shader)
        {
            m_Shader = shader;
        }

        // A copy with its own property values, as Renderer.material makes.
        public Material(Material source)
        {
            m_Shader = source.m_Shader;
            m_Properties = new Dictionary<string, object>(source.m_Properties);
            name = source.name;
        }

        public Shader shader
        {
            get { return m_Shader; }
            set { m_Shader = value; }
        }

        public void SetFloat(string name, float value) { m_Properties[name] = value; }
        public void SetInt(string name, int value) { m_Properties[name] = value; }
        public void SetColor(string name, Color value) { m_Properties[name] = value; }
        public void SetTexture(string name, Texture value) { m_Properties[name] = value; }
        public void SetTextureOffset(string name, Vector2 value) { m_Properties[name + "_Offset"] = value; }
    }
}
