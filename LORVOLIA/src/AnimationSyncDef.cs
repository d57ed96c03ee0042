/*
 * Holds a clip name and sync events; an empty name is filled at Awake from the attached
 * animation's default clip.
 */
using UnityEngine;
using System.Collections.Generic;

public class AnimationSyncDef : MonoBehaviour
{
    #region fields & properties

    public string clipName;
    public List<AnimationSyncEvents> events;
    #endregion

    #region methods

    void Awake()
    {
        if (clipName == string.Empty)
        {
            clipName = this.gameObject.animation.clip.name;
        }
    }
    #endregion
}
