// Stand-in for the Unity engine's particle classes (ParticleSystem, ParticleSystemRenderer and the
// older ParticleEmitter, ParticleAnimator, ParticleRenderer), written from the game's calls.
// No particles are made: these hold their settings, and Play/Stop/Clear do nothing.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public bool loop { get; set; } = true;
        public float startDelay { get; set; }
        public float startLifetime { get; set; } = 5f;

        public void Play() { }
        public void Stop() { }
        public void Clear() { }
    }

    public class ParticleSystemRenderer : Renderer
    {
        public float velocityScale { get; set; }
    }

    public class ParticleEmitter : Component
    {
        public float maxEnergy { get; set; } = 3f;
    }

    public class ParticleAnimator : Component
    {
        public bool autodestruct { get; set; }
    }

    public class ParticleRenderer : Renderer
    {
    }
}
