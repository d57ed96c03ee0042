/*
 * A timed negative modifier that takes over the engine while added: top speed is capped at
 * maxSpeed, braking force is zeroed, and forward force is recomputed from the gap between the
 * current speed and maxSpeed.
 */
using UnityEngine;
using QRCModuleInterface.RacerModifiers;
using QRCModuleInterface.Racer;

public class BoomBoomHitDebuffModifier : AbstractDurableModifier
{
    float maxSpeed;
    float completeMass;
    IRacerEngine engine;
   

    public BoomBoomHitDebuffModifier(IRacerEngine engine, float duration, float maxSpeed, float completeMass)
        : base(duration)
    {
        this.maxSpeed = maxSpeed;
        this.completeMass = completeMass;
        this.engine = engine;
        character = ModifierCharacter.NEGATIVE;
        prohibitors = new System.Type[] { typeof(FirewallModifier) };
    }

    void ModEngineTopSpeed(ref float oldValue)
    {
        oldValue = Mathf.Min(maxSpeed, oldValue);
    }

    void ModForwardForce(ref float oldValue)
    {
        // Force scales with the speed gap divided by 0.2: mass 2, maxSpeed 10 and speed 6 give 2 ×
        // 4 / 0.2 = 40, and a speed above maxSpeed gives a negative force.
        oldValue = completeMass * ((maxSpeed - engine.CurrentSpeed) / 0.2f);
    }

    void ModBrakeForce(ref float oldValue)
    {
        oldValue = 0;
    }

    public override void OnAdd(IRacerModifierList list)
    {
        engine.ModifyTopSpeed += ModEngineTopSpeed;
        engine.ModifyForwardForce += ModForwardForce;
        engine.ModifyBrakeForce += ModBrakeForce;
    }

    public override void OnRemove(IRacerModifierList list)
    {
        engine.ModifyTopSpeed -= ModEngineTopSpeed;
        engine.ModifyForwardForce -= ModForwardForce;
        engine.ModifyBrakeForce -= ModBrakeForce;
    }

    public override int GetModifierTypeAsInt()
    {
        return (int)ModifierType.BOOM_BOOM_DEBUFF;
    }
}
