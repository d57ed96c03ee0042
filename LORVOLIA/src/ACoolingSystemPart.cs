using QRCModuleInterface.Racer;
using QRCModuleInterface.RacerModifiers;
using UnityEngine;

/// <summary>
/// Represents the cooling system a racer can have.
/// 
/// When a racer heats up past its limit, the cooling system will kick in to ensure the racer doesn't explode.
/// Overheating causes damage to armor if the overheat limit is reached.
/// 
/// Each concrete cooling system implementation will have to extend this class.
/// </summary>
public abstract class ACoolingSystemPart : RacerComponent, IRacerCooler {

    /// <summary>
    /// Change the temperature change based on external factors.
    /// </summary>
    public event FloatBoolModHandler ModifyTemperatureChange;

    /// <summary>
    /// The current temperature of the racer is cooled by this much each second.
    /// </summary>
    public float coolingPerSec = 1.5f;

    /// <summary>
    /// Overheating will take this much time to stop happening after the temperature is changed.
    /// </summary>
    public float coolingDelay = 2f;

    /// <summary>
    /// The temperature at which the racer will overheat - and possibly explode!
    /// 
    /// Please be aware that cooling effects might introduce a slight delay with temperature changes at this value, meaning the
    /// CurrentTemperature might even be higher than this value a little after overheating - and not just if the cooler messed up,
    /// but also because of some physics stuff.
    /// 
    /// Be save, catch all weird temperature changes over maxTemperature, not just values == to maxTemperature
    /// </summary>
    public int maxTemperature = 100;


    protected float currentTemp;


    /// <summary>
    /// The racer's maximum temperature, before overheating.
    /// </summary>
    public int MaxTemperature
    {
        get{
            return this.maxTemperature;
        }
    }

    /// <summary>
    /// The racer's current temperature.
    /// </summary>
    public int CurrentTemperature{
        get{
            // Rounds up, so any heat above a whole degree reads as the next degree, e.g. 99.1
            // reads 100.
            return Mathf.CeilToInt(currentTemp);
        }
    }

    /// <summary>
    /// Set if the the racer is overheated or not
    /// Overheating racers don't receive temperature updates
    /// </summary>
    public virtual bool IsOverHeated { get; set; }

    /// <summary>
    /// Returns to zero heat and not overheated when the racer resets.
    /// </summary>
    public override void Reset() {
        this.currentTemp = 0;
        this.IsOverHeated = false;
    }


    /// <summary>
    /// Changes the current temperature of the whole racer.
    /// </summary>
    /// <param name="changeVal">The temperature change.</param>
    /// <param name="resetDelay">Whether the cooling delay is reset.</param>
    public abstract void ChangeTemperature(float changeVal, bool resetDelay);

   
    public void SetTemperature(float value) {
        // The manufacturer quirk may change the value first; the result is kept at zero or above.
        this.currentTemp = Mathf.Max(0, Racer.quirk.OnHeatChange(this, value));
    }


    /// <summary>
    /// Calls ModifyTemperatureChange.
    /// </summary>
    /// <param name="changeVal">See FloatBoolModHandler</param>
    /// <param name="resetDelay">See FloatBoolModHandler</param>
    protected void FireModifyTemperatureChange(ref float changeVal, ref bool resetDelay){
        if (ModifyTemperatureChange != null)
        {
            // Both values pass by ref, so listeners can change the amount and whether the cooling
            // delay resets.
            ModifyTemperatureChange(ref changeVal, ref resetDelay);
        }
    }

}
