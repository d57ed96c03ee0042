/*
 * Lets an effect switch off while chosen particle systems linger. It hides the whole object, turns
 * back on only those systems with their emission off, and can destroy the object after the longest
 * of their durations.
 */
using UnityEngine;

public class LingeringEffectsHolder : MonoBehaviour {

	public ParticleSystem[] lingeringParticles;
	public ParticleSystem[] additionalBeamParts;

	private float longestDuration;

	// Use this for initialization
	void Start () {

		// determine longest duration from lingering particles
		longestDuration = 0;
		for(int i = 0; i < lingeringParticles.Length; i++) {
			if(lingeringParticles[i].duration > longestDuration) {
				longestDuration = lingeringParticles[i].duration;
			}
		}
	}

	public float OnlyShowLingeringEffects() {
		gameObject.SetActiveRecursively(false);
		// With no lingering systems, or only zero durations, everything stays hidden and 0 is
		// returned, so StopAndDestroySelf destroys with no delay.
		if(longestDuration > 0) {
			for (int i = 0; i < lingeringParticles.Length; i++) {
				lingeringParticles[i].gameObject.SetActiveRecursively(true);
				lingeringParticles[i].enableEmission = false;
			}
		}
		return longestDuration;
	}

	public void StopAndDestroySelf() {
		float duration = OnlyShowLingeringEffects();
		Destroy(gameObject, duration);
	}

	public void ReactivateEffects() {
		for (int i = 0; i < lingeringParticles.Length; i++) {
			lingeringParticles[i].enableEmission = true;
		}
	}
}
