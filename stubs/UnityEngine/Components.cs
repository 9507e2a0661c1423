// Stand-in for Unity's ParticleSystem (emission module), Animator (Play) and AudioSource (simulated time, no sound).
namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        [SerializeField] bool m_Emission = true;

        public EmissionModule emission => new EmissionModule(this);

        public struct EmissionModule
        {
            readonly ParticleSystem system;
            internal EmissionModule(ParticleSystem system) { this.system = system; }
            public bool enabled { get => system.m_Emission; set => system.m_Emission = value; }
        }
    }

    public sealed class Animator : Behaviour
    {
        string state;
        public void Play(string stateName) => state = stateName;
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        bool playing;

        // A placeholder clip has no samples, so only looping music goes on playing.
        public bool isPlaying => playing && clip && loop;
        public void Play() => playing = clip;
        public void Stop() => playing = false;
        public void PlayOneShot(AudioClip clip) { }
    }
}
