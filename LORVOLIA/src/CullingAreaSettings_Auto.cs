using System;
using UnityEngine;

/// <summary>
/// Culling settings for a culling area
/// </summary>
[Serializable]
public class CullingAreaSettings_Auto
{
    /// <summary>
    /// Serializable so Unity shows and saves these settings with the owner.
    /// </summary>
    public CullingArea_Auto script;
    public CullingOptions_Auto cullingOptions;
}
