// Part of the stand-in for Unity's engine: UnityEngine.UI.Text, which keeps its string and font settings.
namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        [SerializeField]
        protected string m_Text = string.Empty;

        [SerializeField]
        private Font m_Font;

        [SerializeField]
        private int m_FontSize = 14;

        public virtual string text
        {
            get { return m_Text; }
            set { m_Text = value ?? string.Empty; }
        }

        public Font font
        {
            get { return m_Font; }
            set { m_Font = value; }
        }

        public int fontSize
        {
            get { return m_FontSize; }
            set { m_FontSize = value; }
        }

        // The width the text takes on one line: a CJK character is as wide as the font size, others half.
        public virtual float preferredWidth
        {
            get
            {
                float width = 0f;
                foreach (char c in m_Text)
                {
                    width += c >= 0x2E80 ? m_FontSize : m_FontSize * 0.5f;
                }
                return width;
            }
        }
    }
}
