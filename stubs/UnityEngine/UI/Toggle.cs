// Part of the stand-in for Unity's engine: UnityEngine.UI's Toggle and ToggleGroup. isOn raises
// onValueChanged when it changes; in a group, turning one on turns the others off, and the last one
// on stays on unless the group allows switching off.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        [SerializeField]
        private bool m_IsOn;

        // Typed as the abstract base so that a placeholder toggle is not given a group of its own
        // (a group of one would keep it on); it only ever holds a ToggleGroup.
        [SerializeField]
        private UIBehaviour m_Group;

        [SerializeField]
        private ToggleEvent m_OnValueChanged = new ToggleEvent();

        public ToggleEvent onValueChanged
        {
            get { return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
        }

        public ToggleGroup group
        {
            get { return m_Group as ToggleGroup; }
            set
            {
                if (group != null)
                {
                    group.UnregisterToggle(this);
                }
                m_Group = value;
                if (group != null && group.isActiveAndEnabled && IsActive())
                {
                    group.RegisterToggle(this);
                    if (m_IsOn)
                    {
                        group.NotifyToggleOn(this);
                    }
                }
            }
        }

        public bool isOn
        {
            get { return m_IsOn; }
            set { Set(value); }
        }

        private void Set(bool value)
        {
            if (m_IsOn == value)
            {
                return;
            }
            m_IsOn = value;
            if (group != null && group.isActiveAndEnabled && IsActive())
            {
                if (m_IsOn || (!group.AnyTogglesOn() && !group.allowSwitchOff))
                {
                    m_IsOn = true;
                    group.NotifyToggleOn(this);
                }
            }
            m_OnValueChanged.Invoke(m_IsOn);
        }

        protected override void OnEnable()
        {
            if (group != null)
            {
                group.RegisterToggle(this);
                if (m_IsOn)
                {
                    group.NotifyToggleOn(this);
                }
            }
        }

        protected override void OnDisable()
        {
            if (group != null)
            {
                group.UnregisterToggle(this);
            }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (!IsActive() || !IsInteractable())
            {
                return;
            }
            isOn = !isOn;
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        [SerializeField]
        private bool m_AllowSwitchOff;

        // The active toggles that name this group; they register themselves when enabled.
        [NonSerialized]
        private List<Toggle> m_Toggles;

        public bool allowSwitchOff
        {
            get { return m_AllowSwitchOff; }
            set { m_AllowSwitchOff = value; }
        }

        private List<Toggle> Toggles
        {
            get
            {
                if (m_Toggles == null)
                {
                    m_Toggles = new List<Toggle>();
                }
                return m_Toggles;
            }
        }

        internal void RegisterToggle(Toggle toggle)
        {
            if (!Toggles.Contains(toggle))
            {
                Toggles.Add(toggle);
            }
        }

        internal void UnregisterToggle(Toggle toggle)
        {
            Toggles.Remove(toggle);
        }

        public void NotifyToggleOn(Toggle toggle)
        {
            foreach (Toggle other in Toggles.ToArray())
            {
                if (other != toggle)
                {
                    other.isOn = false;
                }
            }
        }

        public bool AnyTogglesOn()
        {
            return Toggles.Exists(t => t.isOn);
        }
    }
}
