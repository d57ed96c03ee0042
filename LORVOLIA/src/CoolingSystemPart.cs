using UnityEngine;
using System.Collections;

using LORVOLIA.GameIndependent.Shared.EventSystem;

using QRCModuleInterface.RacerModifiers;
using QRCModuleInterface.Racer;

/// <summary>
/// Implementation of the <see cref="ACoolingSystemPart"/> abstract class for GravRunner.
/// Makes local heat block when over threshold.
/// </summary>
public class CoolingSystemPart : ACoolingSystemPart
{
    private bool heatBlock = false;
    /// <summary>
    /// Marks whether the cooling system is in overheat state.
    /// </summary>
    public override bool IsOverHeated
    {
        get
        {
            return heatBlock;
        }
        set
        {
            // No hysteresis, boosting and shooting
            // check for both overloaded and overheated
            if (value != heatBlock)
            {
                heatBlock = value;

                // Only non-server instances raise the overheat event.
                if (!Network.isServer)
                {
                    Hashtable eventArgs = new Hashtable();
                    eventArgs.Add("Enabled", heatBlock);
                    Racer.RacerEventDispatcher.TriggerEvent(
                        Racer, RacerAttributesEventDispatcher.EventTypes.HEATBLOCKADE_CHANGED,
                        new ActionEventArgs(eventArgs));
                }
            }
        }
    }

    private double lastReset = -1;

    void Update()
    {
        if (Network.isClient)
            return;
        // Cooling starts only coolingDelay seconds after the last reset; while lastReset is -1
        // nothing cools. For example, heat added at time 10 with coolingDelay 2 lets cooling
        // resume after 12.
        if (lastReset > 0 && UnityNetworkTimer.MyTime > lastReset + coolingDelay)
        {
            // The quirk may rewrite the new temperature, and the result is clamped at 0.
            currentTemp = Mathf.Max(0, Racer.quirk.OnHeatChange(this, currentTemp - coolingPerSec * Time.deltaTime));
        }  
    }

    public override void ChangeTemperature(float changeVal, bool resetDelay)
    {
        // Zero changes are skipped, so they never reset the cooling delay.
        if (!Network.isClient && !Racer.IsDead && changeVal != 0)
        {
            FireModifyTemperatureChange(ref changeVal, ref resetDelay);
            currentTemp = Mathf.Max(0, Racer.quirk.OnHeatChange(this, currentTemp + changeVal));

            if (resetDelay)
            {
                lastReset = UnityNetworkTimer.MyTime;
            }

        }
    }
}
