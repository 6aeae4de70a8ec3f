// Stand-in for the Unity engine: ParticleSystem. Nothing is emitted; after Play the system is
// playing and alive for main.duration seconds of Time.time.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        float m_Duration = 5;
        bool m_Playing;
        float m_StartTime;

        public struct MainModule
        {
            readonly ParticleSystem system;
            internal MainModule(ParticleSystem system) { this.system = system; }
            public float duration { get { return system.m_Duration; } set { system.m_Duration = value; } }
        }

        public MainModule main { get { return new MainModule(this); } }

        public bool isPlaying { get { return m_Playing && Time.time - m_StartTime < m_Duration; } }
        public bool IsAlive() { return isPlaying; }

        public void Play()
        {
            m_Playing = true;
            m_StartTime = Time.time;
        }

    }
}
