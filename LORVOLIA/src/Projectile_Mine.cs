/*
 * Stationary trap. At start it is frozen and made a trigger. It detonates when a collider tagged
 * RacerBody enters it after a 0.2 second arming delay, or on its own once lifeTime runs out.
 */
using UnityEngine;

public class Projectile_Mine : AbstractProjectile
{
	private double startTime; // this delay allows the shield to recharge - this is much cleaner and faster, else the player might die even with shields

	public override void StartProjectile()
	{
		this.Invoke("Detonate", properties.lifeTime);

		this.rigidbody.velocity = Vector3.zero;
		this.rigidbody.constraints = RigidbodyConstraints.FreezeRotation
			| RigidbodyConstraints.FreezePositionX
			| RigidbodyConstraints.FreezePositionY
			| RigidbodyConstraints.FreezePositionZ;
		this.collider.isTrigger = true;

		this.startTime = UnityNetworkTimer.MyTime;

		// Anywhere other than the server, the mine moves to the Ignore Raycast layer, so raycasts
		// there that use default masks pass through it.
		if (!Game.Instance.IsServer)
		{
			this.gameObject.layer = LayerMask.NameToLayer("Ignore Raycast");
		}
	}
	
	private void OnTriggerEnter(Collider other)
	{
		var time = UnityNetworkTimer.MyTime;
		if (time - this.startTime > 0.2)
		{
			if (other.tag == "RacerBody")
			{
				Detonate(this.transform.position, false);
			}
		}
	}
	
	private void OnDrawGizmos()
	{
		Gizmos.DrawWireSphere(this.transform.position, properties.colliderRadius);
	}

	public static AbstractProjectile AddProjectileType(GameObject targetProjectile, AWeapon sourceWeapon)
	{
		Projectile_Mine bullet = targetProjectile.AddComponent<Projectile_Mine>();

		return bullet;
	}
}
