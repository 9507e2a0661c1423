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
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo(state);
    }

    public struct AnimatorStateInfo
    {
        readonly string state;
        internal AnimatorStateInfo(string state) { this.state = state; }
        public bool IsName(string name) => state == name;
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        bool playing;
        double started;

        public bool isPlaying => playing && clip && (loop || Time.now - started < clip.length);
        public void Play() { playing = clip; started = Time.now; }
        public void Stop() => playing = false;
        public void PlayOneShot(AudioClip clip) { }
    }
}
