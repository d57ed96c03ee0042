/*
 * Stationary projectile that is set up only on the server or in training. There it is frozen in
 * place, made a trigger if it has a collider, and detonated after lifeTime.
 */
using UnityEngine;

public class Projectile_SmokeGrenade : AbstractProjectile
{
	public override void StartProjectile()
	{
		if (Game.Instance.IsClient && !Game.Instance.IsTraining)
		{
			return;
		}

		this.Invoke("Detonate", properties.lifeTime);

		if (this.collider != null)
		{
			this.collider.isTrigger = true;
		}
		this.rigidbody.constraints = RigidbodyConstraints.FreezeRotation
				| RigidbodyConstraints.FreezePositionX
				| RigidbodyConstraints.FreezePositionY
				| RigidbodyConstraints.FreezePositionZ;
	}

	public static AbstractProjectile AddProjectileType(GameObject targetProjectile, AWeapon sourceWeapon)
	{
		Projectile_SmokeGrenade bullet = targetProjectile.AddComponent<Projectile_SmokeGrenade>();

		return bullet;
	}
}
