using UnityEngine;

/// <summary>
/// A simple implementation for a PID controller
/// PID controllers control a variable depending on a difference of a target value and the actual value
/// with adding an integral part and a derivative part to the difference.
/// using example:
/// PIDController pid = new PIDController(1.0f, 0.5f, 0.1f); //Kp, Ki and Kd as arguments
/// pid.Update(targetValue, value, Time.DeltaTime); //o value can be a velocity depending on your needs.
/// This version of a PIDController does not handle units (I don't feel like researching it)
/// </summary>
[System.Serializable]
public class PIDController
{
    public float pFactor;
    public float iFactor;
    public float dFactor;

    float integral = 0.0f;
    float lastError = 0;

    public PIDController(float pFactor, float iFactor, float dFactor)
    {
        this.pFactor = pFactor;
        this.iFactor = iFactor;
        this.dFactor = dFactor;
    }

    /// <summary>
    /// Returns Kp*error + Ki*summed error*time + Kd*error change per time; a timeFrame of 0 makes
    /// the derivative infinite or NaN.
    /// </summary>
    public float Update(float setpoint, float actual, float timeFrame)
    {
        float present = setpoint - actual;
        integral += present * timeFrame;
        // On the first call lastError is 0, so the derivative jumps by the whole error.
        float deriv = (present - lastError)/timeFrame;
        lastError = present;
        return present*pFactor + integral*iFactor + deriv*dFactor;
    }

    public void Reset()
    {
        integral = 0.0f;
        lastError = 0.0f;
    }
}
