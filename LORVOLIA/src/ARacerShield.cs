using QRCModuleInterface;
using QRCModuleInterface.Racer;
using QRCModuleInterface.RacerModifiers;
using UnityEngine;
using System.Collections;

/// <summary>
/// Represents an armor's shield, which takes energy instead of armor to mitigate damage.
/// </summary>
public abstract class ARacerShield : RacerComponent, IRacerShield
{
    /// <summary>
    /// Modify incoming damage before it is applied to the shield.
    /// </summary>
    public event FloatSourceModHandler ModifyIncomingDamage;

    /// <summary>
    /// Modify damage that is not mitigated and passed on; this cannot overflow infinitely because no more damage is passed on by the shield.
    /// </summary>
    public event FloatSourceModHandler ModifyOverflowDamage;

    public float energyUsePerDamagePoint = 1f;

    public float ShieldEfficiency
    {
        // This is only energyUsePerDamagePoint scaled by 1000.
        get { return 1000f * energyUsePerDamagePoint; }
    }

    /// <summary>
    /// Connect this shield to our racer's damage event.
    /// </summary>
    void Start() 
    { 
        // Without a racer the shield never subscribes and takes no damage.
        if(Racer != null)
        {
            Racer.DamageShield -= ApplyDamage;
            Racer.DamageShield += ApplyDamage;
        }
        else
        {
            Debug.LogError("A RacerShield is on a GameObject without a RacerBase! Object is: "+name);
        }
    }

    /// <summary>
    /// Default implementation to apply damage.
    ///  
    /// If the shield doesn't have enough energy, it will take the damage and return the missing number as overflow. Overflow damage will be "
    /// damage out of energy". Several other factors can influence the general shield efficiency, but not how much gets passed through because 
    /// of a lack of energy.
    /// </summary>
    /// <param name="damage">The damage to apply.</param>
    /// <param name="shieldMultiplier">The shield efficiency of this damage; 1f for 100%.</param>
    /// <param name="overflow">Out-parameter, if the shield doesn't have enough energy to fully take the blow, this holds the not-blocked damage.</param>
    /// <param name="source">The source of the damage.</param>
    protected virtual void ApplyDamage(float damage, float shieldMultiplier, out float overflow, IDamageSource source)
    {
        overflow = 0;
        if (Racer.Engine != null)
        {
            // Energy used is damage times multiplier times cost per point; 10 damage at 1.0 and 2
            // gives 20 energy.
            float energyUsed = damage * shieldMultiplier * energyUsePerDamagePoint;
            CallModifyIncomingDamage(ref energyUsed, source);
            // Zero cost or zero multiplier is treated as 1 so the overflow division never divides
            // by zero.
            float efficiency = (energyUsePerDamagePoint > 0) ? energyUsePerDamagePoint : 1f;
            float modifier = (shieldMultiplier > 0)?shieldMultiplier:1f;
            // Energy the engine cannot cover is turned back into damage; 6 missing energy at cost
            // 2 and multiplier 1 gives 3 damage passed through.
            float overflowDamage = -(Racer.Engine.CalculateOverflow(-energyUsed) / modifier / efficiency);
            Racer.Engine.ChangeEnergy( -energyUsed);
            overflow = overflowDamage;
            CallModifyOverflowDamage(ref overflow, source);
            HandleShieldDamaged(energyUsed, source);
        }
        else
        {
            // Without an engine the full damage passes through.
            overflow = damage;
        }
    }


    protected virtual void HandleShieldDamaged(float damage, IDamageSource source)
    {
        if (damage > 0)
        {
            System.Collections.Hashtable t = new System.Collections.Hashtable();
            t.Add("shield", damage);
            t.Add("source", source);
            Racer.TriggerRacerEvent(RacerAttributesEventDispatcher.EventTypes.DAMAGE_RECIEVED, t);
        }
    }


    /// <summary>
    /// Calls ModifyIncomingDamage.
    /// </summary>
    /// <param name="damage">See FloatSourceModHandler</param>
    /// <param name="source">See FloatSourceModHandler</param>
    protected void CallModifyIncomingDamage(ref float damage, IDamageSource source)
    {
        if (ModifyIncomingDamage != null)
        {
            ModifyIncomingDamage(ref damage, source);
        }
    }

    /// <summary>
    /// Calls ModifyOverflowDamage.
    /// </summary>
    /// <param name="damage">See FloatSourceModHandler</param>
    /// <param name="source">See FloatSourceModHandler</param>
    protected void CallModifyOverflowDamage(ref float damage, IDamageSource source)
    {
        if (ModifyOverflowDamage != null)
        {
            ModifyOverflowDamage(ref damage, source);
        }
    }
}
