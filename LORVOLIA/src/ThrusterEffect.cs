/*
 * Drives a vehicle's thruster particles from two inputs: SetMotionValues blends speed and force
 * into a motion fraction, and SetBoost sets a boost target that Update approaches over the given
 * duration. Each frame the boost fraction is stepped first, then the particles are adjusted:
 * thruster sizes scale from their cached starting sizes, boost emitters turn on above a threshold,
 * and colored emitters blend toward boostColor. Start caches the original sizes, colors and trail
 * lengths, which SetEnabled uses to hide and restore trails.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LORVOLIA.GameIndependent.Shared.DebugLog;
 
public class ThrusterEffect : MonoBehaviour  {
 
    // Parameters
    public ParticleSystem[] thrusterEffects;
    public ParticleSystem[] boostEffects;
    public ParticleSystem[] boostColored;
    public float boostFactor = 1.5f;
    public float minSizeFraction = 0.2f;
    public float speedInfluence = 0.6f;
    public Color boostColor = Color.white;
 
    // Cached initial values
    private float[] thrusterSizes;
    /// <summary>
    /// Original start sizes and colors, indexed like thrusterEffects and boostColored; those arrays
    /// must keep their length after Start.
    /// </summary>
    private Color[] thrusterColors;
 
    // Internal data
    private float boostFrac;
    private float motionFrac;
    private bool isBoosting;
 
    private bool targetBoostState;
    private float targetValue;
    private float duration;
 
    private TrailRenderer[] trails = new TrailRenderer[0];
    private float[] trailTimes = new float[0];
 
 
    // ==========================================================================
    // Public functions
    // ==========================================================================
 
    private void Start()
    {
        // Includes inactive children so trails under disabled objects are also cached and
        // restored.
        trails = GetComponentsInChildren<TrailRenderer>(true);
        trailTimes = new float[trails.Length];
        for (int i = 0; i < trails.Length; i++)
        {
            trailTimes[i] = trails[i].time;
        }
 
        thrusterSizes = new float[thrusterEffects.Length];
        for (int i = 0; i < thrusterEffects.Length; i++)
        {
            if (thrusterEffects[i] != null)
            {
                thrusterSizes[i] = thrusterEffects[i].startSize;
            }
        }
 
        thrusterColors = new Color[boostColored.Length];
        for (int i = 0; i < thrusterColors.Length; i++)
        {
            if (boostColored[i] != null)
            {
                thrusterColors[i] = boostColored[i].startColor;
            }
        }
    }
 
    void Update()
    {
        CalculateBoost();
        AdjustPS();
    }
 
    public void SetMotionValues(float speedFraction, float forceFraction)
    {
        float speed = speedFraction;
        float forcy = forceFraction;
        // Example: with speedInfluence 0.6, speed 1 and force 0.5 give 0.6 + 0.2 = 0.8.
        motionFrac = speed * speedInfluence + forcy * (1f - speedInfluence);
    }
 
    public void SetBoost(bool state, float transitionDuration)
    {
        targetBoostState = state;
        targetValue = state ? 1 : 0;
        duration = transitionDuration;
    }
 
    public void SetEnabled(bool state)
    {
        // Activating first matters, because a coroutine can only be started on an active object.
        gameObject.SetActiveRecursively(state);
        if (state)
        {
            StartCoroutine(ResetTime());
        }
        else
        {
            boostFrac = 0;
            motionFrac = 0;
            isBoosting = false;
            foreach (TrailRenderer trail in trails)
            {
                // Zero trail time hides trails while disabled; ResetTime restores the cached
                // values.
                trail.time = 0;
            }
        }
    }
 
    private IEnumerator ResetTime()
    {
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
 
        // Trails are restored two end-of-frame points later, and only if the object is still
        // active, so a disable in between keeps them at zero.
        if (gameObject.active)
        {
            for (int i = 0; i < trails.Length; i++)
            {
                trails[i].time = trailTimes[i];
            }
        }
    }
 
    // ==========================================================================
    // Private functions
    // ==========================================================================
 
    private void CalculateBoost()
    {
        // Once the fraction reaches its target, it and isBoosting stop changing until SetBoost
        // sets a new target.
        if (boostFrac != targetValue)
        {
            // calculate total step duration
            float step = duration > 0 ? Time.deltaTime / duration : 1;
 
            // adjust by direction
            if (!targetBoostState)
            {
                step *= -1;
            }
 
            // finally do step
            boostFrac = Mathf.Clamp01(boostFrac + step);
            // Example: duration 0.5 at 0.02 s per frame steps 0.04, so a full boost takes 25
            // frames; a duration of 0 or less jumps straight to the target. Boost effects switch
            // on only above 0.2.
            isBoosting = boostFrac > 0.2f;
        }
    }
 
    private void AdjustPS()
    {
        // scale size
        float sizeScale = minSizeFraction + (1f - minSizeFraction) * motionFrac;
        // Example: minSizeFraction 0.2 and motion 0.8 give 0.84; full boost with boostFactor 1.5
        // multiplies that by 1.5 to 1.26.
        sizeScale = sizeScale * (1f + (boostFactor - 1f) * boostFrac);
 
        // scale effects size
        if (thrusterSizes != null)
        {
            // The null check skips resizing until Start has cached the original sizes.
            for (int i = 0; i < thrusterEffects.Length; i++)
            {
                if (thrusterEffects[i] != null)
                {
                    thrusterEffects[i].startSize = thrusterSizes[i] * sizeScale;
                }
            }
        }
 
        // enable/disable boosting effects
        for (int i = 0; i < boostEffects.Length; i++)
        {
            // Every boostEffects entry must be assigned, as this loop has no null check; emission
            // is written only when it changes.
            if (boostEffects[i].enableEmission != isBoosting)
            {
                boostEffects[i].enableEmission = isBoosting;
            }
        }
 
        // change colors of boosting effects
        if (thrusterColors != null)
        {
            for (int i = 0; i < boostColored.Length; i++)
            {
                // Blending uses the full boostFrac, so crossing 0.2 jumps from the base color
                // straight to a 20% blend.
                Color newColor = isBoosting ? Color.Lerp(thrusterColors[i], boostColor, boostFrac) : thrusterColors[i];
                if (boostColored[i] != null && boostColored[i].startColor != newColor)
                {
                    boostColored[i].startColor = newColor;
                }
            }
        }
    }
}
