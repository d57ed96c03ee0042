/*
 * A timed negative modifier that hooks engine and hover callbacks once added: it caps top speed
 * and fixes hover height while enabled, and halves forward force. Removing it unhooks the same
 * handlers.
 */
using System;
using System.Linq;
using QRCModuleInterface.RacerModifiers;
using QRCModuleInterface.Racer;
using UnityEngine;

public class BodySlamModifier : AbstractDurableModifier
{
    IRacerEngine engine;
    IRacerGravMechanics gravMechs;
    float maxSpeed = 10;
    float hoverHeight = 0.5f;

    public BodySlamModifier(IRacerGravMechanics gravMechs, IRacerEngine engine, float duration, float maxSpeed, float hoverHeight)
        : base(duration)
    {
        character = ModifierCharacter.NEGATIVE;
        prohibitors = new Type[] { typeof(FirewallModifier) };
        this.maxSpeed = maxSpeed;
        this.hoverHeight = hoverHeight;
        this.engine = engine;
        this.gravMechs = gravMechs;
    }

    public float HoverHeight
    {
        get
        {
            return hoverHeight;
        }
    }

    public float MaxSpeed
    {
        get
        {
            return maxSpeed;
        }
    }

    void ModEngineTopSpeed(ref float oldValue)
    {
        // Top speed becomes the lower of the incoming value and maxSpeed: 40 becomes 10 with
        // maxSpeed 10, while 8 stays 8.
        if (IsEnabled)
            oldValue = Mathf.Min(maxSpeed, oldValue);
    }

    void ModHoverHeight(ref float oldValue)
    {
        if (IsEnabled)
            oldValue = hoverHeight;
    }

    void ModForwardForce(ref float oldValue)
    {
        // Unlike the other two handlers, this one halves the force whether or not the modifier is
        // enabled.
        oldValue = oldValue * 0.5f;
    }

    public override void OnAdd(IRacerModifierList list)
    {
        gravMechs.ModifyHoverHeight += ModHoverHeight;
        engine.ModifyForwardForce += ModForwardForce;
        engine.ModifyTopSpeed += ModEngineTopSpeed;
    }

    public override void OnRemove(IRacerModifierList list)
    {
        // Unhooking the same methods that OnAdd added leaves the engine and hover mechanics with
        // no handlers from this modifier after removal.
        gravMechs.ModifyHoverHeight -= ModHoverHeight;
        engine.ModifyForwardForce -= ModForwardForce;
        engine.ModifyTopSpeed -= ModEngineTopSpeed;
    }

    public override int GetModifierTypeAsInt()
    {
        return (int)ModifierType.BodySlam;
    }
}
