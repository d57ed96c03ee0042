/*
 * Implements IRacerEngine over public fields that a test or the inspector sets directly, and only
 * ChangeEnergy has logic. CurrentTopSpeed always returns maxNominalSpeed, and GearSpeeds, MinTurn
 * and MaxTurn are plain auto-properties.
 */
using UnityEngine;
using QRCModuleInterface.Racer;
using QRCModuleInterface.RacerModifiers;

/// <summary>
/// Test twin of AEngine: holds the values set in the inspector or by a test.
/// </summary>
public class EngineDummy : MonoBehaviour, IRacerEngine
{
    public event FloatModHandler ModifyTopSpeed;
    public event FloatModHandler ModifySteering;
    public event FloatModHandler ModifyEngineForce;
    public event FloatModHandler ModifyForwardForce;
    public event FloatModHandler ModifyBrakeForce;

    public int maxEnergy = 100;
    public float currentEnergy = 100;
    public float maxNominalSpeed = 100;
    public float currentSpeed;
    public float currentAccelerationForce;

    public int MaxEnergy { get { return maxEnergy; } }
    /// <summary>
    /// The cast truncates, so 99.7 energy reads as 99.
    /// </summary>
    public int CurrentEnergy { get { return (int)currentEnergy; } }
    public float MaxNominalSpeed { get { return maxNominalSpeed; } }
    public float CurrentTopSpeed { get { return maxNominalSpeed; } }
    public float CurrentSpeed { get { return currentSpeed; } }
    public float[] GearSpeeds { get; set; }
    public float MinTurn { get; set; }
    public float MaxTurn { get; set; }
    public float CurrentAccelerationForce { get { return currentAccelerationForce; } }

    public void ChangeEnergy(float changeAmount)
    {
        // The result is clamped to 0..maxEnergy: from 90, +25 gives 100 and -120 gives 0. A value
        // written above maxEnergy straight into the field is only pulled back by the next call.
        currentEnergy = Mathf.Clamp(currentEnergy + changeAmount, 0, maxEnergy);
    }
}
