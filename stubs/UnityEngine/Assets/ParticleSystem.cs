// Stand-in for Unity's UnityEngine.ParticleSystem (engine not available here): no particles are simulated; a system
// plays (looping, Unity's default) from Play until Stop.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        bool playing;

        public bool isPlaying => playing;
        public Color startColor { get; set; } = Color.white;

        public void Play() => Play(true);

        public void Play(bool withChildren)
        {
            foreach (var ps in Systems(withChildren)) ps.playing = true;
        }

        public void Stop() => Stop(true);

        public void Stop(bool withChildren)
        {
            foreach (var ps in Systems(withChildren)) ps.playing = false;
        }

        ParticleSystem[] Systems(bool withChildren) => withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
    }
}
