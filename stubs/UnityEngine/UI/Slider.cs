// Part of the stand-in for Unity's engine: UnityEngine.UI.Slider. value stays within minValue and
// maxValue, raises onValueChanged when it changes, and sets the fill rect's anchors to the fill.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }

        [SerializeField]
        private RectTransform m_FillRect;

        [SerializeField]
        private float m_MinValue;

        [SerializeField]
        private float m_MaxValue = 1f;

        [SerializeField]
        protected float m_Value;

        [SerializeField]
        private SliderEvent m_OnValueChanged = new SliderEvent();

        public RectTransform fillRect
        {
            get { return m_FillRect; }
            set { m_FillRect = value; UpdateVisuals(); }
        }

        public float maxValue
        {
            get { return m_MaxValue; }
            set { m_MaxValue = value; Set(m_Value); }
        }

        public virtual float value
        {
            get { return m_Value; }
            set { Set(value); }
        }

        private float normalizedValue
        {
            get
            {
                return Mathf.Approximately(m_MinValue, m_MaxValue) ? 0f : Mathf.InverseLerp(m_MinValue, m_MaxValue, m_Value);
            }
        }

        public SliderEvent onValueChanged
        {
            get { return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
        }

        private void Set(float input)
        {
            float newValue = Mathf.Clamp(input, m_MinValue, m_MaxValue);
            if (m_Value == newValue)
            {
                UpdateVisuals();
                return;
            }
            m_Value = newValue;
            UpdateVisuals();
            m_OnValueChanged.Invoke(newValue);
        }

        // Left to right: the fill spans its parent from the left edge to the value.
        private void UpdateVisuals()
        {
            if (m_FillRect == null)
            {
                return;
            }
            Vector2 anchorMax = Vector2.one;
            anchorMax.x = normalizedValue;
            m_FillRect.anchorMin = Vector2.zero;
            m_FillRect.anchorMax = anchorMax;
        }
    }
}
