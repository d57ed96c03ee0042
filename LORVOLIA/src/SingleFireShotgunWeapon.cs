/*
 * Fires each pellet from the muzzle, turned by a random deviation from straight ahead.
 */
using UnityEngine;

public class SingleFireShotgunWeapon : SingleFireWeapon {
	
	protected override void SetBulletPositionAndRotation(Transform bullet) {
		bullet.position = MuzzleTransform.position;
		Quaternion muzzleRot = MuzzleTransform.rotation;

		// For example, spread 2, speed 40 and lifeTime 0.5 give a radius of 0.1 around forward,
		// which is a tilt of at most about 5.7 degrees.
		Vector3 spreadVector = Random.insideUnitSphere * ((projectileProps.spread / projectileProps.projectileSpeed) / (projectileProps.lifeTime));
		spreadVector += Vector3.forward;
		Quaternion  spreadRot = Quaternion.LookRotation(spreadVector);

		muzzleRot *= spreadRot;
		bullet.rotation = muzzleRot;
	}
}
