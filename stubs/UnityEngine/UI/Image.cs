// Part of the stand-in for Unity's engine: UnityEngine.UI.Image, which keeps its sprite and fill.
namespace UnityEngine.UI
{
    public class Image : MaskableGraphic
    {
        [SerializeField]
        private Sprite m_Sprite;

        [SerializeField]
        private float m_FillAmount = 1f;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; }
        }

        public float fillAmount
        {
            get { return m_FillAmount; }
            set { m_FillAmount = Mathf.Clamp01(value); }
        }

        // Sizes the rect to the sprite's pixels, as a canvas at 100 reference pixels per unit does.
        public virtual void SetNativeSize()
        {
            RectTransform rt = rectTransform;
            if (m_Sprite == null || rt == null)
            {
                return;
            }
            Vector2 size = m_Sprite.rect.size * (100f / m_Sprite.pixelsPerUnit);
            rt.anchorMax = rt.anchorMin;
            rt.sizeDelta = size;
        }
    }
}
