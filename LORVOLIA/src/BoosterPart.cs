/*
 * Turns a boost request into a temporary speed modifier on the racer's engine while draining
 * engine energy and adding heat. SetBoosting records the request and, when it changes to true,
 * charges a one-off initiation cost if boosting is possible at that moment, or raises an
 * action-denied event if it is not. Update, which runs everywhere except on clients outside
 * training, keeps a BoosterModifier in the racer's modifier list while IsBoosting holds. It drains
 * energy and heat each frame and expires the modifier when energy runs out, the cooling part
 * overheats, boosting stops or the component is disabled.
 */
using UnityEngine;

using LORVOLIA.GameIndependent.Shared.EventSystem;

using QRCModuleInterface.RacerModifiers;
using QRCModuleInterface.Racer;

/// <summary>
/// Implementation of the <see cref="ABoosterPart"/> abstract class for GravRunner.
/// Makes the 'sacrifice shield, gain speed' logic.
/// </summary>
public class BoosterPart : ABoosterPart
{
    private BoosterModifier modifier;   // <-- temporary speed gain
    private IRacerCooler cooling;
    private GravRunnerEngine engine;    // <-- modifier applied on this engine
    private float tempEnergyUse;
    
    public override bool IsBoosting
    {
        get
        {
            // The getter writes the modified per-second energy use into tempEnergyUse, and
            // SetBoosting reads that field right after calling it to charge the initiation cost.
            if (WantsToBoost && !Racer.CoolingSystem.IsOverHeated)
            {
                tempEnergyUse = energyUsePerSecond;
                CallModifyEnergyUse(ref tempEnergyUse);
                bool state = enabled;
                CallModifyCanBoost(ref state);
                // With 0 energy left and a use of 5 per second this is false; with a modified use
                // of 0 a boost is allowed even at empty energy.
                return IsEnergyAllowingBoost(tempEnergyUse) && state;
            }
            return false;
        }
    }
    
    public bool WantsToBoost { get; protected set; }
    
    public override void SetBoosting(bool state)
    {
        // Acts only on a change of request, so repeated true calls charge the initiation cost
        // once.
        if (WantsToBoost != state)
        {
            bool enable = enabled;
            CallModifyCanBoost(ref enable);

            WantsToBoost = state;

            if (WantsToBoost)
            {
                if (IsBoosting)
                {
                    // Initiation costs scale the per-second rates, e.g. a use of 10 per second and
                    // an initiationCost of 0.5 remove 5 energy.
                    if (tempEnergyUse > 0)
                    {
                        Racer.Engine.ChangeEnergy(-tempEnergyUse * initiationCost);
                    }
                    if (heatPerSecond > 0)
                    {
                        Racer.CoolingSystem.ChangeTemperature(heatPerSecond * initiationCost, true);
                    }
                }
                else
                {
                    // A request that is refused is still stored in WantsToBoost, so Update will
                    // start boosting later once IsBoosting becomes true.
                    Racer.TriggerActionDeniedEvent();
                }
            }
        }
    }

    void Start()
    {
        cooling = GetComponent<CoolingSystemPart>();
        engine = GetComponent<GravRunnerEngine>();
    }

    private void CreateModifier()
    {
        modifier = new BoosterModifier(engine, boostSpeedFactor, boostForceFactor);
    }
    
    private bool IsEnergyAllowingBoost(float energyUse)
    {
        return Racer.Engine.CurrentEnergy > 0 || energyUse == 0;
    }
    
    void Update()
    {
        if (Game.Instance.IsClient && !Game.Instance.IsTraining)
            return;

        // A SpeedBoostModifier already on the racer counts as not boosting, so the booster
        // modifier is expired in the else branch rather than stacked.
        if (IsBoosting && !Racer.Modifiers.Contains(typeof(SpeedBoostModifier)))
        {
            float useEnergy = energyUsePerSecond;
            CallModifyEnergyUse(ref useEnergy);

            // A new modifier is made and registered whenever there is none or the racer's modifier
            // list has expired the old one.
            if (modifier == null || modifier.IsExpired)
            {
                CreateModifier();
                Racer.Modifiers.Add(modifier);
            }

            if (modifier != null && modifier.IsEnabled && !cooling.IsOverHeated)
            {
                if (useEnergy > 0)
                {
                    // Per-frame drain, e.g. 10 per second over a 0.02 s frame removes 0.2 energy.
                    Racer.Engine.ChangeEnergy(-useEnergy * Time.deltaTime);
                }
                if (heatPerSecond > 0)
                {
                    cooling.ChangeTemperature(heatPerSecond * Time.deltaTime, true);
                }
                // Checked after the drain, so the frame that empties energy or causes overheating
                // also ends the boost.
                if (!IsEnergyAllowingBoost(useEnergy) || cooling.IsOverHeated)
                {
                    modifier.Expire();
                    modifier = null;
                }
            }
        }
        else if (modifier != null)
        {
            modifier.Expire();
            modifier = null;
        }
    }

    /// <summary>
    /// Disabling the part removes any running boost, because Update no longer runs to expire it.
    /// </summary>
    void OnDisable()
    {
        if (modifier != null)
        {
            modifier.Expire();
            modifier = null;
        }
    }
}
