/*
 * Returns neutral input on every call: zero for each axis and pitch, false for every button, and
 * -1 from GetActivePickup. DefaultInputAdapter also uses -1 when no pickup key is held.
 */
using QRCModuleInterface;


/// <summary>
/// Empty dummy implementation of IRacerInputAdapter if no adapter is given.
/// </summary>
public class DummyInputAdapter: IRacerInputAdapter {

    public float GetVertical() {
        return 0;
    }

    public float GetHorizontal() {
        return 0;
    }

    public float GetVerticalPitch() {
        return 0;
    }

    public float GetAirbrakeLeft() {
        return 0;
    }

    public float GetAirbrakeRight() {
        return 0;
    }

    public bool GetBoost() {
        return false;
    }

    public bool GetFireWeapon() {
        return false;
    }

    public bool GetContinueFireWeapon() {
        return false;
    }

    public bool GetDashLeft() {
        return false;
    }

    public bool GetDashRight() {
        return false;
    }

    public bool GetNosePitchDown() {
        return false;
    }

    public bool GetNosePitchUp() {
        return false;
    }

    public bool GetUsePickup() {
        return false;
    }

    public bool GetDropPickup() {
        return false;
    }

    public int GetActivePickup() {
        return -1;
    }

    public bool GetNextPickup() {
        return false;
    }

}
