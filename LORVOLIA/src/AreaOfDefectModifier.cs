/*
 * A timed racer modifier linked to an AreaOfDefectTrigger: adding it does nothing, and removing it
 * destroys the linked trigger.
 */
using UnityEngine;
using QRCModuleInterface.RacerModifiers;
using QRCModuleInterface.Racer;

public class AreaOfDefectModifier : AbstractDurableModifier
{
    AreaOfDefectTrigger targetEffect;
    public AreaOfDefectModifier(AreaOfDefectTrigger target, float duration)
        : base(duration)
    {
        targetEffect = target;
    }

    public override void OnAdd(IRacerModifierList list)
    {
        
    }

    public override void OnRemove(IRacerModifierList list)
    {
        // A null trigger is allowed and is skipped on removal.
        if (targetEffect != null)
            targetEffect.Destroy();
    }

    public override int GetModifierTypeAsInt()
    {
        return (int)ModifierType.AreaOfDefect;
    }
}
