/*
 * Projectile with no flight logic of its own: on the server or in training it only schedules
 * Detonate after properties.lifeTime seconds.
 */
using UnityEngine;

public class DummyProjectile : AbstractProjectile
{
    public override void StartProjectile()
    {
        if (!Game.Instance.IsClient || Game.Instance.IsTraining)
            Invoke("Detonate", properties.lifeTime);
    }

    public static AbstractProjectile AddProjectileType(GameObject targetProjectile, AWeapon sourceWeapon)
    {
        DummyProjectile projScript = targetProjectile.AddComponent<DummyProjectile>();
        return projScript;
    }
}
