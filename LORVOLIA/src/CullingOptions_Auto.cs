using System;

/// <summary>
/// The culling options stored with a culling area (CullingAreaSettings_Auto).
/// </summary>
[Serializable]
public class CullingOptions_Auto
{
}
