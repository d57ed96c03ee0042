/*
 * Bullet variant without ground following. It flies in a straight line with rotation frozen. On
 * clients its FixedUpdate replaces the base one with a swept line check that detonates on the
 * first collider that belongs neither to the shooter nor carries the Bullet tag.
 */
using UnityEngine;

public class Projectile_ShotPellet : Projectile_Bullet
{
	public override void StartProjectile()
	{
		this.rigidbody.constraints = RigidbodyConstraints.FreezeRotation;

		this.rigidbody.velocity = properties.projectileSpeed * this.transform.forward;
		this.Invoke("Detonate", properties.lifeTime);
	}
	
	protected override void FixedUpdate()
	{
		if (Game.Instance.IsClient)
		{
			Vector3 finalPosition = transform.position + rigidbody.velocity * Time.fixedDeltaTime; // next position in next fixedUpdate
			
			RaycastHit hit;
			if (Physics.Linecast(this.transform.position, finalPosition, out hit))
			{
				// Colliders tagged Bullet are passed through, so one pellet never detonates on
				// another such object.
				if (!this.ownerColliders.Contains(hit.collider) && hit.collider.tag != "Bullet")
				{
					Detonate(hit.point, false);
				}
			}
		}
	}
	
	public static AbstractProjectile AddProjectileType(GameObject targetProjectile, AWeapon sourceWeapon)
	{
		// deactivate regular synchronization
		Synchronization sync = targetProjectile.GetComponent<Synchronization>();
		if (sync != null)
		{
			sync.SyncDisabled = true;
		}
		
		Projectile_ShotPellet shotPellet = targetProjectile.AddComponent<Projectile_ShotPellet>();
		
		return shotPellet;
	}
}
