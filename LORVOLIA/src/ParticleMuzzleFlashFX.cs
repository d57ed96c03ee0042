/*
 * Drives every ParticleSystem on its own GameObject as one effect; the systems are gathered in
 * Start, so Play and Stop do nothing before then.
 */
using UnityEngine;

public class ParticleMuzzleFlashFX : AbstractMuzzleFlashFX
{
    private ParticleSystem[] ps;

    public override bool IsPlaying
    {
        get
        {
            if (ps == null || ps.Length <= 0)
            {
                return false;
            }
            // Only the first system is asked, on the assumption that all systems were started
            // together.
            return ps[0].isPlaying;
        }
    }

    // Use this for initialization
    void Start()
    {
        ps = GetComponents<ParticleSystem>();
    }

    public override void Play()
    {
        if (ps != null)
        {
            foreach (ParticleSystem p in ps)
            {
                p.Play();
            }
        }
    }

    public override void Stop()
    {
        if (ps != null)
        {
            foreach (ParticleSystem p in ps)
            {
                if (p.isPlaying)
                {
                    p.Stop();
                }
            }
        }
    }
}
