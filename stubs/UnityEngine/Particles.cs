// Stand-in for the Unity engine's particle classes (ParticleSystem, ParticleSystemRenderer and the
// older ParticleEmitter, ParticleAnimator, ParticleRenderer), written from the game's calls.
// No particles are made: a system holds its settings and whether it is playing; a non-looping one
// counts as playing until its duration and the particles' lifetime have passed.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        float m_playStart = -1f;

        public bool loop { get; set; } = true;
        public bool playOnAwake { get; set; } = true;
        public float duration { get; set; } = 5f;
        public float startDelay { get; set; }
        public float startLifetime { get; set; } = 5f;
        public float startSpeed { get; set; } = 5f;
        public float startSize { get; set; } = 1f;
        public Color startColor { get; set; } = Color.white;
        public float playbackSpeed { get; set; } = 1f;
        public float emissionRate { get; set; } = 10f;
        public int particleCount { get { return 0; } }

        public bool isPlaying
        {
            get
            {
                if (m_playStart < 0f) return false;
                return loop || Time.time - m_playStart < startDelay + duration + startLifetime;
            }
        }

        public bool isStopped { get { return !isPlaying; } }

        public void Play() { Play(true); }

        public void Play(bool withChildren)
        {
            m_playStart = Time.time;
            if (withChildren) foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>()) if (ps != this) ps.Play(false);
        }

        public void Stop() { Stop(true); }

        public void Stop(bool withChildren)
        {
            m_playStart = -1f;
            if (withChildren) foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>()) if (ps != this) ps.Stop(false);
        }

        public void Clear() { }
        public void Clear(bool withChildren) { }
    }

    public class ParticleSystemRenderer : Renderer
    {
        public float velocityScale { get; set; }
        public float lengthScale { get; set; } = 2f;
    }

    public class ParticleEmitter : Component
    {
        public bool emit { get; set; } = true;
        public float minEnergy { get; set; } = 3f;
        public float maxEnergy { get; set; } = 3f;
        public float minSize { get; set; } = 0.1f;
        public float maxSize { get; set; } = 0.1f;
        public int particleCount { get { return 0; } }
        public void ClearParticles() { }
    }

    public class ParticleAnimator : Component
    {
        public bool autodestruct { get; set; }
    }

    public class ParticleRenderer : Renderer
    {
    }
}
