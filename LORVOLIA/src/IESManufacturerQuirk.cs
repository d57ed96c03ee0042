/*
 * Reacts to engine energy. When energy reaches exactly 0 and no IESQuirkCooldownModifier is
 * active, the racer creates an explosion and receives that modifier, whose presence blocks
 * repeats. The effect is gated by a tier check against damageByTier, which the base constructor
 * loads.
 */
using System.Linq;
using LORVOLIA.GameIndependent.Shared.DataMapping;
using QRCModuleInterface.Racer;
using QRCModuleInterface.RacerModifiers;
using UnityEngine;

/// <summary>
/// Skrain: Explode when energy is empty
/// </summary>
public class IESManufacturerQuirk : DefaultManufacturerQuirk
{
    private float weaponDisableDuration;

    public IESManufacturerQuirk(ShipManufacturer_DataMap datamap) : base(datamap)
    {
        weaponDisableDuration = ReadAbilityValue(datamap.GetAbilityValues(), "Duration");
    }

    public override void OnEnergyChange(IRacerEngine engine)
    {
        // The cast requires the engine to be a GravRunnerEngine, which gives access to the racer.
        var racerEngine = (GravRunnerEngine)engine;
        var racer = racerEngine.Racer;
        // The comparison is exact, so energy that stays just above 0 never triggers.
        if (engine.CurrentEnergy == 0 && !racer.Modifiers.Contains(typeof(IESQuirkCooldownModifier)))
        {
            var tier = racer.ShipInfo.Tier;
            if (tier > 0 && tier <= damageByTier.Count)
            {
                var mod = new IESQuirkCooldownModifier(5f);
                racer.Modifiers.Add(mod);
                racer.CreateExplosion(160100);
            }
        }
    }
}
