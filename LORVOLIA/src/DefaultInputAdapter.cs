/*
 * Reads the game's shared custom input bindings through Game.Instance.CustomInput on every call
 * and turns them into the axes, buttons and pickup choices a controllable racer asks for. Axes are
 * clamped before they are returned. Only the drop check and the two dash detectors use the racer's
 * components or keep state between calls. The dash getters find a new press by comparing with the
 * previous call, so they rely on being polled regularly.
 */
using UnityEngine;
using QRCModuleInterface;

/// <summary>
/// Adapter that wraps a live RacerInput to provide our needed input methods.
/// 
/// This is used to control a controllable racer.
/// </summary>
class DefaultInputAdapter: IRacerInputAdapter {

    GameObject gameObject;
    ARacerBase racer;
    RacerInputs racerInputs;
    RacerPickups pickups;

    /// <summary>
    /// Looks up RacerInputs and ARacerBase on the given object, and RacerPickups through the racer;
    /// racerInputs supplies the double-tap window and pickups the drop check.
    /// </summary>
    public DefaultInputAdapter(GameObject racerObject) {
        gameObject= racerObject;
        racerInputs= gameObject.GetComponent<RacerInputs>();
        racer= gameObject.GetComponent<ARacerBase>();
        pickups= racer.GetComponent<RacerPickups>();

    }

    public virtual float GetVertical() {
        float value= Game.Instance.CustomInput[QRCustomInputs.InputKeys.Accelerate].Value;
        value= Mathf.Clamp(value, -1, 1);
        return value;
    }

    public virtual float GetHorizontal() {
        // Right minus Left gives a signed steer: Right 1 and Left 0.4 give 0.6, and both fully
        // held cancel to 0; the clamp keeps the result in -1..1.
        float value= Game.Instance.CustomInput[QRCustomInputs.InputKeys.Right].Value -
                            Game.Instance.CustomInput[QRCustomInputs.InputKeys.Left].Value;
        value= Mathf.Clamp(value, -1, 1);
        return value;
    }

    /// <summary>
    /// Only relevant for Helicopter, MiniFighter and Aeroblaster class racers.
    /// No need to return anything else.
    /// </summary>
    public virtual float GetAirbrakeLeft() {
        float value= Game.Instance.CustomInput[QRCustomInputs.InputKeys.AirbreakLeft].Value;
        value= Mathf.Clamp01(value);
        return value;
    }

    /// <summary>
    /// Only relevant for Helicopter, MiniFighter and Aeroblaster class racers.
    /// No need to return anything else.
    /// </summary>
    public virtual float GetAirbrakeRight() {
        float value= Game.Instance.CustomInput[QRCustomInputs.InputKeys.AirbreakRight].Value;
        value= Mathf.Clamp01(value);
        return value;
    }

    public virtual bool GetBoost() {
        return Game.Instance.CustomInput[QRCustomInputs.InputKeys.Booster].IsActive;
    }

    public virtual bool GetFireWeapon() {
        return Game.Instance.CustomInput[QRCustomInputs.InputKeys.PrimaryWeapon].IsDown;
    }

    /// <summary>
    /// Reads IsActive for the same key that GetFireWeapon reads through IsDown, so the two can
    /// answer differently for one press.
    /// </summary>
    public virtual bool GetContinueFireWeapon() {
        return Game.Instance.CustomInput[QRCustomInputs.InputKeys.PrimaryWeapon].IsActive;
    }

    public virtual bool GetUsePickup() {
        return Game.Instance.CustomInput[QRCustomInputs.InputKeys.UsePickup].IsDown;
    }

    public virtual bool GetDropPickup() {
        // Cant drop pickup if we don't have one.
        if(Game.Instance.CustomInput[QRCustomInputs.InputKeys.DropPickup].IsDown) {
            return pickups.ActivePickup!=null;
        }
        return false;
    }

    public virtual int GetActivePickup() {
        // Keys are checked in order, so the lowest held slot wins: Pickup1 and Pickup3 held
        // together give 0, and none held gives -1.
        if(Game.Instance.CustomInput[QRCustomInputs.InputKeys.Pickup1].IsActive) {
            return 0;
        } else if(Game.Instance.CustomInput[QRCustomInputs.InputKeys.Pickup2].IsActive) {
            return 1;
        } else if(Game.Instance.CustomInput[QRCustomInputs.InputKeys.Pickup3].IsActive) {
            return 2;
        }
        return -1;
    }

    public virtual bool GetNextPickup() {
        return Game.Instance.CustomInput[QRCustomInputs.InputKeys.ChangePickup].IsDown;
    }

    /// <summary>
    /// State for GetDashLeft: whether the key was above the threshold on the previous call, how
    /// many presses have been counted, and the Time.time of the latest press.
    /// </summary>
    private bool lastQInput= false;
    private int tapQCount= 0;
    private double lastQPressed= 0;

    /// <summary>
    /// Get left dash input.
    /// </summary>
    public virtual bool GetDashLeft() {
        // An analog reading above 0.3 counts as pressed, and a press is counted only on the call
        // where it goes from released to pressed, so holding the key counts once.
        if(Game.Instance.CustomInput[QRCustomInputs.InputKeys.AirbreakLeft].Value>0.3f) {
            if(lastQInput==false) {
                lastQPressed= Time.time;
                lastQInput= true;

                tapQCount++;
                // Example with a delay of 0.3: press at 1.0 s, release, press again at 1.2 s; the
                // second press brings the count to 2, returns true once and starts the count over
                // at 0.
                if(tapQCount==2) {
                    tapQCount= 0;
                    return true;
                }
            }
        } else {
            lastQInput= false;
            // While released, the count is dropped once more than DoupleTapDelay seconds have
            // passed since the last press began, so two slow taps never pair up.
            if(Time.time-lastQPressed>racerInputs.DoupleTapDelay) {
                tapQCount= 0;
            }
        }

        return false;
    }

    private bool lastEInput= false;
    private int tapECount= 0;
    private double lastEPressed= 0;

    /// <summary>
    /// Get right dash input.
    /// </summary>
    public virtual bool GetDashRight() {
        // Mirrors GetDashLeft with its own state fields and the AirbreakRight key, so left and
        // right taps are counted separately.
        if(Game.Instance.CustomInput[QRCustomInputs.InputKeys.AirbreakRight].Value>0.3f) {
            if(lastEInput==false) {
                lastEPressed= Time.time;
                lastEInput= true;

                tapECount++;
                if(tapECount==2) {
                    tapECount= 0;
                    return true;
                }
            }
        } else {
            lastEInput= false;
            if(Time.time-lastEPressed>racerInputs.DoupleTapDelay) {
                tapECount= 0;
            }
        }

        return false;
    }

}
