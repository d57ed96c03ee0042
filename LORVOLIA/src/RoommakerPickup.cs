/*
 * Deals an instant area blast around the user. Use attaches an empty effect-holder object to the
 * racer and raises ROOMMAKER_FIRED. It then finds racers within the tier's splash radius by a
 * physics overlap and pushes and damages each one for which CalcDamageEffects yields positive
 * damage. Usage completes within the same call.
 */
using System.Linq;
using LORVOLIA.GameIndependent.Shared.Utility;
using UnityEngine;
using System.Collections.Generic;
using QRCModuleInterface;
using QRCModuleInterface.Racer;
using QRCModuleInterface.RacerModifiers;

/// <summary>
/// Damages all racers near the ship. Damage depends on pickup tier.
/// </summary>
public class RoommakerPickup : AbstractPickup
{
    public RoommakerPickup(int id, int tier) : base(id, tier)
    {
        category = PickupCategories.OFFENSIVE;
    }

    public override void Use(QRCModuleInterface.Racer.IRacerBase owner, QRCModuleInterface.Racer.IRacerWeapon weapon, UsageComplete callback)
    {
        base.Use(owner, weapon, callback);
        GameObject rm = new GameObject();
        rm.name = "Roommaker";
        // The helper object goes onto the racer's layer before it is parented at the racer's
        // origin.
        LORVOLIAGameObject.MoveToLayer(rm, racer.UnityObject.layer);

        racer.TriggerRacerEvent(RacerAttributesEventDispatcher.EventTypes.ROOMMAKER_FIRED, null);
        
        rm.transform.parent = racer.UnityObject.transform;
        // Rotation is set in world space to identity, so the holder does not take on the racer's
        // orientation.
        rm.transform.rotation = Quaternion.identity;
        rm.transform.localPosition = Vector3.zero;
        rm.AddComponent<RoommakerEffectHolder>();
        float splashRadius = GetPickupSplashRadiusForTier(weaponData, tier);
        var racers = GetRacers(racer.UnityObject.transform.position, splashRadius);
        float damage = GetPickupDamageForTier(weaponData, tier);
        float shieldMultiplicator = GetPickupShieldMultiplicatorForTier(weaponData, tier);

        foreach (var r in racers)
        {
            var impactVector = Vector3.Normalize(r.UnityObject.transform.position - racer.UnityObject.transform.position);
            // Push starts at damage times the tier's mass (for example, damage 50 and mass 2 give
            // 100) before CalcDamageEffects adjusts it.
            float force = damage * GetPickupMassForTier(weaponData, tier);
            var damageToApply = AbstractProjectile.CalcDamageEffects(r.UnityObject, damage, ref force, racer.UnityObject.transform.position, splashRadius);

            if(damageToApply > 0)
            {
                r.ApplyDamageForce(force * impactVector, racer.UnityObject.transform.position, ForceMode.Impulse, 1f);
                // Damage is credited to the user and this pickup's template ID.
                r.ApplyDamage(damageToApply, shieldMultiplicator, new DamageSource(racer, templateId));
            }
        }

        FinishedUsage(true);
    }

    private IEnumerable<IRacerBase> GetRacers(Vector3 position, float radius)
    {
        Collider[] racers = Physics.OverlapSphere(position, radius);
        // Each collider maps to the ARacerBase on its root object. Distinct stops a racer with
        // several colliders from being hit more than once, and the user and non-racers are
        // dropped.
        return racers.Select(c => c.transform.root.GetComponent<ARacerBase>()).Distinct().Where(r => r != null && r != racer).Cast<IRacerBase>();
    }
}
