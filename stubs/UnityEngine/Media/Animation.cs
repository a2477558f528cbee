// Part of the stand-in for Unity's engine: Animator and the legacy Animation. No pose is computed;
// an Animator keeps its parameters and speed, and an Animation plays a clip for the clip's length.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode
    {
        Once = 1,
        Loop = 2,
        Default = 0
    }

    public enum PlayMode
    {
        StopSameLayer = 0,
        StopAll = 4
    }

    public class RuntimeAnimatorController : Object
    {
        [SerializeField]
        private AnimationClip[] m_AnimationClips = new AnimationClip[0];

        public RuntimeAnimatorController()
        {
        }

        public AnimationClip[] animationClips
        {
            get { return m_AnimationClips; }
        }
    }

    public class Animator : Behaviour
    {
        [SerializeField]
        private RuntimeAnimatorController m_Controller;

        [SerializeField]
        private float m_Speed = 1f;

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get { return m_Controller; }
            set { m_Controller = value; }
        }

        public float speed
        {
            get { return m_Speed; }
            set { m_Speed = value; }
        }

        // No state machine runs to take the trigger.
        public void SetTrigger(string name)
        {
        }
    }

    public sealed class AnimationState
    {
        internal AnimationClip m_Clip;
        internal string m_Name;

        // Once plays the clip through and stops; Loop plays it until stopped.
        public WrapMode wrapMode = WrapMode.Default;

        public float length
        {
            get { return m_Clip != null ? m_Clip.length : 0f; }
        }
    }

    public class Animation : Behaviour
    {
        [SerializeField]
        private AnimationClip[] m_Clips = new AnimationClip[0];

        private Dictionary<string, AnimationState> m_States;
        private AnimationState m_Playing;
        private float m_StartTime;

        // The state of the clip of that name. The clips of a placeholder are blank ones, made as
        // they are asked for.
        public AnimationState this[string name]
        {
            get
            {
                if (m_States == null)
                {
                    m_States = new Dictionary<string, AnimationState>();
                }
                AnimationState state;
                if (!m_States.TryGetValue(name, out state))
                {
                    AnimationClip clip = System.Array.Find(m_Clips, c => c != null && c.name == name);
                    if (clip == null && !gameObject.m_Placeholder)
                    {
                        return null;
                    }
                    if (clip == null)
                    {
                        clip = new AnimationClip();
                        clip.name = name;
                    }
                    state = new AnimationState();
                    state.m_Clip = clip;
                    state.m_Name = name;
                    m_States[name] = state;
                }
                return state;
            }
        }

        public bool isPlaying
        {
            get
            {
                return m_Playing != null && isActiveAndEnabled
                    && (m_Playing.wrapMode == WrapMode.Loop || Time.time - m_StartTime < m_Playing.length);
            }
        }

        public bool Play(string animation, PlayMode mode = PlayMode.StopSameLayer)
        {
            AnimationState state = this[animation];
            if (state == null)
            {
                return false;
            }
            m_Playing = state;
            m_StartTime = Time.time;
            return true;
        }

        public void Stop()
        {
            m_Playing = null;
        }
    }
}
