// Part of the stand-in for Unity's engine: AudioSource. Nothing is heard; a source is playing from
// Play until its clip's length has passed (for ever when it loops), as the code reads isPlaying.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        [SerializeField]
        private AudioClip m_Clip;

        [SerializeField]
        private bool m_Loop;

        private bool m_Playing;
        private float m_StartTime;
        private float m_PausedAt;

        public AudioClip clip
        {
            get { return m_Clip; }
            set { m_Clip = value; }
        }

        public bool loop
        {
            get { return m_Loop; }
            set { m_Loop = value; }
        }

        public bool isPlaying
        {
            get
            {
                return m_Playing && m_Clip != null && isActiveAndEnabled
                    && (m_Loop || Time.unscaledTime - m_StartTime < m_Clip.length);
            }
        }

        public void Play()
        {
            m_Playing = true;
            m_StartTime = Time.unscaledTime - m_PausedAt;
            m_PausedAt = 0f;
        }

        public void Stop()
        {
            m_Playing = false;
            m_PausedAt = 0f;
        }

        public void Pause()
        {
            if (isPlaying)
            {
                m_PausedAt = Time.unscaledTime - m_StartTime;
            }
            m_Playing = false;
        }

        // A one-shot plays beside the source's own clip and does not change isPlaying.
        public void PlayOneShot(AudioClip clip)
        {
        }
    }
}
