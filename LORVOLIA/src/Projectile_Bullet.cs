/*
 * Straight-flying projectile that, when followGround is set, hugs the Track layer at the height
 * measured at launch. Each physics step it re-snaps above the ground and turns its velocity along
 * the surface while keeping its launch speed. On clients it also sweeps a line to the next step's
 * position, so fast shots are not missed between steps. A hit from that sweep or from
 * OnCollisionEnter goes through Collide, which applies direct damage only on the server or in
 * training and then detonates in every case.
 */
using QRCModuleInterface.Racer;
using UnityEngine;

public class Projectile_Bullet : AbstractProjectile
{
	private float speed; // the speed at start is enough. In flight the speed is constant
	/// <summary>
	/// Stays 5 unless the launch raycast finds track within 10 units below.
	/// </summary>
	private float hoverHeight = 5;

	public override void StartProjectile()
	{
		this.rigidbody.velocity = properties.projectileSpeed * this.transform.forward;
		speed = this.rigidbody.velocity.magnitude;

		this.Invoke("Detonate", properties.lifeTime);

		RaycastHit hit;
		if (properties.followGround && Physics.Raycast(this.transform.position, -this.transform.up, out hit, 10, 1 << LayerMask.NameToLayer("Track")))
		{
			hoverHeight = hit.distance;

			Quaternion rotation = this.transform.rotation;
			rotation.SetLookRotation(this.rigidbody.velocity.normalized, this.transform.up);
		}
	}
	
	protected virtual void FixedUpdate()
	{
		RaycastHit hit;
		// The ray starts hoverHeight above the bullet and is 3 * hoverHeight long, so it finds
		// ground down to twice the hover height below the bullet; for example, hoverHeight 2 casts
		// from 2 above over 6 units and reaches 4 below.
		if (properties.followGround && Physics.Raycast(this.transform.position + (this.transform.up * hoverHeight), -this.transform.up, out hit, 3 * hoverHeight, 1 << LayerMask.NameToLayer("Track")))
		{
			Vector3 pos = hit.point + hoverHeight * this.transform.up;

			this.rigidbody.position = pos;
			this.transform.position = pos;
			
			// Crossing the ground normal with the bullet's right axis gives a direction that lies
			// in the surface. The minus sign makes it point forward: on level ground with the
			// normal straight up, the cross product points backward.
			Vector3 newDir = -(Vector3.Cross(hit.normal, this.transform.right));
			this.rigidbody.velocity = speed * newDir;

			this.transform.rotation.SetLookRotation(newDir, this.transform.up);
		}

		if (Game.Instance.IsClient)
		{
			Vector3 finalPosition = transform.position + rigidbody.velocity * Time.fixedDeltaTime; // next position in next fixedUpdate

			if (Physics.Linecast(this.transform.position, finalPosition, out hit))
			{
				// Skips the firing racer's own colliders, so the bullet does not detonate on its
				// shooter.
				if (!ownerColliders.Contains(hit.collider))
				{
					Collide(hit.point, hit.collider);
				}
			}
		}
	}
	
	protected void Collide(Vector3 position, Collider otherCollider)
	{
		if (!Game.Instance.IsClient || Game.Instance.IsTraining)
		{
			// The racer is looked up on the root of whatever was hit, so hitting any child
			// collider of a racer counts.
			IRacerBase racer = otherCollider.transform.root.gameObject.GetComponent<ARacerBase>();
			
			if (racer != null)
			{
				// The damage point is the hit object's position moved one unit back along the
				// flight direction.
				AddDirectDamage(racer, otherCollider.gameObject.transform.position - this.rigidbody.velocity.normalized);
			}
		}

		// delegate detonate
		Detonate(position, otherCollider, false);
	}
	
	private void OnCollisionEnter(Collision other)
	{
		Vector3 v = this.transform.position;
		if (!Game.Instance.IsClient || Game.Instance.IsTraining)
		{
			// we only need to calculate the effective collision point on the server
			if (other.contacts.Length > 0) {
				v = Vector3.zero;
				foreach(ContactPoint contact in other.contacts) {
					v += contact.point;
				}
				
				// Averages the contact points; for example, contacts at (0,0,0) and (2,0,0) give
				// (1,0,0). On a client outside training, v stays the bullet's own position.
				v /= (float)other.contacts.Length;
			}
		}
		
		Collide(v, other.collider);
	}
	
	public static AbstractProjectile AddProjectileType(GameObject targetProjectile, AWeapon sourceWeapon)
	{
		// deactivate regular synchronization
		Synchronization sync = targetProjectile.GetComponent<Synchronization>();
		if (sync != null)
		{
			sync.SyncDisabled = true;
		}
		
		Projectile_Bullet bullet = targetProjectile.AddComponent<Projectile_Bullet>();
		
		return bullet;
	}
}
