using UnityEngine;
using QRCModuleInterface.Racer;
using QRCModuleInterface.RacerModifiers;

/// <summary>
/// Test twin of GravitationMechanics: always grounded on a flat floor below the object.
/// </summary>
public class GravitationMechanicsDummy : MonoBehaviour, IRacerGravMechanics
{
    public event FloatModHandler ModifyHoverHeight;
    public event BoolModHandler ModifyRepulsorsEnabled;

    public bool IsGrounded { get { return true; } }
    public Vector3 GroundPoint { get { return transform.position; } }
    public Vector3 GroundNormal { get { return Vector3.up; } }
}
