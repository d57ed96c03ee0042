/*
 * Mixes sound effects onto this object's audio filter components. Named effects are gathered from
 * a container object's children, each effect sets values for some filter types, and the manager
 * keeps at most one running effect per filter type. AddEffect decides which effect wins each
 * filter. UpdateEffects runs every frame and moves each filter from its start value toward the
 * effect's value, holds it there, fades it back, and then disables it. CauseFadeOut starts that
 * fade-back now. Init creates the dictionaries, so the name-based calls and the update do nothing
 * until it has run.
 */
using System;
using System.Collections.Generic;
using LORVOLIA.GameIndependent.Shared.DebugLog;

[UnityEngine.RequireComponent(typeof(UnityEngine.AudioListener))]
[UnityEngine.RequireComponent(typeof(UnityEngine.AudioEchoFilter))]
[UnityEngine.RequireComponent(typeof(UnityEngine.AudioChorusFilter))]
[UnityEngine.RequireComponent(typeof(UnityEngine.AudioDistortionFilter))]
[UnityEngine.RequireComponent(typeof(UnityEngine.AudioHighPassFilter))]
[UnityEngine.RequireComponent(typeof(UnityEngine.AudioLowPassFilter))]
[UnityEngine.RequireComponent(typeof(UnityEngine.AudioReverbFilter))]
public class SoundEffectManager : SoundEffectFilterCollection
{
    /// <summary>
    /// When left unassigned, InitAllSoundEffects finds it by EffectContainerName.
    /// </summary>
    UnityEngine.GameObject EffectsContainer;

    public string EffectContainerName;

    /// <summary>
    /// The start values are the filter values that mean "no effect". Fades begin and end there, and
    /// an entry is removed only once its filter is back at this value.
    /// </summary>
    public float ChorusStart;

    public float DistortionStart;
    public float EchoStart;
    public float HighStart = 10.0f;
    public float LowStart = 22000f;
    public float ReverbStart = -10000f;
    /// <summary>
    /// Effects are keyed by their GameObject name, and with duplicate names the first one found
    /// wins.
    /// </summary>
    private Dictionary<string, SoundEffectBase> availableEffects;
    /// <summary>
    /// Holds at most one running effect per filter type.
    /// </summary>
    private Dictionary<Type, ActiveSoundEffect> activeEffectList;
    /// <summary>
    /// Reused each frame to collect finished filter types, because the dictionary cannot be changed
    /// while it is being enumerated.
    /// </summary>
    private List<Type> removeThose;

    private static SoundEffectManager instance;

    public static SoundEffectManager Instance
    {
        get { return instance; }

        // Only the first assignment sticks, so Init on a second manager leaves Instance pointing
        // at the first.
        private set
        {
            if (instance == null)
            {
                instance = value;
            }
        }
    }

    private void Update()
    {
        UpdateEffects();
    }

    private float GetFilterStartValue(Type filterType)
    {
        if (filterType == typeof (UnityEngine.AudioChorusFilter))
        {
            return ChorusStart;
        }
        if (filterType == typeof (UnityEngine.AudioDistortionFilter))
        {
            return DistortionStart;
        }
        if (filterType == typeof (UnityEngine.AudioEchoFilter))
        {
            return EchoStart;
        }
        if (filterType == typeof (UnityEngine.AudioHighPassFilter))
        {
            return HighStart;
        }
        if (filterType == typeof (UnityEngine.AudioLowPassFilter))
        {
            return LowStart;
        }
        if (filterType == typeof (UnityEngine.AudioReverbFilter))
        {
            return ReverbStart;
        }
        return 0;
    }

    public override void Init()
    {
        SoundEffectManager.Instance = this;

        base.Init();

        UnityEngine.AudioListener listener = this.gameObject.GetComponent<UnityEngine.AudioListener>();
        if (listener != null) listener.enabled = true;

        availableEffects = new Dictionary<string, SoundEffectBase>();
        activeEffectList = new Dictionary<Type, ActiveSoundEffect>();
        removeThose = new List<Type>();

        InitAllSoundEffects();

        // Each filter component is switched on here and then passed to Disable, the same call
        // UpdateEffects and ClearAllFilterEffects use when an effect ends.
        foreach (Type filterType in FilterList.Keys)
        {
            FilterList[filterType].enabled = true;
            Disable(filterType);
        }
    }

    private void InitAllSoundEffects()
    {
        if (EffectsContainer == null && string.IsNullOrEmpty(EffectContainerName) == false)
        {
            EffectsContainer = UnityEngine.GameObject.Find(EffectContainerName);
        }

        if (EffectsContainer != null)
        {
            // Passing true also includes inactive children, so effects on disabled objects are
            // still registered.
            SoundEffectBase[] childEffects = EffectsContainer.GetComponentsInChildren<SoundEffectBase>(true);
            foreach (SoundEffectBase effect in childEffects)
            {
                if (availableEffects.ContainsKey(effect.name) == false)
                {
                    availableEffects.Add(effect.name, effect);
                }
            }
        }
        else
        {
            DebugLog.Warn("No EffectsContainer to search in!");
        }
    }

    /// <summary>
    /// A value is stronger when it lies farther from the start value, in the direction the active
    /// value already lies. For a low-pass filter starting at 22000 with an active value of 5000, a
    /// new value of 3000 is stronger and 8000 is not.
    /// </summary>
    private bool HasStrongerValue(Type filterType, SoundEffectBase effect, ActiveSoundEffect compareVal)
    {
        if (compareVal.effectValue > GetFilterStartValue(filterType))
        {
            return effect.GetFilterSpecificValue(filterType) > compareVal.effectValue;
        }
        return effect.GetFilterSpecificValue(filterType) < compareVal.effectValue;
    }

    public void AddEffect(string effectName)
    {
        SoundEffectBase usefulEffect = null;
        if (string.IsNullOrEmpty(effectName) == false && availableEffects != null &&
            availableEffects.TryGetValue(effectName, out usefulEffect))
        {
            AddEffect(usefulEffect);
        }
    }

    private void AddEffect(SoundEffectBase effect)
    {
        // ResetAllOnStart clears every active effect and disables all filters before this effect
        // is applied.
        if (effect.ResetAllOnStart)
        {
            ClearAllFilterEffects();
        }

        foreach (Type filterType in effect.FilterList.Keys)
        {
            // A filter type the manager does not hold ends the whole call, so filters later in the
            // effect's list are not applied either.
            if (FilterList.ContainsKey(filterType) == false)
            {
                return;
            }

            // A free filter is always taken. The fade-in starts from the filter's start value, or
            // the effect's value is applied at once when FadeInTime is zero or less.
            if (activeEffectList.ContainsKey(filterType) == false)
            {
                //add to list and enable
                activeEffectList.Add(filterType,
                    new ActiveSoundEffect(effect, GetFilterStartValue(filterType), effect.GetFilterSpecificValue(filterType)));
                CopyFilterFrom(filterType, effect);
                if (effect.FadeInTime <= 0)
                {
                    SetFilterSpecificValue(filterType, effect.GetFilterSpecificValue(filterType));
                }
                else
                {
                    SetFilterSpecificValue(filterType, GetFilterStartValue(filterType));
                }
            }
            else
            {
                // The new effect wins when its strength rating is higher, or the ratings are equal
                // and its value is stronger, or its value equals the running value while the
                // running entry is still younger than the new effect's EffectLength. If none of
                // these hold, this filter is left alone.
                ActiveSoundEffect activeEffect = activeEffectList[filterType];
                //replace ActiveEffect if stronger or (equal and stronger Value) or (equal value and over time)
                if ((effect.EffectStrengthRating > activeEffect.effect.EffectStrengthRating) ||
                    (effect.EffectStrengthRating == activeEffect.effect.EffectStrengthRating &&
                     HasStrongerValue(filterType, effect, activeEffect)) ||
                    (activeEffect.effectValue == effect.GetFilterSpecificValue(filterType) &&
                     (UnityEngine.Time.time - activeEffect.startTime) < effect.EffectLength))
                {
                    // A replacement fades from the filter's current value, not from the start
                    // value. With a positive FadeInTime the filter is not set here, and
                    // UpdateEffects does the blending.
                    activeEffectList[filterType] = new ActiveSoundEffect(effect,
                        GetFilterSpecificValue(filterType), effect.GetFilterSpecificValue(filterType));
                    CopyFilterFrom(filterType, effect);
                    if (effect.FadeInTime <= 0)
                    {
                        SetFilterSpecificValue(filterType, effect.GetFilterSpecificValue(filterType));
                    }
                }
            }
        }
    }

    public void CauseFadeOut(string effectName)
    {
        SoundEffectBase effect = null;
        if (string.IsNullOrEmpty(effectName) == false && availableEffects != null &&
            availableEffects.TryGetValue(effectName, out effect))
        {
            CauseFadeOut(effect);
        }
    }

    private void CauseFadeOut(SoundEffectBase soundEffect)
    {
        foreach (Type filterType in activeEffectList.Keys)
        {
            ActiveSoundEffect activeEffect = activeEffectList[filterType];
            if (activeEffect.effect == soundEffect)
            {
                //set all playLengths to the time they have been played until now plus the fadeout
                activeEffect.effectValue = GetFilterSpecificValue(filterType);
                // Along with the captured current value, this puts the start of the fade-out
                // window at the present. Example: started at t=10, called at t=14 with FadeOutTime
                // 2, playLength becomes 6, so the fade runs from 14 to 16.
                activeEffect.playLength = (UnityEngine.Time.time - activeEffect.startTime) + activeEffect.effect.FadeOutTime;
            }
        }
    }

    private void UpdateEffects()
    {
        if (activeEffectList != null && activeEffectList.Count > 0)
        {
            removeThose.Clear();
            foreach (Type filterType in activeEffectList.Keys)
            {
                // The branches are checked in this order: finished and back at the start value
                // (remove), inside the last FadeOutTime of playLength (fade out), inside
                // FadeInTime after the start (fade in), otherwise hold. Once past the end, the
                // fade-out factor goes above 1, Mathf.Lerp clamps it so the filter lands on its
                // start value, and the next frame removes the entry.
                ActiveSoundEffect activeEffect = activeEffectList[filterType];
                //effect is down, remove and disable
                if (UnityEngine.Time.time > (activeEffect.startTime + activeEffect.playLength) &&
                    GetFilterSpecificValue(filterType) == GetFilterStartValue(filterType))
                {
                    // Removal waits for the loop below because the dictionary is being enumerated.
                    removeThose.Add(filterType);
                    Disable(filterType);
                }
                //effect has finished and should fade out
                else if (UnityEngine.Time.time >= activeEffect.startTime + activeEffect.playLength - activeEffect.effect.FadeOutTime)
                {
                    if (activeEffect.fadingOut == false)
                    {
                        //if it is the first time doing this, set effectValue to stop interpolation in FadeIn-part and stop from going to start value
                        activeEffect.effectValue = GetFilterSpecificValue(filterType);
                    }
                    // The factor runs from 0 to 1 across the fade. With startTime 10, playLength 6
                    // and FadeOutTime 2, at t=15 it is (15-10-6+2)/2 = 0.5. A zero FadeOutTime
                    // jumps straight to the start value.
                    float factor = (activeEffect.effect.FadeOutTime > 0) ? (UnityEngine.Time.time - activeEffect.startTime - activeEffect.playLength + activeEffect.effect.FadeOutTime) / activeEffect.effect.FadeOutTime : 1;
                    float value = UnityEngine.Mathf.Lerp(activeEffect.effectValue, GetFilterStartValue(filterType), factor);
                    SetFilterSpecificValue(filterType, value);
                    activeEffect.fadingOut = true;
                }
                    //effect should fade in
                else if (UnityEngine.Time.time <= activeEffect.startTime + activeEffect.effect.FadeInTime)
                {
                    // With FadeInTime 4, two seconds after the start the factor is 0.5, halfway
                    // from fadeInStartValue to effectValue.
                    float factor = (activeEffect.effect.FadeInTime > 0) ? (UnityEngine.Time.time - activeEffect.startTime) / activeEffect.effect.FadeInTime : 1;
                    float value = UnityEngine.Mathf.Lerp(activeEffect.fadeInStartValue, activeEffect.effectValue, factor);
                    SetFilterSpecificValue(filterType, value);
                }
                //normal exectution
                else if (GetFilterSpecificValue(filterType) != activeEffect.effectValue)
                {
                    SetFilterSpecificValue(filterType, activeEffect.effectValue);
                }
            }
            //clean out all removed effects
            foreach (Type removeKey in removeThose)
            {
                activeEffectList.Remove(removeKey);
            }
        }
    }

    public void ClearAllFilterEffects()
    {
        // Does nothing before Init, while activeEffectList is still null.
        if (FilterList != null && activeEffectList != null)
        {
            foreach (Type filterType in FilterList.Keys)
            {
                Disable(filterType);
            }
            activeEffectList.Clear();
        }
    }

    /// <summary>
    /// Bookkeeping for one effect on one filter. startTime is taken from Time.time when the entry
    /// is made, and playLength starts as the effect's EffectLength and changes only in
    /// CauseFadeOut.
    /// </summary>
    private class ActiveSoundEffect
    {
        public SoundEffectBase effect;
        public float fadeInStartValue;
        public float startTime;
        /// <summary>
        /// effectValue is the target while fading in or holding, and it is overwritten with the
        /// filter's current value when a fade-out begins.
        /// </summary>
        public float effectValue;
        public float playLength;
        public bool fadingOut;

        public ActiveSoundEffect(SoundEffectBase effect, float startValue, float effectValue)
        {
            this.effect = effect;
            this.startTime = UnityEngine.Time.time;
            this.fadeInStartValue = startValue;
            this.effectValue = effectValue;
            this.playLength = effect.EffectLength;
        }
    }
}
