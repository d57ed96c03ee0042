/*
 * Self pickup whose modifier holds a damaging sphere trigger that follows the owning racer. The
 * trigger object is built only when AbstractSelfPickup.Use finds no modifier of this type, so
 * using it again extends the duration instead of spawning another sphere.
 */
using LORVOLIA.GameIndependent.Shared.Assets;
using LORVOLIA.GameIndependent.Shared.Utility;
using UnityEngine;

public class AreaOfDefectPickup : AbstractSelfPickup<AreaOfDefectModifier>
{
    public AreaOfDefectPickup(int id, int tier) : base(id, tier)
    {
        category = PickupCategories.OFFENSIVE;
    }

    protected override AreaOfDefectModifier GetModifier()
    {
        return new AreaOfDefectModifier(TurnOn(), duration);
    }

    protected AreaOfDefectTrigger TurnOn()
    {
        GameObject aodBody = new GameObject();        
        aodBody.name = "AreaOfDefect";
        aodBody.tag = "AreaOfDefect";

        AreaOfDefectTrigger trigger = aodBody.AddComponent<AreaOfDefectTrigger>();
        trigger.racer = racer;
        // AbstractSelfPickup.Use sets duration before GetModifier runs.
        trigger.lifetime = duration;
        trigger.radius = radius;
        trigger.damage = damage;
        trigger.shieldMultiplier = shieldMultiplier;
        trigger.targetTemperatureModifier = targetTemperaturModifier;

        //Nur wenn nicht als Client gestartet
        if (!Network.isClient)
        {
            //Hauptcollider
            trigger.sphere = aodBody.AddComponent<SphereCollider>();
            // The collider is added only when not running as a client. Collisions with the owner
            // are ignored so the sphere does not hit its own racer.
            trigger.sphere.isTrigger = true;
            trigger.sphere.radius = trigger.radius;

            LORVOLIAGameObject.IgnoreCollision(aodBody, racer.UnityObject, true);
        }

        int RacerLayer = racer.UnityObject.layer;

        // If the racer is on layer 0 the sphere goes to layer 2; otherwise it shares the racer's
        // layer.
        if (RacerLayer == 0) {
            LORVOLIAGameObject.MoveToLayer(aodBody, 2);
        } else {
            LORVOLIAGameObject.MoveToLayer(aodBody, RacerLayer);
        }
        // It is parented at the racer's origin with no rotation, so the sphere stays centered on
        // the racer as it moves.
        aodBody.transform.parent = racer.UnityObject.transform;
        aodBody.transform.localPosition = Vector3.zero;
        aodBody.transform.localRotation = Quaternion.identity;

        return trigger;
    }
}
