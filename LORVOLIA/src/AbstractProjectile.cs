/*
 * Runs the shared life cycle of weapon projectiles. Init stores the properties, weapon and racer
 * and caches the racer's colliders, and StartProjectile(direction, racers) runs the setup hooks
 * before the subclass's StartProjectile. The first Detonate disables the component, so later calls
 * do nothing until it is enabled again. Off the client it applies splash damage, scaled by
 * distance in CalcDamageEffects, and off the server it shows the explosion, impact and shield
 * effects. Despawning pools the object through ownerController when one is set and destroys it
 * otherwise.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using QRCModuleInterface;
using QRCModuleInterface.Racer;
using LORVOLIA.GameIndependent.Shared.Assets;
using LORVOLIA.GameIndependent.Shared.DataMapping;
using LORVOLIA.GameIndependent.Shared.EventSystem;

public abstract class AbstractProjectile : MonoBehaviour, IProjectile
{
	//---------------------------------------------------------------------------------------------------------
	// Member
	public delegate AbstractProjectile AddProjectileTypeHandler (GameObject targetProjectile, AWeapon sorceWeapon);

	/// <summary>
	/// Used only for its MuzzleTransform, which is passed to audio triggers; a null weapon passes a
	/// null transform.
	/// </summary>
	public IRacerWeapon ownerWeapon;
	/// <summary>
	/// When set, DespawnProjectile resets the object and returns it through Despawn instead of
	/// destroying it.
	/// </summary>
	public AssetControlledGameObject ownerController;
	public IRacerBase ownerRacer;
	
	// Owner colliders
	protected List<Collider> ownerColliders = new List<Collider>();

	// Projectile properties
	protected ProjectileProperties properties;


	// Projectile audio event
	protected ProjectileAudioEventTrigger[] audioTrigger;
	/// <summary>
	/// Filled by SpawnImpact, then fired and cleared by DespawnImpact, so the two calls must stay
	/// paired for each impact.
	/// </summary>
	protected ProjectileAudioEventTrigger[] impactAudioTrigger;
	


	//---------------------------------------------------------------------------------------------------------
	// Public Method
	public virtual void Init(ProjectileProperties properties, IRacerWeapon source, IRacerBase ownerRacer)
	{
		this.properties = properties;
		this.ownerWeapon = source;
		this.ownerRacer = ownerRacer;

		// Cleared first so a re-initialised instance holds only the current racer's colliders, not
		// a previous owner's as well.
		ownerColliders.Clear();
		ownerColliders.AddRange(ownerRacer.UnityObject.GetComponentsInChildren<Collider>()); // Stores all racer colliders in list
	}
	
	protected virtual void SetupDirection(TrackDirection direction)
	{}

	protected virtual void SetupRacers(IRacerBase[] racers)
	{}

	public abstract void StartProjectile();

	public virtual void Detonate()
    {
		Detonate(transform.position, null, false);
    }
    
    public void Detonate(Vector3 center, bool informClient)
    {
        Detonate(center, null, informClient);
    }

    /// <summary>
    /// Cancels any Invoke-scheduled detonation first, so a lifetime timer cannot fire again after
    /// an impact.
    /// </summary>
    public void Detonate(Vector3 center, Collider excludeThis, bool informClient)
    {
        // Cancel a pending timed detonation
        if(IsInvoking("Detonate"))
            CancelInvoke("Detonate");

        // The enabled flag is the once-only guard: the first call clears it, and later Detonate or
        // AddDamage calls then do nothing.
        if (enabled)
		{
			// Splash runs before enabled is cleared because AddDamage ignores a disabled
			// projectile; a splashRadius of 0 or less deals nothing here, and with neither client
			// nor server both this and the explosion run.
			if (!Network.isClient && this.properties.splashRadius > 0)
				AddSplashDamageAll(center, excludeThis);

			// Disable component so projectile won't collide multiple times
			enabled = false;

			//SHIP SHIELD HITEFFECT
			Vector3 pos = this.transform.position;
			ARacerBase hitRacerBase = null;
			// The shield effect needs a racer only when the excluded collider is a racer part
			// whose root carries ARacerBase.
			if(excludeThis != null)
			{
				if (excludeThis.tag == "Racer" || excludeThis.tag == "RacerBody")
				{
					Transform rootRacer = excludeThis.transform.root;
					hitRacerBase = rootRacer.GetComponent<ARacerBase>();
				}
			}

			// If not server create missle explosion
			if (!Network.isServer)
			{
				// Uses the projectile's own position rather than center, and also despawns the
				// projectile, at once or after lingering effects.
				CreateProjectileExplosion(pos);
				if(hitRacerBase != null)
				{
					RacerShield shield = hitRacerBase.GetComponent<RacerShield>();
					if(shield != null && shield.enabled && hitRacerBase.Engine.CurrentEnergy > 0 )
						hitRacerBase.RacerEventDispatcher.TriggerEvent(hitRacerBase, RacerAttributesEventDispatcher.EventTypes.SHIELD_DAMAGE_EFFECT_IMPACT);
				}
			}
		}
	}
	
	public virtual void DespawnProjectile()
	{
		if(IsInvoking("DespawnProjectile")) 
			CancelInvoke("DespawnProjectile");
		if(IsInvoking("Detonate"))
			CancelInvoke("Detonate");
		if (ownerController != null)
		{
			// Kinematic bodies are skipped; dynamic ones are stopped so a pooled instance carries
			// no old velocity into its next spawn.
			if (rigidbody != null && !rigidbody.isKinematic)
			{
				rigidbody.velocity = Vector3.zero;
				rigidbody.angularVelocity = Vector3.zero;
			}

			// Reset movement script so it's restarted the next time
			SynchronizationScript synchronizationScript = gameObject.GetComponent<SynchronizationScript>();
			if (synchronizationScript != null)
				synchronizationScript.Reset();

			// Always despawn
			ownerController.Despawn();
		}
		else
			GameObject.Destroy(gameObject);
	}

	public void AddDirectDamage(IRacerBase racer)
	{
		AddDamage(racer, true, this.transform.position);
	}

	public void AddDirectDamage(IRacerBase racer, Vector3 sourcePoint)
	{
		AddDamage(racer, true, sourcePoint);
	}

	/// <summary>
	/// Each collider is compared to excludeThis on its own, so a racer whose excluded collider is
	/// skipped can still be damaged through another of its colliders in the sphere.
	/// </summary>
	public void AddSplashDamageAll(Vector3 sourcePoint, Collider excludeThis)
	{
		Collider[] objects = Physics.OverlapSphere(sourcePoint, properties.splashRadius);
		HashSet<ARacerBase> damagedRacers = new HashSet<ARacerBase>();
		foreach (Collider obj in objects)
		{
			// Splash targets are resolved from the collider's root, so a racer with several
			// colliders inside the sphere is damaged only once.
			ARacerBase hitRacer = obj.transform.root.gameObject.GetComponent<ARacerBase>();
			if(hitRacer != null && IsValidTarget(excludeThis, obj) && damagedRacers.Add(hitRacer)) 
				AddSplashDamage(hitRacer, sourcePoint);
		}
	}

	private bool IsValidTarget(Collider excludeThis, Collider obj)
	{
		bool res = false;
		IsValidTarget(excludeThis, obj, ref res);
		return res;
	}
	private void IsValidTarget(Collider excludeThis, Collider obj, ref bool res)
	{
		res = obj != excludeThis;
	}

	public void AddSplashDamage(IRacerBase racer, Vector3 sourcePoint)
	{
		AddDamage(racer, false, sourcePoint);
	}

	/// <summary>
	/// Ignores null racers and disabled projectiles; direct hits pass a splash radius of -1, which
	/// CalcDamageEffects treats as full damage.
	/// </summary>
	private void AddDamage(IRacerBase racer, bool directDamage, Vector3 sourcePoint)
	{
		if(racer == null)
			return;
		if(enabled)
		{	
			float splashRad = properties.splashRadius;
			if (directDamage)
				splashRad = -1;

			float pushForce = properties.damage*properties.mass;
			float calculatedDamage = CalcDamageEffects(racer.UnityObject, properties.damage, ref pushForce, sourcePoint, splashRad);

			racer.ApplyDamage(calculatedDamage, properties.shieldMultiplicator, new DamageSource(ownerRacer, properties.templateID));
		}
	}
	
	/// <summary>
	/// Damage falls linearly from full at the source to zero at splashRadius plus the victim's
	/// average collider extent; a non-positive radius or a null victim keeps full damage.
	/// </summary>
	public static float CalcDamageEffects(GameObject victim, float baseDamage, ref float pushForce, Vector3 sourcePoint, float splashRadius)
	{
		float damageModifier = 1;
		if(victim != null)
		{
			if(splashRadius > 0)
			{
				Vector3 extents = victim.collider.bounds.extents;
				float add = (extents.x + extents.y + extents.z)/3.0f;
				// Example: splashRadius 10 and extents (1, 2, 3) give add 2; at distance 6 the
				// ratio is 6/12 = 0.5, so damage 100 becomes 50 and push force halves, while 12 or
				// more gives 0.
				damageModifier = 1-Mathf.Clamp01((victim.transform.position - sourcePoint).magnitude/(splashRadius + add));
			}
			pushForce = pushForce * damageModifier;
		}
		return baseDamage * damageModifier;
	}


    public ProjectileProperties Properties
    {
        get
        {
            return this.properties;
        }
    }

    public GameObject UnityObject
    {
        get
        {
            return this.gameObject;
        }
    }

	//---------------------------------------------------------------------------------------------------------

	void OnEnable()	{
		// Runs on every enable, including pooled respawns, restoring the tag and on non-server
		// instances reactivating effects that CreateProjectileExplosion restricted with
		// OnlyShowLingeringEffects.
		this.tag = "Bullet";  
		if (!Game.Instance.IsServer) {
			LingeringEffectsHolder holder = this.gameObject.GetComponent<LingeringEffectsHolder>(); 
			if (holder != null) {
				holder.ReactivateEffects ();
			}
		}
	}

    public void StartProjectile(TrackDirection direction, IRacerBase[] racers) {
        // A null racer list becomes an empty array, so SetupRacers overrides need no null check.
        IRacerBase[] _racers = racers ?? new IRacerBase[0];
        this.SetupRacers(_racers);
        this.SetupDirection(direction);
        this.StartProjectile();
    }

	/// <summary>
	/// Client-side only: spawns and schedules the impact when impactID is positive, keeps lingering
	/// effects, runs OnClientDetonate and fires DESTROYED audio on child triggers, inactive ones
	/// included.
	/// </summary>
	protected void CreateProjectileExplosion(Vector3 explodePos)
	{
		if(Game.Instance.IsServer) return;
		
		float despawnTime = 0;
		if (properties.impactID > 0)
		{
			AssetControlledGameObject ctrlObj = SpawnImpact(explodePos);
			if(ctrlObj != null && ctrlObj.GameObject != null)
			{
				ctrlObj.GameObject.transform.position = explodePos;
				ctrlObj.GameObject.transform.rotation = transform.rotation;
				DespawnImpact(ctrlObj);
			}
		}

        LingeringEffectsHolder holder = this.gameObject.GetComponent<LingeringEffectsHolder>();
        if (holder != null)
        {
            despawnTime = holder.OnlyShowLingeringEffects();
        }

		OnClientDetonate();

		audioTrigger = this.gameObject.GetComponentsInChildren<ProjectileAudioEventTrigger>(true);
		if(audioTrigger != null)
			foreach(ProjectileAudioEventTrigger audio in audioTrigger)
				audio.DoTheAction( this.ownerWeapon == null ? null : this.ownerWeapon.MuzzleTransform, ProjectileAudioEventTrigger.TriggerCondition.DESTROYED);
		
		if(despawnTime > 0.0f)
		{				
			// Scheduled by name, which is why DespawnProjectile and Detonate cancel pending
			// invokes of these names.
			this.Invoke("DespawnProjectile", despawnTime);
		}
		else
			DespawnProjectile();
	}

	[RPC]
	protected void RPCCreateExplosion(Vector3 explodePosition, int racerID)
	{
		if(Game.Instance.IsClient)
		{
			Vector3 clientPos;
			// A racerID of 0 means explodePosition is already a world position.
			if(racerID == 0)
			{
				clientPos = GetClientPosition(explodePosition);
			}
			else
			{
				Player owner = PlayerManager.GetPlayer(racerID);
				if(owner != null)
				{	
					// Otherwise explodePosition is relative to that player's racer and
					// TransformPoint converts it to world space; an unknown player falls back to
					// the position unchanged.
					clientPos =	owner.PlayerRacer.RacerGameObject.transform.TransformPoint(explodePosition);
				}
				else
				{
					clientPos = GetClientPosition(explodePosition);
				}
			}
					
			CreateProjectileExplosion(clientPos);
		}
	}

	/// <summary>
	/// Returns null when the pool yields nothing; otherwise it reactivates the impact, fires its
	/// SPAWNED audio and keeps its triggers.
	/// </summary>
	protected AssetControlledGameObject SpawnImpact(Vector3 explodePosition)
	{
		AssetControlledGameObject ctrlObj = null;
		SpawnImpact(explodePosition, ref ctrlObj);
		return ctrlObj;
	}
	private void SpawnImpact(Vector3 explodePosition, ref AssetControlledGameObject returnedGameObject)
	{
		//Create Gameobject with impact prefab
		AssetControlledGameObject ctrlObj = AssetPoolManager.AssetPoolFarm.SpawnObject(properties.impactID, explodePosition);
		if(ctrlObj != null && ctrlObj.GameObject != null)
		{
			LingeringEffectsHolder holder = ctrlObj.GameObject.GetComponent<LingeringEffectsHolder>();
			if (holder != null){
				holder.ReactivateEffects ();
			}
			impactAudioTrigger = ctrlObj.GameObject.GetComponentsInChildren<ProjectileAudioEventTrigger>();
			if(impactAudioTrigger != null)
				foreach(ProjectileAudioEventTrigger audio in impactAudioTrigger)
					audio.DoTheAction( this.ownerWeapon == null ? null : this.ownerWeapon.MuzzleTransform, ProjectileAudioEventTrigger.TriggerCondition.SPAWNED);
		}
		
		returnedGameObject = ctrlObj;
	}
	
	public Vector3 GetClientPosition(Vector3 explodePosition)
	{
		Vector3 clientPosition = Vector3.zero;
		GetClientPosition(explodePosition, ref clientPosition);
		return clientPosition;
	}

	private void GetClientPosition(Vector3 serverPosition, ref Vector3 clientPosition)
	{
		clientPosition = serverPosition;
	}

    protected virtual void OnClientDetonate()
    {
    }

	/// <summary>
	/// Fires and clears the stored impact audio, then waits the lingering-effects delay if a holder
	/// exists, else the particle system's duration, else 1 second.
	/// </summary>
	protected void DespawnImpact(AssetControlledGameObject impactController)
	{
		// Delay the despawning
		if(impactAudioTrigger != null)
		{
			foreach(ProjectileAudioEventTrigger audio in impactAudioTrigger)
				audio.DoTheAction( this.ownerWeapon == null ? null : this.ownerWeapon.MuzzleTransform, ProjectileAudioEventTrigger.TriggerCondition.DESTROYED);
			Array.Clear(impactAudioTrigger, 0, impactAudioTrigger.Length);
			impactAudioTrigger = null;
		}
			
		// Look for emitting components which have to be deactivated before despawning
		LingeringEffectsHolder holder = impactController.GameObject != null ? impactController.GameObject.GetComponent<LingeringEffectsHolder>() : null;
		if (holder != null) {
			float delay = holder.OnlyShowLingeringEffects (); 
			// The coroutine runs on Game.Instance rather than this projectile, which may be
			// despawned or destroyed before the delay ends and would stop a coroutine it owned.
			Game.Instance.StartCoroutine (DespawnImpact (impactController, delay));
		} else {
			ParticleSystem particleSystem = impactController.GameObject != null ? impactController.GameObject.GetComponent<ParticleSystem>() : null;
			if(particleSystem != null) { 
				Game.Instance.StartCoroutine (DespawnImpact (impactController, particleSystem.duration));
			} else {
				Game.Instance.StartCoroutine (DespawnImpact (impactController, 1));
			}
		}
	}
	
	protected IEnumerator DespawnImpact(AssetControlledGameObject impactController, float delay)
	{
		yield return new WaitForSeconds(delay);
		impactController.Despawn();
	}
}
