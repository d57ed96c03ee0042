// Stand-in for the Unity engine (4.x API): particles, legacy animation and audio filters; they hold their values and play nothing.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Holds its particles in memory; Play/Stop only set isPlaying; nothing moves or is drawn.</summary>
    public class ParticleSystem : Component
    {
        public struct Particle
        {
            public Vector3 position { get; set; }
            public Color32 color { get; set; }
            public float size { get; set; }
            public float lifetime { get; set; }
            public float startLifetime { get; set; }
        }

        private readonly List<Particle> m_Particles = new List<Particle>();

        /// <summary>
        /// duration and startSpeed are get-only and stay 5 here; Unity lets startSpeed be set.
        /// </summary>
        public float duration { get; } = 5f;
        public float time { get; set; }
        public bool isPlaying { get; private set; }
        public bool enableEmission { get; set; } = true;
        public float emissionRate { get; set; } = 10f;
        public Color startColor { get; set; } = Color.white;
        public float startLifetime { get; set; } = 5f;
        public float startSize { get; set; } = 1f;
        public float startSpeed { get; } = 5f;
        public int particleCount { get { return m_Particles.Count; } }

        private IEnumerable<ParticleSystem> Systems(bool withChildren)
        {
            return withChildren ? GetComponentsInChildren<ParticleSystem>() : new ParticleSystem[] { this };
        }

        public void Play() { Play(true); }
        public void Play(bool withChildren) { foreach (ParticleSystem p in Systems(withChildren)) p.isPlaying = true; }
        public void Stop() { Stop(true); }
        public void Stop(bool withChildren) { foreach (ParticleSystem p in Systems(withChildren)) p.isPlaying = false; }
        public void Clear(bool withChildren) { foreach (ParticleSystem p in Systems(withChildren)) p.m_Particles.Clear(); }

        public void Emit(int count)
        {
            for (int i = 0; i < count; i++)
            {
                // Each particle starts at the transform's position with the start colour, size and
                // lifetime; Unity places it by the emitter's shape and gives it velocity.
                Particle p = new Particle();
                p.position = transform.position;
                p.color = startColor;
                p.size = startSize;
                p.lifetime = p.startLifetime = startLifetime;
                m_Particles.Add(p);
            }
        }

        public int GetParticles(Particle[] particles)
        {
            int n = System.Math.Min(particles.Length, m_Particles.Count);
            m_Particles.CopyTo(0, particles, 0, n);
            return n;
        }

        public void SetParticles(Particle[] particles, int size)
        {
            m_Particles.Clear();
            for (int i = 0; i < size && i < particles.Length; i++)
                if (particles[i].lifetime > 0f) m_Particles.Add(particles[i]);
        }
    }

    public class ParticleEmitter : Component
    {
        public float minSize { get; set; } = 0.1f;
        public float maxSize { get; set; } = 0.1f;
    }

    public enum WrapMode { ClampForever = 8 }

    public class AnimationClip : Object
    {
        /// <summary>
        /// No value is ever set, so length is 0 and AnimationState.normalizedTime always reads 0
        /// and sets time to 0; Unity reports the clip's real length.
        /// </summary>
        public float length { get; }
    }

    public class AnimationState
    {
        public AnimationClip clip { get; internal set; }
        public string name { get; }
        public float time { get; set; }
        public float speed { get; set; } = 1f;
        public bool enabled { get; set; }
        public float length { get { return clip != null ? clip.length : 0f; } }
        public float normalizedTime
        {
            get { return length > 0f ? time / length : 0f; }
            set { time = value * length; }
        }
    }

    /// <summary>Holds its clips and states; Play marks the state as playing and no time passes in it.</summary>
    public class Animation : Behaviour, IEnumerable
    {
        /// <summary>
        /// Nothing fills this list and clip stays null, so lookups give null and both Play
        /// overloads return false; Unity keeps a state for each clip added to the component.
        /// </summary>
        private readonly List<AnimationState> m_States = new List<AnimationState>();

        public AnimationClip clip { get; }
        public WrapMode wrapMode { get; set; }

        public AnimationState this[string name] { get { return m_States.Find(s => s.name == name); } }

        public bool isPlaying { get { return m_States.Exists(s => s.enabled); } }

        public void RemoveClip(string clipName) { m_States.RemoveAll(s => s.name == clipName); }

        public bool Play() { return clip != null && Play(clip.name); }
        public bool Play(string animation)
        {
            AnimationState state = this[animation];
            if (state == null) return false;
            foreach (AnimationState s in m_States) s.enabled = s == state;
            return true;
        }

        public void Stop() { foreach (AnimationState s in m_States) { s.enabled = false; s.time = 0f; } }
        public void Stop(string name)
        {
            AnimationState s = this[name];
            if (s != null) { s.enabled = false; s.time = 0f; }
        }

        public IEnumerator GetEnumerator() { return m_States.ToArray().GetEnumerator(); }
    }

    public class AudioListener : Behaviour { }

    public class AudioChorusFilter : Behaviour
    {
        public float dryMix { get; set; } = 0.5f;
        public float wetMix1 { get; set; } = 0.5f;
        public float wetMix2 { get; set; } = 0.5f;
        public float wetMix3 { get; set; } = 0.5f;
        public float delay { get; set; } = 40f;
        public float rate { get; set; } = 0.8f;
        public float depth { get; set; } = 0.03f;
        public float feedback { get; set; }
    }

    public class AudioDistortionFilter : Behaviour
    {
        public float distortionLevel { get; set; } = 0.5f;
    }

    public class AudioEchoFilter : Behaviour
    {
        public float delay { get; set; } = 500f;
        public float decayRatio { get; set; } = 0.5f;
        public float dryMix { get; set; } = 1f;
        public float wetMix { get; set; } = 1f;
    }

    public class AudioHighPassFilter : Behaviour
    {
        public float cutoffFrequency { get; set; } = 5000f;
        public float highpassResonaceQ { get; set; } = 1f;
    }

    public class AudioLowPassFilter : Behaviour
    {
        public float cutoffFrequency { get; set; } = 5000f;
        public float lowpassResonaceQ { get; set; } = 1f;
    }

    public class AudioReverbFilter : Behaviour
    {
        public float dryLevel { get; set; }
        public float room { get; set; }
        public float roomHF { get; set; }
        public float roomLF { get; set; }
        public float decayTime { get; set; } = 1f;
        public float decayHFRatio { get; set; } = 0.5f;
        public float reflectionsLevel { get; set; } = -10000f;
        public float reflectionsDelay { get; set; }
        public float reverbLevel { get; set; }
        public float reverbDelay { get; set; } = 0.04f;
        public float diffusion { get; set; } = 100f;
        public float density { get; set; } = 100f;
        public float hfReference { get; set; } = 5000f;
        public float lFReference { get; set; } = 250f;
    }
}
