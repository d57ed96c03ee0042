/*
 * A stationary field projectile. StartProjectile loads tier-dependent radius, recharge speed and
 * lifetime from the pickup data map, freezes the body, makes its sphere collider a trigger over
 * the zone and schedules Detonate after the lifetime. Racers tagged Racer in the trigger take
 * damage and get a BoomBoomHitDebuffModifier if they lack one, once waitTime has counted down.
 * UpdatePulsingBehaviour animates core scale and zone alpha, and Detonate stops it.
 */
using UnityEngine;
using LORVOLIA.GameIndependent.Shared.DataMapping;

public class Projectile_BoomBoom : AbstractProjectile 
{
	public GameObject ExplosionComponent, CoreComponent, ZoneComponent;
	public bool SuckItUp = false;
	public bool IsStasis = true;

	private float pulseTime = 0.5f;
	private bool isPulsing = false, isCharging = false;
	private bool active = false;
	private float rechargeTime;
	private float rechargeSpeed;
	private float zoneRadius;
	private float waitTime;
	private Vector3 coreStartSize, coreEndSize;
	private Pickups_DataMap pickupData;

	private const int BoomBoomPickupID = 120014;
	public const int BoomBoomProjectileID = 190017;

	public override void StartProjectile() 
    {
        tag = "Bullet";
        rechargeTime = 0;
        // Both values are replaced by OnClientSpawn with tier values from the data map.
        zoneRadius = properties.splashRadius;
        rechargeSpeed = properties.projectileSpeed;

		// Must run before the Invoke below, since it overwrites properties.lifeTime with the tier
		// lifetime that the timer uses.
		OnClientSpawn ();
		// Destroy projectile after some seconds to keep the scene clean ;)
		Invoke("Detonate", properties.lifeTime);
		
		SphereCollider sc = collider as SphereCollider;
		if (sc != null)
		{
			// The local scale is twice zoneRadius, so this local radius is 0.5 and its world size
			// is zoneRadius: for zoneRadius 8, 0.5 times scale 16 gives 8.
			sc.radius = zoneRadius/transform.localScale.x;
			sc.isTrigger = true;
		}

		if (rigidbody != null)
		{
			rigidbody.constraints = RigidbodyConstraints.FreezeAll;
		}
		isPulsing = false;
		isCharging = false;
		active = true;
	}

	public void SetWaitTime(float time)
	{
		waitTime = time;
	}
	
	public void SetProjectileData(ProjectileProperties ties)
	{
		properties = ties;
	}

	protected void OnClientSpawn()
	{
		int tier = 1;
		if(ownerRacer != null)
		{
			tier = ownerRacer.ShipInfo.Tier;
		}
		// Move the projectile to the ignore raycast layer
		gameObject.layer = LayerMask.NameToLayer("Ignore Raycast");
		
		// Get datamap for more dynamic properties (Client Side)
		pickupData = DataMapping.Instance.GetAssetDataMappingForID(BoomBoomPickupID) as Pickups_DataMap;
		// The core's start and end sizes are read from the data map's lock-on time and distance
		// fields.
		float coreRadius = pickupData.GetLockonTime();
		float coreTargetRadius = pickupData.GetLockonDistance();
		zoneRadius = AbstractPickup.GetPickupSplashRadiusForTier(pickupData, tier);
		rechargeSpeed = AbstractPickup.GetPickupProjectileSpeedForTier(pickupData, tier);
		properties.lifeTime = AbstractPickup.GetPickupLifeTimeForTier(pickupData, tier);
		
		// Client Part
		// Init coronastate values
		transform.localScale = new Vector3(zoneRadius, zoneRadius, zoneRadius)*2.0f;
		coreStartSize = new Vector3(coreRadius, coreRadius, coreRadius)*2.0f;
		coreEndSize = new Vector3(coreTargetRadius, coreTargetRadius, coreTargetRadius) *2.0f;
		// Projectile audio event if exists
		audioTrigger = this.gameObject.GetComponentsInChildren<ProjectileAudioEventTrigger>(true);
		if(audioTrigger != null)
			foreach(ProjectileAudioEventTrigger audio in audioTrigger)
				audio.DoTheAction( this.ownerWeapon == null ? null : this.ownerWeapon.MuzzleTransform, ProjectileAudioEventTrigger.TriggerCondition.SPAWNED);
	}

	/// <summary>
	/// A racer entering after the wait is damaged at once; the debuff is added only when none is
	/// present, so it does not stack.
	/// </summary>
	void OnTriggerEnter(Collider colObject)
	{
		if(waitTime > 0) return;
		
		ARacerBase racer = colObject.gameObject.GetComponent<ARacerBase> ();
		if (IsStasis && colObject.tag == "Racer") {

			// Deal damage to every player that walks into the field
			float baseDmg = properties.damage;
			float shieldMod = properties.shieldMultiplicator;
			
			racer.ApplyDamage(baseDmg, shieldMod, new DamageSource(null, properties.templateID));
			
			// Apply acceleration reduction debuff
			if(racer.Modifiers.GetModifier<BoomBoomHitDebuffModifier>() == null)
			{
				BoomBoomHitDebuffModifier dmgMod = new BoomBoomHitDebuffModifier(racer.Engine, 1.0f, properties.mass, racer.CompleteMass);
				racer.Modifiers.Add(dmgMod);
			}
		} 
		
	}
	
	/// <summary>
	/// A racer still inside is damaged and debuffed again only while it carries no
	/// BoomBoomHitDebuffModifier, so one that still has it takes nothing here.
	/// </summary>
	void OnTriggerStay(Collider colObject)
	{
		if(waitTime > 0) return;
		
		ARacerBase racer = colObject.gameObject.GetComponent<ARacerBase> ();
		if (IsStasis && colObject.tag == "Racer" && (racer.Modifiers.GetModifier<BoomBoomHitDebuffModifier>() == null)) {
			
			// Deal damage to every player that walks into the field
			float baseDmg = properties.damage;
			float shieldMod = properties.shieldMultiplicator;
			
			racer.ApplyDamage(baseDmg, shieldMod, new DamageSource(name));
			
			// Apply acceleration reduction debuff
			
			BoomBoomHitDebuffModifier dmgMod = new BoomBoomHitDebuffModifier(racer.Engine, 1.0f, properties.mass, racer.CompleteMass);
			racer.Modifiers.Add(dmgMod);
		} 
	}


	private void UpdatePulsingBehaviour()
	{
		if(!active) return;
		// Visual only, so it runs on clients, in training or standalone, and not once inactive.
		if(Game.Instance.IsClient || Game.Instance.IsTraining || Game.Instance.IsStandalone)
		{	
			// Apply pulsing behaviour
			if(isPulsing)
			{
				pulseTime -= Time.deltaTime;
				if(pulseTime < 0)
				{
					pulseTime = 0;
					isPulsing = false;
					rechargeTime = rechargeSpeed;
				}
			}
			else
			{
				if(isCharging)
				{
					rechargeTime += Time.deltaTime;
					
					// Vector3.Lerp clamps its factor; with rechargeSpeed 2 and rechargeTime 1 the
					// core is halfway between start and end size and the alpha is 0.5.
					CoreComponent.transform.localScale = Vector3.Lerp(coreStartSize, coreEndSize, (float)(rechargeTime / rechargeSpeed));
					foreach (Material m in ZoneComponent.GetComponent<MeshRenderer>().materials) 
					{
						m.SetFloat("_Alpha", Mathf.Clamp01(rechargeTime / rechargeSpeed));
					}
					
					if(rechargeTime >= rechargeSpeed)
					{				
						// A completed charge activates the explosion visual and switches back to
						// the shrinking branch.
						pulseTime = rechargeSpeed * 0.5f;
						
						isCharging = false;
						ExplosionComponent.SetActiveRecursively(true);
					
					}			
				}
				else
				{
					rechargeTime -= Time.deltaTime;
					CoreComponent.transform.localScale = Vector3.Lerp(coreStartSize, coreEndSize, (float)(rechargeTime / rechargeSpeed));
					foreach (Material m in ZoneComponent.GetComponent<MeshRenderer>().materials) 
					{
						m.SetFloat("_Alpha", Mathf.Clamp01(rechargeTime / rechargeSpeed));
					}
					
					if(rechargeTime < 0)
					{
						rechargeTime = 0;
						isCharging = true;
					}
				
				}
			}
		}
	}
	
	
	void FixedUpdate()
	{
		if(waitTime > 0)
			waitTime -= Time.deltaTime;
	}
		

	public static AbstractProjectile AddProjectileType(GameObject targetProjectile, AWeapon sourceWeapon)
	{		
		// Factory matching AddProjectileTypeHandler that adds this component to an existing
		// projectile object.
		AbstractProjectile treatedProjectile = targetProjectile.AddComponent<Projectile_BoomBoom>();
		return treatedProjectile;
	}
	
	public override void Detonate() 
    {
        // Clearing active stops the pulse animation before the base detonation runs.
        active = false;
		base.Detonate();
    }

    public override void DespawnProjectile()
    {
        Destroy(gameObject, 0.2f);
    }
}
