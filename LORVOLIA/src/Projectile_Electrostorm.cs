/*
 * Stationary area projectile. At start it is frozen in place and made a trigger. While a racer
 * stays inside it, the server or a training session applies damage and a temperature change every
 * frame. Detonate runs after lifeTime through Invoke and zeroes the damage property before the
 * base detonation.
 */
using UnityEngine;

public class Projectile_Electrostorm : AbstractProjectile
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
	}
	
	private void OnTriggerStay(Collider other)
	{
		if (!Game.Instance.IsClient || Game.Instance.IsTraining)
		{
			if (other.collider.tag == "Racer")
			{
				// Racers take nothing during the first 0.2 seconds after start.
				if (UnityNetworkTimer.MyTime - this.startTime > (double)0.2f)
				{
					ARacerBase racer = other.transform.root.GetComponentInChildren<ARacerBase>();
					
					if (racer == null)
					{return;}
					
					// The shield multiplier and the temperature change are scaled by
					// Time.deltaTime, so their total over a stay depends on the time spent inside
					// rather than on the frame rate. The damage value itself is passed unscaled.
					racer.ApplyDamage(properties.damage, properties.shieldMultiplicator * Time.deltaTime, new DamageSource(ownerRacer, properties.templateID));
					racer.CoolingSystem.ChangeTemperature(properties.targetTemperaturModifier * Time.deltaTime, true);
				}
			}
		}
	}
	
	private void OnDrawGizmos()
	{
		Gizmos.DrawWireSphere(this.transform.position, properties.colliderRadius);
	}
	
	public static AbstractProjectile AddProjectileType(GameObject targetProjectile, AWeapon sourceWeapon)
	{
		Projectile_Electrostorm bullet = targetProjectile.AddComponent<Projectile_Electrostorm>();
		
		return bullet;
	}
	
	public override void Detonate() {
		properties.damage = 0;
		base.Detonate();
	}
}
