using UnityEngine;

public class Projectile_Blockade : AbstractProjectile
{
    private double startTime;
    public override void StartProjectile()
    {
        if (!Game.Instance.IsClient || Game.Instance.IsTraining)
        {
            Invoke("Detonate", properties.lifeTime);
            // The blockade is frozen in place and starts as a trigger.
            rigidbody.isKinematic = true;
            rigidbody.constraints = RigidbodyConstraints.FreezeAll;
            collider.isTrigger = true;
            //We have to set the time before tag change because otherwise we check the wrong time
            startTime = UnityNetworkTimer.MyTime;
            tag = "Untagged";
        }          
    }
    void Update()
    {
        //ship does not neccessarily react to trigger enter
        if (collider.isTrigger && ((UnityNetworkTimer.MyTime - startTime) > 0.2))
        {
            collider.isTrigger = false;
        }
    }
    public static AbstractProjectile AddProjectileType(GameObject targetProjectile, AWeapon sourceWeapon)
    {
        Projectile_Blockade projScript = targetProjectile.AddComponent<Projectile_Blockade>();
        return projScript;
    }
}
