// Part of the stand-in for Unity's engine: UnityEngine.UI's CanvasScaler and GraphicRaycaster. The
// scaler sets its canvas's scale factor from the screen and the reference resolution, and sizes a
// root canvas to the screen in canvas units, as Unity does each frame; raycasts are the start's.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(Canvas))]
    public class CanvasScaler : UIBehaviour
    {
        public enum ScreenMatchMode
        {
            MatchWidthOrHeight = 0,
            Expand = 1,
            Shrink = 2
        }

        [SerializeField]
        private Vector2 m_ReferenceResolution = new Vector2(800f, 600f);

        [SerializeField]
        private ScreenMatchMode m_ScreenMatchMode;

        [SerializeField]
        private float m_MatchWidthOrHeight;

        public Vector2 referenceResolution
        {
            get { return m_ReferenceResolution; }
            set { m_ReferenceResolution = value; }
        }

        public ScreenMatchMode screenMatchMode
        {
            get { return m_ScreenMatchMode; }
            set { m_ScreenMatchMode = value; }
        }

        public float matchWidthOrHeight
        {
            get { return m_MatchWidthOrHeight; }
            set { m_MatchWidthOrHeight = value; }
        }

        protected override void OnEnable()
        {
            Handle();
        }

        protected virtual void Update()
        {
            Handle();
        }

        private void Handle()
        {
            Canvas canvas = GetComponent<Canvas>();
            if (canvas == null)
            {
                return;
            }
            Vector2 screen = new Vector2(Screen.width, Screen.height);
            float scale;
            // Scaling always follows the screen, as in Unity's Scale With Screen Size mode, while
            // Unity's default mode, Constant Pixel Size, keeps the factor at 1.
            switch (m_ScreenMatchMode)
            {
                case ScreenMatchMode.Expand:
                    scale = Mathf.Min(screen.x / m_ReferenceResolution.x, screen.y / m_ReferenceResolution.y);
                    break;
                case ScreenMatchMode.Shrink:
                    scale = Mathf.Max(screen.x / m_ReferenceResolution.x, screen.y / m_ReferenceResolution.y);
                    break;
                default:
                    float logWidth = (float)System.Math.Log(screen.x / m_ReferenceResolution.x, 2.0);
                    float logHeight = (float)System.Math.Log(screen.y / m_ReferenceResolution.y, 2.0);
                    scale = Mathf.Pow(2f, Mathf.Lerp(logWidth, logHeight, m_MatchWidthOrHeight));
                    break;
            }
            // The factor is set on nested canvases too, while Unity's scaler leaves a canvas that
            // is not the root alone.
            canvas.scaleFactor = scale;
            RectTransform rt = transform as RectTransform;
            if (rt != null && (transform.parent == null || transform.parent.GetComponentInParent<Canvas>() == null))
            {
                rt.sizeDelta = screen / scale;
            }
        }
    }

    [RequireComponent(typeof(Canvas))]
    public class GraphicRaycaster : UIBehaviour
    {
    }
}
