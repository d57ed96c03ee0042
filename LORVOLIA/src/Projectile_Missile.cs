/*
 * Homing projectile steered by a ProjectileNavigation component, which Init adds. The
 * SetupDirection and SetupRacers overrides store the direction and racer list, and StartProjectile
 * passes them to the navigation. Only the server or a training session drives it: it aims at the
 * owner's targeted player and detonates once lifeTime has passed. On a collision it always turns
 * navigation off, and if its own collider was in contact it applies damage and detonates.
 */
using QRCModuleInterface.Racer;
using UnityEngine;

public class Projectile_Missile : AbstractProjectile
{
	public double spawnTime;
	private ProjectileNavigation projNav;
	private GameObject targetObject;
	private TrackDirection direction;
	private IRacerBase[] racers;

	public override void StartProjectile()
	{
		if (!Game.Instance.IsClient || Game.Instance.IsTraining)
		{
			this.spawnTime = UnityNetworkTimer.MyTime;

			Player targetPlayer = PlayerManager.GetPlayer(this.ownerRacer.ExternalPickups.TargettedPlayerID);
			if (targetPlayer != null)
			{
				this.projNav.TargetRacer = targetPlayer.Racer;
			}
			projNav.SetupRace(this.racers,direction);
			projNav.Init(this.ownerRacer, this, false);
			projNav.TurnOn();
			// The racer array is only needed for setup, so the reference is cleared once it has
			// been handed to the navigation.
			racers = null;

		}
	}

	public override void Init(ProjectileProperties properties, IRacerWeapon source, IRacerBase ownerRacer)
	{
		base.Init(properties, source, ownerRacer);

		projNav = GameObjectTool.AddComponentIfNotAttached<ProjectileNavigation>(this.gameObject);

	}
	
	protected override void SetupDirection(TrackDirection direction)
	{
		base.SetupDirection(direction);
		this.direction = direction;
	}
	
	protected override void SetupRacers(IRacerBase[] racers)
	{
		base.SetupRacers(racers);
		this.racers = racers;
	}
	
	private void FixedUpdate()
	{
		// Clients outside training return at once, so the lifetime check runs only where the
		// missile is simulated.
		if (Game.Instance.IsClient && !Game.Instance.IsTraining) { return; }
		if (UnityNetworkTimer.MyTime > this.spawnTime + properties.lifeTime)
		{
			if (!Game.Instance.IsClient || Game.Instance.IsTraining)
			{
				projNav.TurnOff();
				Detonate(this.transform.position, null, true);
			}
		}
	}

	private void OnCollisionEnter(Collision collision)
	{
		if (!Game.Instance.IsClient || Game.Instance.IsTraining)
		{
			projNav.TurnOff();
			bool collideWithRacer = false;
			foreach (ContactPoint contact in collision.contacts)
			{
				if (this.collider != null && contact.thisCollider == this.collider)
				{
					collideWithRacer = true;
				}
			}
			if (collideWithRacer)
			{
				this.targetObject = collision.gameObject.transform.root.gameObject;
				this.DoDamage();
			}
		}
	}

	public void DoDamage()
	{
		if (!Game.Instance.IsClient || Game.Instance.IsTraining)
		{
			Collider shipCollider = null;

			// Direct damage is only applied when the navigation has a target. Without one the
			// missile detonates with a null ship collider.
			if (projNav.TargetRacer != null)
			{
				var racer = this.targetObject.GetComponent<ARacerBase>();
				this.AddDirectDamage(racer);

				if (racer != null)
				{
					shipCollider = racer.BodyCollider;
				}
			}
			Detonate(this.transform.position, shipCollider, true);
		}
	}

	public static AbstractProjectile AddProjectileType(GameObject targetProjectile, AWeapon sourceWeapon)
	{
		Projectile_Missile bullet = targetProjectile.AddComponent<Projectile_Missile>();
		
		return bullet;
	}
}
