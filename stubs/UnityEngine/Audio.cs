// Stand-in for the Unity engine: audio sources, clips and the listener. Nothing is heard; a source
// plays while its clip's length has not passed in Time.time (for ever when looping).
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public float length { get; private set; }

        // length = lengthSamples / frequency seconds.
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    public class AudioSource : Behaviour
    {
        AudioClip m_Clip;
        bool m_Playing;
        float m_StartTime;

        public bool loop { get; set; }
        public float pitch { get; set; } = 1;
        public float volume { get; set; } = 1;

        // Changing the clip stops the source.
        public AudioClip clip
        {
            get { return m_Clip; }
            set { if (!ReferenceEquals(value, m_Clip)) m_Playing = false; m_Clip = value; }
        }

        public bool isPlaying
        {
            get { return m_Playing && m_Clip != null && (loop || Time.time - m_StartTime < m_Clip.length); }
        }

        // Seconds into the clip.
        public float time
        {
            get { return isPlaying && m_Clip.length > 0 ? (Time.time - m_StartTime) % m_Clip.length : 0; }
        }

        // A disabled source or one on an inactive GameObject does not play.
        public void Play()
        {
            if (!enabled || !gameObject.activeInHierarchy) return;
            m_Playing = true;
            m_StartTime = Time.time;
        }

        public void Stop() { m_Playing = false; }
    }

    public class AudioListener : Behaviour
    {
        static AudioListener() { EngineHost.Resetting += () => volume = 1; }
        public static float volume { get; set; } = 1;
    }
}
