/*
 * Fires one projectile that stays on the muzzle as a beam while shooting lasts: setting IsShooting
 * to false detonates it, Reset despawns it, and heat accrues continuously rather than per shot.
 */
using UnityEngine;

using QRCModuleInterface;

public class BeamWeapon : SingleFireWeapon {

	public override bool IsShooting {
		get {
			return base.IsShooting;
		} 
		protected set
		{
			if (value != base.IsShooting)
				this.ThrowContinuousFireEvent(value);

			if(!value)
			{
				if(activeConstantProjectile != null)
					activeConstantProjectile.Detonate();
				activeConstantProjectile = null;
			}
			base.IsShooting = value;
		}
	}
	
	protected AbstractProjectile activeConstantProjectile = null;

	public BeamWeapon():base(){ }
	
	protected override void CreateProjectiles()
	{
		CreateProjectilesInternal();		
	}

	public override void Reset()
	{
		if(activeConstantProjectile != null)
			activeConstantProjectile.DespawnProjectile();
		activeConstantProjectile = null;
		
		ThrowContinuousFireEvent(false);
		base.Reset();
	}
	
	/// <summary>
	/// The beam loses its sphere collider and rigidbody and is parented to the muzzle at zero
	/// offset, so it moves with the weapon instead of flying.
	/// </summary>
	protected override AbstractProjectile AddProjectileComponent(GameObject bullet)
	{	
		AbstractProjectile comp = base.AddProjectileComponent(bullet);	
		activeConstantProjectile = comp;
		
		// Setup bullet components
		SphereCollider collider = bullet.GetComponent<SphereCollider>();
		if (collider != null)
		{	
			Destroy(collider);
			collider = null;
		}
		
		if (bullet.rigidbody != null)
			Destroy(bullet.rigidbody);

		// Attach laser to muzzle transform
		bullet.transform.parent = MuzzleTransform;
		bullet.transform.localPosition = Vector3.zero;
		bullet.transform.localRotation = Quaternion.identity;
		
		return comp;
	}
	
	protected override void SetupBulletComponents(AbstractProjectile projectComponent)
	{
		activeConstantProjectile = projectComponent;
		projectComponent.StartProjectile(direction, null);
	}
	
	void Update () 
	{
		if(IsShooting)
		{
			// Scaled by deltaTime, so heatPerShot acts as heat per second of beam; at 60 frames a
			// second each frame adds one sixtieth.
			this.Racer.CoolingSystem.ChangeTemperature(heatPerShot*Time.deltaTime, true);
		}
	}
}
