/*
 * Runs a body-slam projectile whose logic executes only on the server or in training. The base
 * class passes in the racers and track direction, which are stored, handed to a
 * ProjectileNavigation component in StartProjectile, and then dropped. The projectile detonates
 * when its lifetime runs out or when it hits a track wall. Hitting a racer instead applies or
 * extends a BodySlamModifier on the navigation target and pushes that racer down and backwards, at
 * most once per cooldown window.
 */
using UnityEngine;

using LORVOLIA.GameIndependent.Shared;
using QRCModuleInterface.Racer;
using QRCModuleInterface.RacerModifiers;

public class Projectile_Precisionslam : AbstractProjectile {

	private const double explosionCooldown = 0.1;

	public GameObject targetObject;
	public GameObject targetPlayer;

	public double spawnTime;

	private ProjectileNavigation projNav;
	private double lastExplosionTime;
	private TrackDirection direction;
	private IRacerBase[] racers;

	public override void StartProjectile() {
		if (Game.Instance.IsClient == false || Game.Instance.IsTraining) {
			spawnTime = UnityNetworkTimer.MyTime;
			// Setting the last explosion one cooldown into the past lets the first racer hit
			// explode right away. For example, with spawnTime 5.0, lastExplosionTime becomes 4.9,
			// and any hit after 5.0 passes the strict check in OnCollisionEnter.
			lastExplosionTime = spawnTime - explosionCooldown;

			projNav.SetupRace(racers, direction);
			projNav.Init(ownerRacer, this, true);
			projNav.TurnOn();
			// The list is used only for this hand-over, so SetupRacers must have run before
			// StartProjectile for the navigation to receive it.
			racers = null; // clear the list
		}
		
	}

	public override void Init(ProjectileProperties properties, IRacerWeapon source, IRacerBase ownerRacer) {
		base.Init(properties, source, ownerRacer);
		projNav = GameObjectTool.AddComponentIfNotAttached<ProjectileNavigation>(this.gameObject);
	}

	protected override void SetupDirection(TrackDirection direction) {
		base.SetupDirection(direction);
		this.direction = direction;
	}

	protected override void SetupRacers(IRacerBase[] racers) {
		base.SetupRacers(racers);
		this.racers = racers;
	}

	private void FixedUpdate() {
		if (Game.Instance.IsClient == false || Game.Instance.IsTraining) {
			// Lifetime is measured from spawnTime on the network timer. For example, with lifeTime
			// 3 and spawnTime 10, the projectile stops navigating and detonates on the first fixed
			// step after 13.
			if (UnityNetworkTimer.MyTime > spawnTime + properties.lifeTime) {
				projNav.TurnOff();
				Detonate(transform.position, true);
			}
		}
	}

	private void BodySlamDetonate(Vector3 center) {
		if (this.enabled == true) {
			IRacerBase targetRacer = this.projNav.TargetRacer;
			if (targetRacer != null && !targetRacer.ExternalModifiers.Contains(typeof(FirewallModifier))) { //Not shielded
				BodySlamModifier existingModifier = targetRacer.ExternalModifiers.GetModifier<BodySlamModifier>();
				if (existingModifier == null) {
					BodySlamModifier newModifier = new BodySlamModifier(targetRacer.ExternalGravMechanics, targetRacer.ExternalEngine, properties.effectDuration, 90f, 0.5f);
					targetRacer.ExternalModifiers.Add(newModifier);
				} else {
					// A racer that has already been slammed gets more time instead of a second
					// modifier. For example, a modifier duration of 2 plus an effectDuration of
					// 1.5 is extended to 3.5.
					existingModifier.ExtendDuration(existingModifier.GetModifierDuration() + properties.effectDuration);
				}

				//Body Slam repel force
				Transform racerTransform = projNav.TargetRacer.UnityObject.transform;
				// The force goes on the racer's rigidbody at its position: a fixed
				// 10000 along the racer's down, plus backwards by the racer's current acceleration
				// force.
				Vector3 normalBump = racerTransform.TransformDirection(-Vector3.up) * 10000.0f;
				Vector3 tangentBump = racerTransform.TransformDirection(-Vector3.forward) * targetRacer.ExternalEngine.CurrentAccelerationForce;
				racerTransform.rigidbody.AddForceAtPosition(normalBump + tangentBump, racerTransform.position, ForceMode.Force);
			}
			// The target is removed whether or not the slam was applied, including when the racer
			// is shielded.
			this.projNav.RemoveCurrentTarget();
		}
	}

	void OnCollisionEnter(Collision collision) {
		// Clients never resolve projectile collisions, except in training.
		if (Game.Instance.IsClient && !Game.Instance.IsTraining) return;

		// Contacts with the track surface are ignored, so running along the track neither
		// detonates the projectile nor triggers a slam.
		if (collision.collider.gameObject.layer == LayerMask.NameToLayer("Track")) {
			return;
		}

		if (collision.collider.gameObject.layer == LayerMask.NameToLayer("TrackWall")) {
			projNav.TurnOff();
			if (Game.Instance.IsClient == false || Game.Instance.IsTraining) {
				Detonate(transform.position, true);
			}
		} else if ((collision.collider.gameObject.tag == "Racer") || (collision.collider.gameObject.tag == "RacerBody")) {
			if (Game.Instance.IsClient == false || Game.Instance.IsTraining) {
				if (IsValidCollsion(collision)) {

					//Solution for when the enemy is right behind you
					if (projNav.TargetRacer == null) {
						// With no current target, the racer that was hit becomes the target.
						projNav.TargetRacer = collision.transform.root.gameObject.GetComponent<ARacerBase>();
					}

					if (lastExplosionTime + explosionCooldown < UnityNetworkTimer.MyTime) {
						lastExplosionTime = UnityNetworkTimer.MyTime;
						BodySlamDetonate(collision.collider.transform.position);
					}
				}
			}
		}
	}

	/// <summary>
	/// Returns true when any contact point used this object's own collider. Contacts reported
	/// through other colliders do not count.
	/// </summary>
	bool IsValidCollsion(Collision collision) {
		bool isValid = false;
		foreach (ContactPoint cp in collision.contacts) {
			if (this.collider != null && cp.thisCollider == this.collider) {
				isValid = true;
			}
		}

		return isValid;
	}

	/// <summary>
	/// The component is added only if it is missing, so an object that already has one keeps it.
	/// </summary>
	public static AbstractProjectile AddProjectileType(GameObject targetProjectile, AWeapon sourceWeapon) {
		return GameObjectTool.AddComponentIfNotAttached<Projectile_Precisionslam>(targetProjectile);
	}
}
