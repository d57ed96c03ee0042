using UnityEngine;

/// <summary>
/// Lets a modifier change the body offset and extra rotation that the gravitation mechanics
/// apply (AGravitationMechanics.ModifyOffset).
/// </summary>
public delegate void GravMechOffsetModHandler(ref Vector3 pos, ref Quaternion rot);
