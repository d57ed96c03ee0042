/*
 * Declares the minimal interface for a muzzle flash effect: start, stop and report playback.
 */
using UnityEngine;

public abstract class AbstractMuzzleFlashFX : MonoBehaviour {

    public abstract bool IsPlaying { get; }

    public abstract void Play();

    public abstract void Stop();

}
