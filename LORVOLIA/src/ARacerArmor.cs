using QRCModuleInterface;
using QRCModuleInterface.Racer;
using QRCModuleInterface.RacerModifiers;
using UnityEngine;
using System.Collections;

/// <summary>
/// Represents a racer's armor (health).
/// </summary>
public abstract class ARacerArmor : RacerComponent, IRacerArmor {

    /// <summary>
    /// Fired after the armor receives "real" damage.
    /// 
    /// "Real" refers to the fact that the armor has to take the hit after other effects have interferred.
    /// </summary>
    public event ReceivedDamage OnReceivedDamage;

    /// <summary>
    /// Modify added or subtracted armor just before it will be applied.
    /// </summary>
    public event FloatSourceModHandler ModifyIncomingDamage;

    /// <summary>
    /// The racer's maximum armor.
    /// </summary>
    public int ArmorPoints = 100;

    /// <summary>
    /// The extra weight the armor adds to the racer.
    /// </summary>
    public float Mass = 1f;

    /// <summary>
    /// The influence the health of the armor has on the acceleration rate of the racer.
    /// </summary>
    public float AccelerationInfluence = 1f;

    /// <summary>
    /// The influence the health of the armor has on the steering acceleration of the racer.
    /// </summary>
    public float SteerInfluence = 1f;

    /// <summary>
    /// The influence the health of the armor has on the racer's sliding.
    /// </summary>
    public float SlideInfluence;

    protected float currArmor;


    /// <summary>
    /// The racer's maximum armor.
    /// </summary>
    public int MaxArmor
    {
        get { return ArmorPoints; }
    }

    /// <summary>
    /// The racer's current armor.
    /// </summary>
    public int CurrentArmor
    {
        get
        {
            // Rounds up, so a racer with 0.2 armor still shows 1.
            return Mathf.CeilToInt(currArmor);
        }

        set
        {
            // Clamped to between 0 and ArmorPoints.
            currArmor = Mathf.Clamp(value, 0, ArmorPoints);
        }
    }

    /// <summary>
    /// Changes the armor of the racer by an amount.
    /// </summary>
    /// <param name="changeAmount">The amount the armor of the racer should be changed by, negative number mean loss of armor.</param>
    public void ChangeArmor(float changeAmount, IDamageSource source)
    {
        int oldArmor = CurrentArmor;
        
        // Only a drop in the rounded armor raises the damaged handling; healing raises nothing.
        currArmor = Mathf.Clamp(currArmor + changeAmount, 0, ArmorPoints);

        if (CurrentArmor < oldArmor)
        {
            HandleArmorDamaged(oldArmor-CurrentArmor, source);
        }
    }


    /// <summary>
    /// Connect the components armor function to our racer's damage event.
    /// </summary>
    void Start()
    {
        // Unsubscribing first keeps a repeated Start from adding the handler twice.
        Racer.DamageArmor -= ApplyDamage;
        Racer.DamageArmor += ApplyDamage;

        currArmor = ArmorPoints;
    }


    /// <summary>
    /// Default implementation to apply damage.
    /// 
    /// If the armor is already depleted, nothing changes.
    /// </summary>
    /// <param name="damage">The damage to apply.</param>
    /// <param name="source">The source of the damage.</param>
    protected virtual void ApplyDamage(float damage, IDamageSource source)
    {
        // Depleted armor ignores further damage, so Die is not raised again.
        if (currArmor <= 0)
        {
            return;
        }

        // Listeners may change the damage before it is applied; a negative result heals.
        CallModifyIncomingDamage(ref damage, source);

        int oldArmor = CurrentArmor;
        currArmor = Mathf.Clamp(currArmor - damage, 0, ArmorPoints);

        // if armor has actually been damaged, handle damage and inform other components
        if(CurrentArmor != oldArmor)
        {
            HandleArmorDamaged(oldArmor-CurrentArmor, source);
            // This amount uses the unrounded armor, while HandleArmorDamaged gets the rounded
            // difference.
            if (OnReceivedDamage != null) { OnReceivedDamage(oldArmor - currArmor, source); }
        }
    }

    /// <summary>
    /// Default implementation to handle damage.
    /// </summary>
    protected virtual void HandleArmorDamaged(float damage, IDamageSource source)
    {
        // Die runs whenever armor is at or below zero after damage, before the damaged event.
        if (currArmor <= 0)
        {
            Racer.Die(source);
        }
        if(damage > 0){
            Hashtable t = new Hashtable();
            t.Add("armor", damage);
            t.Add("source", source);
            Racer.TriggerRacerEvent(RacerAttributesEventDispatcher.EventTypes.DAMAGE_RECIEVED, t);
        }
    }

    /// <summary>
    /// Restores the armor to maximum.
    /// Use this instead of setting CurrentArmor to ArmorPoints because it circumvents any modifications, such as repair
    /// or overheating.
    /// </summary>
    public void ResetArmorValue()
    {
        this.currArmor = ArmorPoints;
    }

    public override void Reset() {
        base.Reset();
        ResetArmorValue();
    }

    /// <summary>
    /// Calls ModifyIncomingDamage.
    /// </summary>
    /// <param name="damage">See FloatSourceModHandler</param>
    /// <param name="source">See FloatSourceModHandler</param>
    protected void CallModifyIncomingDamage(ref float damage, IDamageSource source){
        if (ModifyIncomingDamage != null)
        {
            ModifyIncomingDamage(ref damage, source);
        }
    }
}
