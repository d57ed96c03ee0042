using UnityEngine;

/// <summary>
/// A culling area component of the scene, as referenced by CullingAreaSettings_Auto.
/// </summary>
public class CullingArea_Auto : MonoBehaviour
{
}
