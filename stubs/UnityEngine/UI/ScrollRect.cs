// Part of the stand-in for Unity's engine: UnityEngine.UI.ScrollRect. A drag moves the content along
// the enabled axes and keeps it within the view (clamped, with no elastic or inertia); the position
// read as in Unity, and onValueChanged is raised in LateUpdate when the content has moved.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2>
        {
        }

        [SerializeField]
        private RectTransform m_Content;

        [SerializeField]
        private bool m_Horizontal = true;

        [SerializeField]
        private bool m_Vertical = true;

        [SerializeField]
        private ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();

        /// <summary>
        /// This is never computed and holds only what the setter gives, while Unity derives it from
        /// the drag in LateUpdate.
        /// </summary>
        private Vector2 m_Velocity;
        private Vector2 m_PointerStart;
        private Vector2 m_ContentStart;
        private bool m_Dragging;
        private bool m_HasPrev;
        private Vector2 m_PrevPosition;

        public RectTransform content
        {
            get { return m_Content; }
            set { m_Content = value; }
        }

        public bool vertical
        {
            get { return m_Vertical; }
            set { m_Vertical = value; }
        }

        public Vector2 velocity
        {
            get { return m_Velocity; }
            set { m_Velocity = value; }
        }

        public ScrollRectEvent onValueChanged
        {
            get { return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
        }

        // The content's rect in the space of the view (the scroll rect's own rect), grown to the
        // view's size where it is smaller (around the content's pivot), as Unity measures it.
        private void GetBounds(out Rect view, out Rect content)
        {
            RectTransform vr = (RectTransform)transform;
            view = vr.rect;
            Rect r = m_Content.rect;
            Vector3 a = vr.InverseTransformPoint(m_Content.TransformPoint(new Vector3(r.xMin, r.yMin, 0f)));
            Vector3 b = vr.InverseTransformPoint(m_Content.TransformPoint(new Vector3(r.xMax, r.yMax, 0f)));
            Vector2 min = Vector2.Min(a, b);
            Vector2 max = Vector2.Max(a, b);
            Vector2 pivot = m_Content.pivot;
            for (int axis = 0; axis < 2; axis++)
            {
                float excess = view.size[axis] - (max[axis] - min[axis]);
                if (excess > 0f)
                {
                    min[axis] -= excess * pivot[axis];
                    max[axis] += excess * (1f - pivot[axis]);
                }
            }
            content = new Rect(min, max - min);
        }

        public Vector2 normalizedPosition
        {
            get { return new Vector2(GetNormalizedPosition(0), GetNormalizedPosition(1)); }
        }

        private float GetNormalizedPosition(int axis)
        {
            if (m_Content == null)
            {
                return 0f;
            }
            Rect view;
            Rect content;
            GetBounds(out view, out content);
            float hidden = content.size[axis] - view.size[axis];
            if (hidden <= 0f)
            {
                return view.min[axis] > content.min[axis] ? 1f : 0f;
            }
            return (view.min[axis] - content.min[axis]) / hidden;
        }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            // A drag with any button starts scrolling, while Unity's ScrollRect ignores drags made
            // with other than the left button.
            if (m_Content == null || !IsActive())
            {
                return;
            }
            m_PointerStart = eventData.position;
            m_ContentStart = m_Content.anchoredPosition;
            m_Dragging = true;
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!m_Dragging || m_Content == null || !IsActive())
            {
                return;
            }
            // The pointer offset is in screen pixels and is added to the anchored position as it
            // is, while Unity first converts the pointer into the view's local space, so there
            // canvas scaling changes the distance moved.
            Vector2 offset = eventData.position - m_PointerStart;
            Vector2 position = m_ContentStart + offset;
            if (!m_Horizontal)
            {
                position.x = m_Content.anchoredPosition.x;
            }
            if (!m_Vertical)
            {
                position.y = m_Content.anchoredPosition.y;
            }
            m_Content.anchoredPosition = position;

            // Pull the content back so that it covers the view (or stays inside it, when smaller).
            Rect view;
            Rect content;
            GetBounds(out view, out content);
            Vector2 back = Vector2.zero;
            for (int axis = 0; axis < 2; axis++)
            {
                float minOffset = view.min[axis] - content.min[axis];
                float maxOffset = view.max[axis] - content.max[axis];
                if (minOffset < -0.001f)
                {
                    back[axis] = minOffset;
                }
                else if (maxOffset > 0.001f)
                {
                    back[axis] = maxOffset;
                }
            }
            m_Content.anchoredPosition += back;
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            m_Dragging = false;
        }

        protected virtual void LateUpdate()
        {
            if (m_Content == null)
            {
                return;
            }
            Vector2 position = m_Content.anchoredPosition;
            if (m_HasPrev && position != m_PrevPosition)
            {
                m_PrevPosition = position;
                m_OnValueChanged.Invoke(normalizedPosition);
            }
            m_PrevPosition = position;
            m_HasPrev = true;
        }
    }
}
