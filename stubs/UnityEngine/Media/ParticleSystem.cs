// Part of the stand-in for Unity's engine: ParticleSystem and ParticleSystemRenderer. No particle is
// simulated: a system plays from Play for its duration (for ever when it loops) and keeps the values
// of its main module and renderer.
namespace UnityEngine
{
    public enum ParticleSystemStopBehavior
    {
        StopEmittingAndClear = 0,
        StopEmitting = 1
    }

    public class ParticleSystem : Component
    {
        // The settings of the main module; a blank system plays once, for one second.
        [SerializeField]
        internal float m_Duration = 1f;

        [SerializeField]
        internal bool m_Loop;

        [SerializeField]
        internal bool m_StartSize3D;

        [SerializeField]
        internal Vector3 m_StartSizeMultiplier = Vector3.one;

        [SerializeField]
        internal float m_StartSpeedMultiplier = 1f;

        private bool m_Playing;
        private float m_StartTime;

        public struct MainModule
        {
            private readonly ParticleSystem m_System;

            internal MainModule(ParticleSystem system)
            {
                m_System = system;
            }

            public bool startSize3D
            {
                get { return m_System.m_StartSize3D; }
                set { m_System.m_StartSize3D = value; }
            }

            public float startSizeMultiplier
            {
                get { return m_System.m_StartSizeMultiplier.x; }
                set { m_System.m_StartSizeMultiplier.x = value; }
            }

            public float startSizeXMultiplier
            {
                get { return m_System.m_StartSizeMultiplier.x; }
                set { m_System.m_StartSizeMultiplier.x = value; }
            }

            public float startSizeYMultiplier
            {
                get { return m_System.m_StartSizeMultiplier.y; }
                set { m_System.m_StartSizeMultiplier.y = value; }
            }

            public float startSizeZMultiplier
            {
                get { return m_System.m_StartSizeMultiplier.z; }
                set { m_System.m_StartSizeMultiplier.z = value; }
            }

            public float startSpeedMultiplier
            {
                get { return m_System.m_StartSpeedMultiplier; }
                set { m_System.m_StartSpeedMultiplier = value; }
            }
        }

        public MainModule main
        {
            get { return new MainModule(this); }
        }

        public bool isPlaying
        {
            get
            {
                return m_Playing && gameObject.activeInHierarchy
                    && (m_Loop || Time.time - m_StartTime < m_Duration);
            }
        }

        // withChildren also plays the systems below this one.
        public void Play(bool withChildren = true)
        {
            foreach (ParticleSystem ps in Family(withChildren))
            {
                ps.m_Playing = true;
                ps.m_StartTime = Time.time;
            }
        }

        /// <summary>
        /// The stop behaviour is ignored here, since no particles are simulated. In Unity,
        /// StopEmittingAndClear also removes the particles already alive, while StopEmitting lets
        /// them live out their lifetime.
        /// </summary>
        public void Stop(bool withChildren = true, ParticleSystemStopBehavior stopBehavior = ParticleSystemStopBehavior.StopEmitting)
        {
            foreach (ParticleSystem ps in Family(withChildren))
            {
                ps.m_Playing = false;
            }
        }

        private ParticleSystem[] Family(bool withChildren)
        {
            return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
        }
    }

    public class ParticleSystemRenderer : Renderer
    {
        public float lengthScale = 2f;
        public float velocityScale;
        public Vector3 pivot;
    }
}
