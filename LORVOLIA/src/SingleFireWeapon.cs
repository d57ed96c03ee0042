/*
 * Fires one volley per shot. It heats the racer's cooler by heatPerShot, then takes
 * numberOfProjectiles objects from the asset pool. Each object is placed at the muzzle, given an
 * initialised projectile component, a sphere collider and owner-collision setup, and then started.
 * The shot sound plays once per volley, on the first pooled object. Subclasses change placement or
 * components through the virtual methods.
 */
using UnityEngine;

using LORVOLIA.GameIndependent.Shared.DebugLog;
using LORVOLIA.GameIndependent.Shared.Assets;

public class SingleFireWeapon : AWeapon {
	
	protected override void CreateProjectiles() {
		// Heat is applied before spawning, so it is added even when the pool returns nothing.
		Racer.ExternalCooler.ChangeTemperature(heatPerShot, true);
		CreateProjectilesInternal();
	}

	protected void CreateProjectilesInternal() {
		// Get objects from pool
		AssetControlledGameObject[] bulletControllers = AssetPoolManager.AssetPoolFarm.SpawnObjects(projectileProps.templateID, projectileProps.numberOfProjectiles);
		if (bulletControllers != null) {
			// The loop runs to numberOfProjectiles rather than to the array length, so the pool
			// must return at least that many objects.
			for (int i = 0; i < projectileProps.numberOfProjectiles; ++i) {
				SetBulletPositionAndRotation(bulletControllers[i].GameObject.transform);
				SetupProjectile(bulletControllers[i]);
			}
			PlayShotSound(bulletControllers[0].GameObject);
		} else {
			DebugLog.Error("Could not get bullets from asset pool.");
		}
	}
	
	protected virtual void SetBulletPositionAndRotation(Transform bullet) {
		bullet.position = MuzzleTransform.position;
		bullet.rotation = MuzzleTransform.rotation;
	}

	protected virtual AbstractProjectile AddProjectileComponent(GameObject bullet) {
		// Add projectile script if needed
		AbstractProjectile projectile = bullet.GetComponent<AbstractProjectile>();
		if (projectile == null) {
			projectile = AddProjectileScript(bullet, this);
		} else {
			// A pooled bullet can still carry a projectile component from an earlier use. In that
			// case the component is re-enabled and initialised again instead of being added a
			// second time.
			projectile.enabled = true;
		}

		projectile.Init(projectileProps, this, this.Racer);
		return projectile;
	}

	AbstractProjectile SetupProjectile(AssetControlledGameObject bulletController) {
		AbstractProjectile projectileComponent = AddProjectileComponent(bulletController.GameObject);
		projectileComponent.ownerController = bulletController; // Keep track of controller so we can release it later.

		SetupBulletComponents(projectileComponent);
		return projectileComponent;
	}

	protected virtual void SetupBulletComponents(AbstractProjectile projectComponent) {
		GameObject bullet = projectComponent.gameObject;
		SphereCollider collider = SetupProjectileSphereCollider(bullet);
		SetupOwnerCollision(collider);
		Racer.shotgunPellets.Add(bullet);

		projectComponent.StartProjectile(direction, null);
	}
}
