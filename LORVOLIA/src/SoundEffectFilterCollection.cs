/*
 * Finds up to six Unity audio filter components on its own GameObject, keeps each in a typed field
 * and in a dictionary keyed by component type, and switches every found filter off. Init must run
 * before anything else: Start calls it, and other code can call it earlier. After that, callers
 * pick a filter by passing its Type. Set and Get read or write one main parameter of that filter,
 * CopyFilterFrom copies its full settings from another collection, and Disable writes neutral
 * values. Enumerating the collection walks the dictionary.
 */
using System;

using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SoundEffectFilterCollection : MonoBehaviour, IEnumerable<KeyValuePair<Type, Behaviour>>
{
    /// <summary>
    /// Mapped Type Names to the respective Filter component
    /// </summary>
    public Dictionary<Type, Behaviour> FilterList { get; protected set; }

    #region Filter Adapter
    // Internal, to keep their access short
    private AudioChorusFilter chorus;
    private AudioDistortionFilter distortion;
    private AudioEchoFilter echo;
    private AudioHighPassFilter high;
    private AudioLowPassFilter low;
    private AudioReverbFilter reverb;
    #endregion

    /// <summary>
    /// Calling Init manually before Start is harmless, because Init builds a new dictionary each
    /// time instead of adding to the old one.
    /// </summary>
    protected void Start()
    {
        Init();
    }

    /// <summary>
    /// For PrefabGen thread safteyness, this needs to be manually called before using this instance
    /// </summary>
    public virtual void Init()
    {
        // Turns off any AudioListener on the same GameObject, so this object does not act as a
        // listener.
        AudioListener l = gameObject.GetComponent<AudioListener>();
        if (l != null)
            l.enabled = false;

        // A fresh dictionary on every call keeps FilterList.Add from hitting duplicate keys when
        // Init runs a second time.
        this.FilterList = new Dictionary<Type, Behaviour>();

        FindFilter(ref chorus);
        FindFilter(ref distortion);
        FindFilter(ref echo);
        FindFilter(ref high);
        FindFilter(ref low);
        FindFilter(ref reverb);
    }


    /// <summary>
    /// Tries to adds one FilterList entry
    /// </summary>
    private void FindFilter<T>(ref T target)
        where T : Behaviour
    {
        // GetComponent returns only the first component of type T, so a second filter of the same
        // type is never tracked or controlled.
        Behaviour filter = gameObject.GetComponent<T>();
        if (filter != null)
        {
            FilterList.Add(filter.GetType(), filter);
            target = filter as T;
            // The filter is left disabled. Nothing in this class enables it again, so the setters
            // below only change its parameters.
            filter.enabled = false;
        }
    }

    /// <summary>
    /// Set a certain Unity internal property to the provided value
    /// </summary>
    public void SetFilterSpecificValue(Type filterType, float setValue)
    {
        // Dispatch uses exact Type equality. A Type outside these six is ignored, and so is a
        // listed type whose component is missing. For example, passing typeof(AudioLowPassFilter)
        // and 5000 sets the low-pass cutoff to 5000.
        if (filterType == typeof(AudioChorusFilter))
        {
            if (this.chorus != null)
                this.chorus.wetMix1 = setValue;
        }
        else if (filterType == typeof(AudioDistortionFilter))
        {
            if (this.distortion != null)
                this.distortion.distortionLevel = setValue;
        }
        else if (filterType == typeof(AudioEchoFilter))
        {
            if (this.echo != null)
                this.echo.wetMix = setValue;
        }
        else if (filterType == typeof(AudioHighPassFilter))
        {
            if (this.high != null)
                this.high.cutoffFrequency = setValue;
        }
        else if (filterType == typeof(AudioLowPassFilter))
        {
            if (this.low != null)
                this.low.cutoffFrequency = setValue;
        }
        else if (filterType == typeof(AudioReverbFilter))
        {
            // For reverb the one value written is room, the same field Disable drives to -10000.
            if (this.reverb != null)
                this.reverb.room = setValue;
        }
    }
    /// <summary>
    /// Get a certain Unity internal property of the provided value
    /// </summary>
    public float GetFilterSpecificValue(Type filterType)
    {
        // Mirrors SetFilterSpecificValue field for field. A missing component and an unknown type
        // both return 0, so a result of 0 cannot tell those cases apart from a real 0.
        if (filterType == typeof(AudioChorusFilter))
        {
            return this.chorus != null ? this.chorus.wetMix1 : 0;
        }
        else if (filterType == typeof(AudioDistortionFilter))
        {
            return this.distortion != null ? this.distortion.distortionLevel : 0;
        }
        else if (filterType == typeof(AudioEchoFilter))
        {
            return this.echo != null ? this.echo.wetMix : 0;
        }
        else if (filterType == typeof(AudioHighPassFilter))
        {
            return this.high != null ? this.high.cutoffFrequency : 0;
        }
        else if (filterType == typeof(AudioLowPassFilter))
        {
            return this.low != null ? this.low.cutoffFrequency : 0;
        }
        else if (filterType == typeof(AudioReverbFilter))
        {
            return this.reverb != null ? this.reverb.room : 0;
        }

        return 0;
    }

    /// <summary>
    /// Copies every parameter listed per type, but only when both this collection and origin found
    /// that filter. The origin's private fields can be read because it is the same class. The
    /// enabled state is not copied. A null origin throws for the six known types, while an unknown
    /// type never reads origin.
    /// </summary>
    public void CopyFilterFrom(Type filterType, SoundEffectFilterCollection origin)
    {
        if (filterType == typeof(AudioChorusFilter))
        {
            if (this.chorus != null && origin.chorus != null)
            {
                this.chorus.dryMix = origin.chorus.dryMix;
                this.chorus.wetMix1 = origin.chorus.wetMix1;
                this.chorus.wetMix2 = origin.chorus.wetMix2;
                this.chorus.wetMix3 = origin.chorus.wetMix3;
                this.chorus.delay = origin.chorus.delay;
                this.chorus.rate = origin.chorus.rate;
                this.chorus.depth = origin.chorus.depth;
                this.chorus.feedback = origin.chorus.feedback;
            }
        }
        else if (filterType == typeof(AudioDistortionFilter))
        {
            // The distortion filter has only distortionLevel, so that is all that gets copied.
            if (this.distortion != null && origin.distortion != null)
            {
                this.distortion.distortionLevel = origin.distortion.distortionLevel;
            }
        }
        else if (filterType == typeof(AudioEchoFilter))
        {
            if (this.echo != null && origin.echo != null)
            {
                this.echo.delay = origin.echo.delay;
                this.echo.decayRatio = origin.echo.decayRatio;
                this.echo.wetMix = origin.echo.wetMix;
                this.echo.dryMix = origin.echo.dryMix;
            }
        }
        else if (filterType == typeof(AudioHighPassFilter))
        {
            if (this.high != null && origin.high != null)
            {
                this.high.cutoffFrequency = origin.high.cutoffFrequency;
                this.high.highpassResonaceQ = origin.high.highpassResonaceQ;
            }
        }
        else if (filterType == typeof(AudioLowPassFilter))
        {
            if (this.low != null && origin.low != null)
            {
                this.low.cutoffFrequency = origin.low.cutoffFrequency;
                this.low.lowpassResonaceQ = origin.low.lowpassResonaceQ;
            }
        }
        else if (filterType == typeof(AudioReverbFilter))
        {
            // Reverb copies fourteen fields in this order. The order does not matter here, because
            // each field is assigned independently.
            if (this.reverb != null && origin.reverb != null)
            {
                this.reverb.dryLevel = origin.reverb.dryLevel;
                this.reverb.room = origin.reverb.room;
                this.reverb.roomHF = origin.reverb.roomHF;
                this.reverb.roomLF = origin.reverb.roomLF;
                this.reverb.decayTime = origin.reverb.decayTime;
                this.reverb.decayHFRatio = origin.reverb.decayHFRatio;
                this.reverb.reflectionsLevel = origin.reverb.reflectionsLevel;
                this.reverb.reflectionsDelay = origin.reverb.reflectionsDelay;
                this.reverb.reverbLevel = origin.reverb.reverbLevel;
                this.reverb.reverbDelay = origin.reverb.reverbDelay;
                this.reverb.hfReference = origin.reverb.hfReference;
                this.reverb.lFReference = origin.reverb.lFReference;
                this.reverb.diffusion = origin.reverb.diffusion;
                this.reverb.density = origin.reverb.density;
            }
        }
    }

    /// <summary>
    /// Set a certain Unity internal property to an equal to the neutral setting in the reset command above
    /// </summary>
    public void Disable(Type filterType)
    {
        // Disable only rewrites parameter values and leaves the component's enabled flag alone.
        if (filterType == typeof(AudioChorusFilter))
        {
            if (this.chorus != null)
            {
                // A dry mix of 1 with all three wet mixes at 0 passes the signal through without
                // any chorus voices.
                this.chorus.dryMix = 1;
                this.chorus.wetMix1 = 0;
                this.chorus.wetMix2 = 0;
                this.chorus.wetMix3 = 0;
                this.chorus.delay = 0.1f;
                this.chorus.rate = 0;
                this.chorus.depth = 0;
                this.chorus.feedback = 0;
            }
        }
        else if (filterType == typeof(AudioDistortionFilter))
        {
            if (this.distortion != null)
            {
                this.distortion.distortionLevel = 0;
            }
        }
        else if (filterType == typeof(AudioEchoFilter))
        {
            if (this.echo != null)
            {
                // A wet mix of 0 with a dry mix of 1 removes the echo, whatever the delay is set
                // to.
                this.echo.delay = 10;
                this.echo.decayRatio = 0;
                this.echo.wetMix = 0;
                this.echo.dryMix = 1;
            }
        }
        else if (filterType == typeof(AudioHighPassFilter))
        {
            if (this.high != null)
            {
                // A cutoff of 0 lets the high-pass filter pass the whole spectrum.
                this.high.cutoffFrequency = 0;
                this.high.highpassResonaceQ = 10;
            }
        }
        else if (filterType == typeof(AudioLowPassFilter))
        {
            if (this.low != null)
            {
                // A cutoff of 22000 puts the low-pass edge near the top of the audible range, so
                // almost nothing is cut.
                this.low.cutoffFrequency = 22000;
                this.low.lowpassResonaceQ = 10;
            }
        }
        else if (filterType == typeof(AudioReverbFilter))
        {
            if (this.reverb != null)
            {
                // Room, roomHF, roomLF and reflectionsLevel all go to -10000, which drives those
                // reverb parts to their lowest level.
                this.reverb.dryLevel = 0;
                this.reverb.room = -10000;
                this.reverb.roomHF = -10000;
                this.reverb.roomLF = -10000;
                this.reverb.decayTime = 1;
                this.reverb.decayHFRatio = 1;
                this.reverb.reflectionsLevel = -10000;
                this.reverb.reflectionsDelay = 0;
                this.reverb.reverbLevel = 0;
                this.reverb.reverbDelay = 0;
                this.reverb.hfReference = 20000;
                this.reverb.lFReference = 20;
                this.reverb.diffusion = 0;
                this.reverb.density = 0;
            }
        }
    }

    #region IEnumerable
    IEnumerator IEnumerable.GetEnumerator()
    {
        // Both enumerators hand out the dictionary's own enumerator, so this throws a
        // NullReferenceException if Init has not run yet.
        return this.FilterList.GetEnumerator();
    }

    IEnumerator<KeyValuePair<Type, Behaviour>> IEnumerable<KeyValuePair<Type, Behaviour>>.GetEnumerator()
    {
        // The generic form returns the same dictionary enumerator, giving KeyValuePair entries of
        // component type and Behaviour.
        return this.FilterList.GetEnumerator();
    }
    #endregion


}
