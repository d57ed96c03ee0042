/*
 * Extends the filter collection with an effect length, fade-in and fade-out times, a reset flag
 * and a strength rating.
 */
using UnityEngine;

public class SoundEffectBase : SoundEffectFilterCollection
{
    public float EffectLength;
    public float FadeInTime;
    public float FadeOutTime;
    public bool ResetAllOnStart = false;

    public int EffectStrengthRating;
}
