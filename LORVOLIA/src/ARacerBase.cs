/*
 * Abstract Unity component shared by racer implementations. It exposes the ship's parts through
 * interface-typed getters and routes damage to shield and armor listeners through two events. It
 * also forwards racer events through RacerEventDispatcher with Hashtable payloads. Subclasses
 * supply respawn, damage, death and invulnerability logic. The hidden part fields, Modifiers,
 * checkPointSystem and RacerEventDispatcher are not assigned in this class, and the getters and
 * helpers here read them without null checks. Physical hits become a force plus a HitModifier,
 * teleports go through MoveTo, and PitTrigger overlaps are counted to answer IsOnTrigger.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using QRCModuleInterface;
using QRCModuleInterface.Racer;
using LORVOLIA.GameIndependent.Shared.EventSystem;


public abstract class ARacerBase : MonoBehaviour, IRacerBase
{
	public delegate void ApplyDamageHandler(float damage, IDamageSource source );
	/// <summary>
	/// Shield listeners report through overflow the part of the damage they did not absorb; see
	/// RaiseDamageShield for the case with no listener.
	/// </summary>
	public delegate void ApplyShieldDamageHandler(float damage, float multiplier, out float overflow, IDamageSource source);

	public event ApplyDamageHandler DamageArmor;
	public event ApplyShieldDamageHandler DamageShield;
	
	
	public IRacerGravMechanics ExternalGravMechanics
	{
		get {  return GravitationMechanics; }
	}
	
	public IRacerBooster ExternalBooster
	{
		get {  return Booster; }
	}

	public IRacerCooler ExternalCooler
	{
		get {  return CoolingSystem; }
	}

	public IRacerArmor ExternalArmor
	{
		get { return Armor; }
	}

	public IRacerShield ExternalShield
	{
		get {  return Shield; }
	}
	
	public IRacerModifierList ExternalModifiers
	{
		get { return Modifiers; }
	}
	
	public IRacerWeapon[] ExternalWeapons
	{
		// List<T>.ToArray copies, so each read gives a fresh array and callers cannot change
		// Weapons through it; CollectWeapons replaces the underlying list.
		get { return Weapons.ToArray(); }
	}	
	
	public IRacerEngine ExternalEngine
	{
		get { return Engine; }
	}		
	
	public ICheckpointRecorder CheckpointRecorder
	{
		get {  return checkPointSystem; }
	}	
	
	 
	public IManufacturerQuirk Quirk 
	{
		get { return quirk; }
	}
	
	public IGameModeInfo GameModeInfo
	{
		get;
		private set;
	}

    public void SubscribeRacerEventHandler(Enum eventId, ActionEventHandler handler)
    {
        RacerEventDispatcher.SubscribeFrom(this, eventId, handler);
    }

    public void UnsubscribeRacerEventHandler(Enum eventId, ActionEventHandler handler)
    {
        RacerEventDispatcher.UnsubscribeFrom(this, eventId, handler);
    }

    public void TriggerRacerEvent(Enum eventId, Hashtable data)
    {
        // A null payload is replaced by an empty table so listeners always receive a Hashtable.
        if (data == null) data = new Hashtable();
        RacerEventDispatcher.TriggerEvent(this, eventId, new ActionEventArgs(data));
    }

	
	/// <summary>
	/// Deactivate sets GameModeInfo back to null, so it is only non-null between Activate and
	/// Deactivate.
	/// </summary>
	public virtual void Activate(IGameModeInfo gameModeInfo)
	{
		GameModeInfo = gameModeInfo;
	}	
	
	/// <summary>
	/// Repulsors are set up before the weapons, and only weapons currently held in Weapons are
	/// reached.
	/// </summary>
	public virtual void SetupDirection(TrackDirection direction)
	{
		GravitationMechanics.SetupRepulsors(direction);		
		
		foreach (AWeapon weapon in Weapons)
		{
			weapon.SetupDirection(direction);
		}
	}	
	
	public virtual void Deactivate()
	{
		GameModeInfo = null;	
	}

	public abstract IPickupWeapon PickupWeapon {get;}
	
	public IRacerPickups ExternalPickups 
	{
		get { return Pickups; }
	}
	
	
	
	public virtual IShipConfigInfo ShipInfo
	{
		get {  return Machine != null ? Machine.ShipInfo : null; }
	}
	
	
	public GameObject UnityObject
	{
		get { return gameObject; }
	}	
	
	public bool IsDead
	{
		get {  return ExternalArmor.CurrentArmor <= 0; }
	}

	public bool InputSoundsActivated
	{
		get { return inputSoundsActivated; }
		set { inputSoundsActivated = value; }
	}
	
	public RacerLogger Logger;	
	
	public ModifierList Modifiers	 
	{
		get; protected set;
	}	
	
	public float Mass = 10;
	
	public virtual float CompleteMass
	{
		get { return Mass;}
	}
		
	public Collider BodyCollider;
		
	public AWeapon[] MainWeapons;
	public List<AWeapon> Weapons;
	
	public DefaultManufacturerQuirk quirk; 	
	
	public bool IsMainPlayer
	{
		get; set;
	}		
	
	public float collisionDamageModifier = 1.0f;	
	public float scrapeDamagePerSecond = 20.0f;	
		
	
	[HideInInspector()] public RacerProperties Properties;	
	
	[HideInInspector()] public AGravitationMechanics GravitationMechanics;
	[HideInInspector()] public AEngine Engine;
	[HideInInspector()] public ACoolingSystemPart CoolingSystem;
	[HideInInspector()] public ARacerArmor Armor;
	[HideInInspector()] public ARacerShield Shield;
	[HideInInspector()] public ABoosterPart Booster;
	[HideInInspector()] public ADashMechanics DashMechanics;
	[HideInInspector()] public AAeroDynamics Aerodynamics;
	[HideInInspector()] public ARacerPickups Pickups;

	public List<GameObject> shotgunPellets;
	
	
	public Transform SecondaryWeaponMuzzle
	{
		get { return secondaryWeaponMuzzle; }
		set { secondaryWeaponMuzzle = value; }
	}

	public Transform MineLayerMuzzle
	{
		get; set;
	}
	
	public bool IsInvulnerable
	{
		get; protected set;
	}


	private Transform secondaryWeaponMuzzle;
	private bool inputSoundsActivated = true;

	public abstract void Respawn(Vector3 position, Quaternion direction,
	                             bool removeModifiers, float invulnerabilityDuration);

	public abstract Racer Machine { get; }

	public abstract int PlayerId { get; }

	public abstract void StartInvulnerability();

	public abstract void StopInvulnerability();

	public abstract void ApplyDamage(float damageValue, float shieldMultiplier, IDamageSource source);

	public abstract void Die(IDamageSource source);


	protected void RemoveAllPickups()
	{
		// Every slot from index 0 to Pickups.pickups.Length - 1 is dropped, passing true to
		// DropPickup each time.
		for (int i = 0; i < Pickups.pickups.Length; i++)
		{
			Pickups.DropPickup(i, true);
		}	
	}
	
	protected void RemoveAllModifiers()
	{
		Modifiers.Clear();			
	}	
	
	public void CollectWeapons()
	{		
		// Only AWeapon components on this GameObject are gathered, not those on children; the list
		// is replaced rather than appended to, and MainWeapons is left as it is.
		AWeapon[] weapons = GetComponents<AWeapon>();
		
		Weapons = new List<AWeapon>();
		
		Weapons.AddRange(weapons);
	}
	
	public virtual void CreateExplosion(int id)
	{
		// The loaded object is placed at the racer's current position with a fixed 270-degree
		// rotation about X, and HandleExplosionLoaderGameObjectLoaded receives it once loaded.
		GameObjectLoader gameObjectLoader = new GameObjectLoader(id, transform.position, Quaternion.Euler(270, 0, 0));
		gameObjectLoader.GameObjectLoaded += HandleExplosionLoaderGameObjectLoaded;		
		gameObjectLoader.Load();
	}

    /// <summary>
    /// Loader callback for effects that follow the racer: the object is parented to this transform
    /// and destroyed 0.5 seconds later.
    /// </summary>
    protected void HandleFireLoaderGameObjectLoaded(object sender, EventArgs e)
    {
        GameObject explosion = ((GameObjectLoader) sender).LoadedObject;

        explosion.transform.parent = transform;
        Destroy(explosion, 0.5f);
    }

    /// <summary>
    /// If loading yielded an object, its audio trigger, searched in children, fires as SPAWNED with
    /// the gravitation body's transform, and the object is destroyed after 4 seconds; a null result
    /// is ignored.
    /// </summary>
    protected void HandleExplosionLoaderGameObjectLoaded(object sender, EventArgs e)
    {
        GameObject explosion = ((GameObjectLoader) sender).LoadedObject;

        if (explosion != null)
        {
            ProjectileAudioEventTrigger pae = explosion.GetComponentInChildren<ProjectileAudioEventTrigger>();
            if (pae != null)
            {
                pae.DoTheAction(GravitationMechanics.Body.transform, ProjectileAudioEventTrigger.TriggerCondition.SPAWNED);
            }
            
		    Destroy(explosion, 4f);
        }
    }
	
	public void ApplyDamageForce(Vector3 forceVector, Vector3 sourcePos, ForceMode mode, float hitModDuration)
	{
		// Nothing happens for a zero force, while invulnerable, or without a rigidbody; otherwise
		// the hit modifier is recorded before the force is applied at the source position.
		if (forceVector.sqrMagnitude > 0 && !IsInvulnerable && rigidbody != null)
		{
			AddHitModifier(hitModDuration, forceVector);
			rigidbody.AddForceAtPosition(forceVector, sourcePos, mode);
		}
	}
	
	/// <summary>
	/// The force is turned into a per-mass value: force (0, 0, 500) on mass 10 gives (0, 0, 50). An
	/// existing HitModifier has its duration extended with that value instead of a second one being
	/// added. The mass &gt; 0 check keeps the division from dividing by zero.
	/// </summary>
	public void AddHitModifier(float duration, Vector3 addedForce)
	{
		if (rigidbody != null && rigidbody.mass > 0)
		{
			HitModifier hitMod = Modifiers.GetModifier<HitModifier>();
			if (hitMod != null)
			{
                hitMod.ExtendDuration(duration, addedForce / rigidbody.mass);
			}
			else
			{
                HitModifier hit = new HitModifier(GravitationMechanics, duration, addedForce / rigidbody.mass);
                Modifiers.Add(hit);
			}		
		}
	}
	
	///<summary> Raising event if shield params has changed. Only shield have to listen to this event.</summary>
	protected void RaiseDamageShield(float damage, float multiplier, out float overflow, IDamageSource source)
	{
		// With no shield listener the whole damage comes back as overflow.
		if (DamageShield != null)
			DamageShield(damage, multiplier, out overflow, source);
		else
			overflow = damage;
	}

	///<summary> Raising event if armor state has changed. Only armor have to listen to this event.</summary>
	protected void RaiseDamageArmor(float damage, IDamageSource source)
	{
		if (DamageArmor != null)
			DamageArmor(damage, source);
	}
	
/// <summary>
/// Respawn at the given position. 
/// </summary>
/// <param name='pos'>
/// New position for this vehicle.
/// </param>
/// <param name='rot'>
/// Rotation
/// </param>
	public virtual void MoveTo(Vector3 pos, Quaternion rot)
	{
		// The gravitation mechanics are reset and the body's local rotation cleared before the
		// move.
		GravitationMechanics.Reset();

		GravitationMechanics.Body.localRotation = Quaternion.identity;
		
		// The rigidbody is kinematic while transform and rigidbody rotation are written. It is
		// then made dynamic again and left at rest, with zero velocity, no drag, no gravity and
		// frozen rotation.
		rigidbody.isKinematic = true;
				
		transform.position = pos;
		transform.rotation = rot;
		
		rigidbody.rotation = rot;		
			
		rigidbody.isKinematic = false;		

		rigidbody.drag = 0f;
		rigidbody.angularDrag = 0f;
		rigidbody.useGravity = false;
		rigidbody.velocity = Vector3.zero;
		rigidbody.constraints = RigidbodyConstraints.FreezeRotation;
	}
	
	/// <summary>
	/// This counts the PitTrigger colliders currently overlapped, so leaving one of two overlapping
	/// pads keeps it at 1 and IsOnTrigger still true.
	/// </summary>
	int isOnEnergyPad;
	
	void OnTriggerEnter(Collider other)
	{
		if (other.GetComponent<PitTrigger>())
		{
			isOnEnergyPad ++;
		}
	}
	
	void OnTriggerExit(Collider other)
	{
		if (other.GetComponent<PitTrigger>())	
		{
			isOnEnergyPad --;
		}
	}

	/// <summary>
	/// Only IPitTrigger is answered, from the overlap counter; any other trigger type logs a
	/// warning and returns false.
	/// </summary>
	public bool IsOnTrigger<T>() where T : ITrigger
	{
		if (typeof(T) == typeof(IPitTrigger))
		{
			return isOnEnergyPad > 0;
		}

		Debug.LogWarning("Not implemented for " + typeof(T));
		return false;
	}
	
	protected CheckpointSystem checkPointSystem;

    public RacerAttributesEventDispatcher RacerEventDispatcher
    {
        get; protected set;
    }
    
	public void GroundedChanged(bool grounded)
	{
		// Listeners read the grounded state under the key "Enabled".
		Hashtable table = new Hashtable();
		table.Add("Enabled", grounded);
		RacerEventDispatcher.TriggerEvent(this, RacerAttributesEventDispatcher.EventTypes.GROUNDED_CHANGED,
		                                  new ActionEventArgs(table));

	}

	public void TriggerActionDeniedEvent()
	{
		// No ACTION_DENIED event is raised while input sounds are switched off.
		if (InputSoundsActivated)
		{
			RacerEventDispatcher.TriggerEvent (this, RacerAttributesEventDispatcher.EventTypes.ACTION_DENIED);
		}
	}	

	public void TriggerPickupUsedEvent(int index, string pickupName)
	{
		// The keys "Index" and "Name" carry the two arguments to listeners.
		Hashtable table = new Hashtable();
		table.Add("Index", index);
		table.Add("Name", pickupName);

		RacerEventDispatcher.TriggerEvent(this, RacerAttributesEventDispatcher.EventTypes.PICKUP_USED, new ActionEventArgs(table));
	}

	public void TriggerPickupsChangedEvent()
	{
		RacerEventDispatcher.TriggerEvent(this, RacerAttributesEventDispatcher.EventTypes.PICKUPS_CHANGED);
	}
}
