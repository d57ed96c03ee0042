/*
 * Central racer component that caches the racer's parts in Awake, wires modifier events in Start,
 * and turns Unity collision callbacks into damage and into effect events sent through the shared
 * racer attribute dispatcher. Activate and Deactivate switch the object's MonoBehaviours and
 * colliders on or off and reset RacerComponents, while Die, Respawn and MoveTo move the racer
 * between racing, wreck and respawned states. Scrape damage is summed in OnCollisionStay and
 * applied in the next Update, which also mirrors the cooling system's overheat state onto the
 * booster and weapons. Damage goes to the shield first when it is enabled and energy remains, and
 * only the leftover reaches armor.
 */
using UnityEngine;
using LORVOLIA.GameIndependent.Shared.EventSystem;
using LORVOLIA.GameIndependent.Shared.DataMapping;
using System.Collections;
using QRCModuleInterface;
using QRCModuleInterface.RacerModifiers;
using QRCModuleInterface.Racer;
using LORVOLIA.GameIndependent.Shared.Utility;


/// <summary>
/// The bike class. Central bike class that simplifies access to different bike components that are shared with other classes.
/// </summary>
public class RacerBase : ARacerBase
{
#region constants
    /// <summary>
    /// Speed below which body slams are registered
    /// </summary>
    private const float scrapeLowerSpeed = 13.9f; //50 kph
#endregion


#region attributes
	/// <summary>
	/// If <c>true</c>, kill GO
	/// </summary>
	public bool DIE = false;

	/// <summary>
	/// If <c>true</c>, weapons are automatically triggered
	/// </summary>
	private bool isAutoFiring = false;

    /// <summary>
    /// Last state of weapons blocked due to overheat
    /// </summary>
	private bool lastHeatBlock = false;
	
	///last system time for updating auto firing
	private double lastAutoFireUpdate = -1;


    /// <summary>
    /// If <c>true</c>, racer is inactive and waiting for respawn.
    /// </summary>
    private bool waitForRespawn;

    /// <summary>
    /// Keeps track of last shooting denied to control TriggerActionDenied events.
    /// </summary>
	private bool lastShotDenied;


    /// <summary>
    /// Bit mask of the track layers plus the Default layer, built in Start; contacts with objects
    /// on these layers deal no impact or scrape damage and raise no impact or scrape effect events.
    /// </summary>
    private int collisionIgnoreLayers;

    /// <summary>
    /// Ship configuration information.
    /// </summary>
	private QRCModuleInterface.IShipConfigInfo configInfo;
    
    /// <summary>
    /// Added as a new component in Awake; FirePickup starts it shooting and the PickupWeapon
    /// property exposes it.
    /// </summary>
    private PickupWeapon pickupWeapon;

    /// <summary>
    /// Cached in Awake; OnCollisionStay raises scrape effects only when this exists and its
    /// firewall is not active.
    /// </summary>
    private RacerVisualEffects racerVisFX;

    /// <summary>
    /// Scrape damage summed over OnCollisionStay calls, applied as one hit and then cleared in the
    /// next Update.
    /// </summary>
    private float OnStayScrapeDamage = 0;

    /// <summary>
    /// Time.time after which Update turns off the on-stay shield and armor effects; 0 means nothing
    /// is pending. Each fast scrape sets it 0.5 s ahead and OnCollisionExit clears it.
    /// </summary>
    private float soundOff;
#endregion

    
#region methods
	
	/// <summary>
	/// Fires the pickup.
	/// </summary>
	public void FirePickup() 
	{
		if ( pickupWeapon != null )
		{
			pickupWeapon.SetShooting(true);
		}
	}

    public override QRCModuleInterface.Racer.IPickupWeapon PickupWeapon 
    {
        get { return pickupWeapon; }
    }
	
	/// <summary>
	/// Activate the racer for a new game
	/// </summary>
    public override void Activate(IGameModeInfo gameModeInfo)
    {
        base.Activate(gameModeInfo);
        //activate rigidbody
        rigidbody.isKinematic = false;

        //activate all MonoBehaviours
        MonoBehaviour[] comps = GetComponents<MonoBehaviour>();

        // Every MonoBehaviour on the object, this one included, is enabled except RacerInputs, and
        // RacerComponents are reset before that.
        foreach (MonoBehaviour comp in comps)
        {
            RacerComponent rcomp = comp as RacerComponent;
            if (rcomp != null)
            {
                rcomp.Reset();
            }
            //do not enable racer input since it's not attached for remote racers
            if (comp.GetType() == typeof(RacerInputs))
            {
                continue;
            }

            comp.enabled = true;
        }

        //activate all Colliders
        Collider[] cols = GetComponents<Collider>();

        foreach (Collider col in cols)
        {
            col.enabled = true;
        }


        //turn on racer effect
        RacerVisualEffects racerEffects = gameObject.GetComponent<RacerVisualEffects>();
        if (racerEffects != null)
        {
            racerEffects.SetThrusterParticleDisplay(true);
            racerEffects.Init();
        }

        // Raised last, once parts, colliders and effects are active.
        TriggerStateEvent(true);
    }
	
	/// <summary>
	/// Deactivate the racer after a game has ended
	/// </summary>
	public override void Deactivate()
	{
		base.Deactivate();
		
		//cancle any auto pilot if exist
		QRCModuleInterface.Ai.AAutopilot ap = GetComponent<QRCModuleInterface.Ai.AAutopilot>();
		// Unity's object-to-bool conversion is false for a missing or destroyed autopilot.
		if(ap) {
			ap.TurnOff();
		}
		
		RemoveAllModifiers();
		SetupDirection( TrackDirection.NONE );

		//deactivate all MonoBehaviours
        MonoBehaviour[] comps = GetComponents<MonoBehaviour>();

        foreach (MonoBehaviour comp in comps)
        {
            //must unregister from game event dispatchers
            RacerComponent rcomp = comp as RacerComponent;
            if (rcomp != null)
            {
                rcomp.Reset();
            }
            // Unlike Activate, this also disables RacerInputs and RacerBase itself, so their
            // Update and LateUpdate stop until Activate re-enables them.
            comp.enabled = false;
        }

		//deactivate all Colliders
		Collider[] cols = GetComponents<Collider>();
		foreach ( Collider col in cols )
		{
			col.enabled = false;
		}
		
		//bike state reset:
		GravitationMechanics.enabled = false;
        GravitationMechanics.Body.localRotation = Quaternion.identity;

		//turn off racer effect
		RacerVisualEffects racerEffects = gameObject.GetComponent<RacerVisualEffects>();
		if ( racerEffects != null )
		{
			racerEffects.SetThrusterParticleDisplay(false);
			racerEffects.UpdateDamageEffects(Armor.CurrentArmor);
            racerEffects.SetBodySlamEnabled(false);
            // Every PadType value's effect is switched off, whichever were active.
            foreach (TriggerVisualEffects.PadType type in System.Enum.GetValues(typeof(TriggerVisualEffects.PadType)))
            {
                racerEffects.DeactivatePadEffect(type, true);
            }
		}
		ResetThrusterEffects();

        // A RacerInputs component must exist; its control adapter is zeroed and its input adapter
        // detached.
        RacerInputs inputs = GetComponent<RacerInputs>();
        inputs.ControlAdapter.Reset();
        inputs.InputAdapter = null;

		//physics
		rigidbody.velocity = Vector3.zero;
		rigidbody.angularVelocity = Vector3.zero;
		// Velocities are zeroed before the body turns kinematic, then both rigidbody and transform
		// go to the origin with no rotation.
		rigidbody.isKinematic = true;

		rigidbody.rotation = Quaternion.identity;
		transform.position = Vector3.zero;
		transform.rotation = Quaternion.identity;

        TriggerStateEvent(false);
	}


	public void SetFirePrimaryWeapons( bool state ) 
	{
		// Acts only when main weapons exist and the first one's shooting state differs from the
		// request, so repeating the same state does nothing.
		if ( MainWeapons.Length > 0 && MainWeapons[0].IsShooting != state )
		{
			bool hasEnabledWeapon = false;
            foreach (AWeapon w in MainWeapons)
            {
				w.SetShooting(state);
				hasEnabledWeapon |= w.IsEnabled;				
            }
			
			// The denied event fires only on the first state change in a row that finds no enabled
			// weapon; lastShotDenied suppresses repeats until an enabled weapon is found again.
			if ( ! hasEnabledWeapon && ! lastShotDenied )
			{
				TriggerActionDeniedEvent();
			}
			else
			{
				// With at least one enabled weapon, pending shotgun pellets are set to ignore each
				// other.
				SetupPelletCollision();
			}
			
			lastShotDenied = ! hasEnabledWeapon;
		}
	}

    /// <summary>
    /// The quirks of the ship.
    /// </summary>
    public override QRCModuleInterface.IShipConfigInfo ShipInfo
    {
        get
        {
            return configInfo;
        }
    }

    /// <summary>
    /// Own mass plus armor mass when armor exists; e.g. Mass 800 and armor 200 give 1000.
    /// </summary>
    public override float CompleteMass
    {
        get
        {
            return Armor != null ? Mass + Armor.Mass : Mass;
        }
    }

    public override Racer Machine
    {
        get
        {
            throw new System.NotImplementedException("obsolete");
        }
    }

    /// <summary>
    /// Stores the value ShipInfo returns; Respawn reads its BodyID for the full reset.
    /// </summary>
    public void SetShipInfo(QRCModuleInterface.IShipConfigInfo info)
    {
        configInfo = info;
    }

#endregion



#region events
	
	/// <summary>
	/// Awake this instance.
	/// </summary>
	void Awake()
	{
        // Each part is looked up once and may be null; Booster, Shield, DashMechanics and
        // CoolingSystem are null-checked where used, while Engine and GravitationMechanics are
        // used without checks, so those must exist.
        GravitationMechanics = GetComponent<AGravitationMechanics>();
        DashMechanics = GetComponent<ADashMechanics>();
        Aerodynamics = GetComponent<AAeroDynamics>();
        Engine = GetComponent<AEngine>();
        CoolingSystem = GetComponent<ACoolingSystemPart>();
        Armor = GetComponent<ARacerArmor>();
        Shield = GetComponent<ARacerShield>();
        Booster = GetComponent<ABoosterPart>();
        Pickups = GetComponent<ARacerPickups>();
        Logger = GetComponent<RacerLogger>();
        checkPointSystem = GetComponent<CheckpointSystem>();
        racerVisFX = GetComponent<RacerVisualEffects>();

        // A fresh PickupWeapon component is added rather than looked up.
        pickupWeapon = gameObject.AddComponent<PickupWeapon>();

		//initialize modifier list
		Modifiers = new ModifierList();

        RacerEventDispatcher = Game.Instance.CentralDispatcher.RacerAttrEventDispatcher;
	}
	

	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start()
	{
		rigidbody.mass = Armor!=null ? Mass + Armor.Mass : Mass; //must be set on starting, otherwise it might scale earlier
		
        // Unsubscribing first keeps one handler each although Start runs both from OnEnable and
        // from Unity; removing a handler that was never added is harmless for C# events.
        Modifiers.ModifierAdded -= HandleModifierAdded;
        Modifiers.ModifierRemoved -= HandleModifierRemoved;
        Modifiers.ModifierUpdated -= HandleModifierUpdated;

        Modifiers.ModifierAdded += HandleModifierAdded;
        Modifiers.ModifierRemoved += HandleModifierRemoved;
        Modifiers.ModifierUpdated += HandleModifierUpdated;


        Properties = GetComponent<RacerProperties>();

		// Pending pellets are dropped on every start.
		shotgunPellets.Clear();
		// Each layer name sets one bit, e.g. layer 8 sets 1 << 8 = 256; a missing name gives -1,
		// and C# masks the shift count to 31, setting the top bit.
		collisionIgnoreLayers = 1 << LayerMask.NameToLayer("Track") |
                                1 << LayerMask.NameToLayer("TrackShell") |
                                1 << LayerMask.NameToLayer("TrackBackward") |
                                1 << LayerMask.NameToLayer("TrackForward");

        //add invisible layers that do NOT model the track
        collisionIgnoreLayers |= (1 << (LayerMask.NameToLayer("Default") & 0x1f) );
    }
	

    /// <summary>
    /// Update this instance.
    /// </summary>
    void Update()
    {
		Debug.DrawRay(transform.position-transform.right*100, transform.forward*200);
		Debug.DrawRay(transform.position+transform.right*100, transform.forward*200);

        // Applies the scrape damage gathered since the last frame as a single hit with shield
        // multiplier 1.
        if (OnStayScrapeDamage != 0)
        {
            ApplyDamage(OnStayScrapeDamage, 1.0f, new DamageSource("scrape"));
            OnStayScrapeDamage = 0;
        }

        // Once the time set by a scrape has passed, one hashtable with Enabled false turns off
        // both on-stay effects.
        if (soundOff != 0 && soundOff < Time.time)
        {
            soundOff = 0;
            System.Collections.Hashtable hash = new System.Collections.Hashtable();
            hash.Add("Enabled", false);
            RacerEventDispatcher.TriggerEvent(this, RacerAttributesEventDispatcher.EventTypes.SHIELD_DAMAGE_EFFECT_ONSTAY, new ActionEventArgs(hash));
            RacerEventDispatcher.TriggerEvent(this, RacerAttributesEventDispatcher.EventTypes.ARMOR_DAMAGE_EFFECT_ONSTAY, new ActionEventArgs(hash));
        }

        // Runs only when the overheat state changed since the last frame; e.g. going from false to
        // true disables the booster and every weapon, and cooling down re-enables them.
        if (CoolingSystem != null && lastHeatBlock != CoolingSystem.IsOverHeated)
        {
            if (Booster != null)
            {
                Booster.enabled = !CoolingSystem.IsOverHeated;
            }
            foreach (AWeapon weapon in Weapons)
            {
                weapon.enabled = !CoolingSystem.IsOverHeated;

            }
            lastHeatBlock = CoolingSystem.IsOverHeated;

        }
        
		
		// Expired modifiers are checked once per frame here.
		Modifiers.CheckForExpired();
    }
	

	/// <summary>
	/// Lates the update.
	/// </summary>
	void LateUpdate()
	{
		// Setting DIE from outside kills the racer at frame end with a null damage source; the
		// flag is cleared first so it fires once.
		if ( DIE )
		{
			DIE = false;
			Die(null);	
		}
	}
	
	
	/// <summary>
	/// Raises the collision enter event.
	/// </summary>
	/// <param name="other">Other.</param>
	void OnCollisionEnter(Collision other)
	{
		float body_dmg = 0;
        // Bullets cause neither impact damage nor dash handling here, but can still raise the
        // effect events below when their layer is not ignored.
        if (other.gameObject.tag != "Bullet")
        {

            Vector3 avgColNormal = CalculateCollisionNormal(other);
            if ((collisionIgnoreLayers & 1 << other.gameObject.layer) == 0)
            {
                Vector3 otherVelo = Vector3.zero;
                if (other.rigidbody != null)
                {
                    otherVelo = other.rigidbody.velocity;
                }

                // The engine's local speed vector is turned into world space so it can be compared
                // with the other body's world velocity.
                Vector3 attackDir = transform.TransformDirection(Engine.CurrentSpeedVector);
                
                // Negative dot product of the averaged contact normal with the relative velocity
                // direction: moving straight against the normal gives 1, a glancing contact near
                // 0, and moving away a negative value that causes no damage.
                float dirVecWeightingNormal = -Vector3.Dot(avgColNormal, (attackDir-otherVelo).normalized);

                if (dirVecWeightingNormal > 0)
                {
                    // Damage scales with the total impact force, e.g. weight 0.5, impact force 400
                    // and modifier 0.1 give 20.
                    float normalForce = dirVecWeightingNormal * other.impactForceSum.magnitude;
                    body_dmg = normalForce * collisionDamageModifier;
                }
            }

            //update armor
            if (body_dmg > 0)
            {
                ApplyDamage(body_dmg, 1.0f, new DamageSource("collide"));
            }

            //apply dash
            if (DashMechanics != null && DashMechanics.DashDirection != 0)
            {
                // A dashing racer lets the dash mechanics react to the contact normal even when no
                // damage was dealt.
                DashMechanics.HandleCollision(avgColNormal);
            }
        }
		//publish collision event so that other components can react
        if ((collisionIgnoreLayers & 1 << other.gameObject.layer) == 0)
        {
            // With a shield up and energy left only the shield impact effect fires; otherwise the
            // armor impact effect carries the surface material name, the collision and the
            // computed damage, which is 0 for bullets and glancing hits.
            if (Shield != null && Shield.enabled && Engine.CurrentEnergy > 0)
            {
                RacerEventDispatcher.TriggerEvent(this, RacerAttributesEventDispatcher.EventTypes.SHIELD_DAMAGE_EFFECT_IMPACT);
            }
            else
            {
                Hashtable hash = new Hashtable();
                hash.Add("Source", other.collider.material.name);
                hash.Add("Collision", other);
                hash.Add("Damage", body_dmg);

                RacerEventDispatcher.TriggerEvent(this, RacerAttributesEventDispatcher.EventTypes.ARMOR_DAMAGE_EFFECT_IMPACT, new ActionEventArgs(hash));
            }
        }
	}
	
	/// <summary>
	/// Raises the collision stay event.
	/// </summary>
	/// <param name="other">Other.</param>
	void OnCollisionStay(Collision other)
	{
        if ((collisionIgnoreLayers & 1 << other.gameObject.layer) == 0)
        {
            // Both hashtables start disabled, so listeners switch effects off when the scrape is
            // too slow, the firewall is active or the visual effects component is missing.
            Hashtable hashEffectBreak = new Hashtable();
            Hashtable hashEffectOff = new Hashtable();
            hashEffectBreak.Add("Enabled", false);
            hashEffectOff.Add("Enabled", false);

            if (racerVisFX != null && !racerVisFX.IsFirewallActive())
            {
                if (Engine.CurrentSpeed > scrapeLowerSpeed)
                {
                    // Keeps the effects alive half a second past the latest fast scraping frame;
                    // Update switches them off after that.
                    soundOff = Time.time + 0.5f;
                    // Only one effect is enabled: the shield one while it is up with energy,
                    // otherwise the armor one, which also gets the collision.
                    if (Shield != null && Shield.enabled && Engine.CurrentEnergy > 0)
                    {
                        hashEffectOff["Enabled"] = true;
                    }
                    else
                    {
                        hashEffectBreak["Enabled"] = true;
                        hashEffectBreak.Add("Collision", other);
                    }
                }

            }

            
            RacerEventDispatcher.TriggerEvent(this, RacerAttributesEventDispatcher.EventTypes.ARMOR_DAMAGE_EFFECT_ONSTAY, new ActionEventArgs(hashEffectBreak));
            RacerEventDispatcher.TriggerEvent(this, RacerAttributesEventDispatcher.EventTypes.SHIELD_DAMAGE_EFFECT_ONSTAY, new ActionEventArgs(hashEffectOff));
        }




        if ((collisionIgnoreLayers & 1 << other.gameObject.layer) == 0)
        {
            if (Engine.CurrentSpeed > scrapeLowerSpeed)
            {
                // Top gear speed sets the scale: the rate grows linearly from 0 at
                // scrapeLowerSpeed to scrapeDamagePerSecond at top speed and is not clamped above
                // it.
                float higherSpeed = Engine.GearSpeeds[Engine.GearSpeeds.Length - 1];

                // E.g. top speed 100 and current 56.95 give (56.95 - 13.9) / (100 - 13.9) = 0.5;
                // with scrapeDamagePerSecond 20 and a 0.02 s frame this adds 0.2 times the damage
                // modifier.
                float ratio = (Engine.CurrentSpeed - scrapeLowerSpeed) / (higherSpeed - scrapeLowerSpeed);
                ratio *= scrapeDamagePerSecond * Time.deltaTime;

                OnStayScrapeDamage += ratio * collisionDamageModifier;
            }
        }
        // Dash collisions are handled on every contact frame, whatever the layer.
        if (DashMechanics != null && DashMechanics.DashDirection != 0)
        {
            Vector3 avgColNormal = CalculateCollisionNormal(other);
            DashMechanics.HandleCollision(avgColNormal);
        }
	}
    

	/// <summary>
	/// Raises the collision exit event.
	/// </summary>
	/// <param name="other">Other.</param>
	void OnCollisionExit(Collision other)
	{
        // Leaving a non-ignored collider cancels the pending switch-off and turns both on-stay
        // effects off at once.
        if ((collisionIgnoreLayers & 1 << other.gameObject.layer) == 0)
        {
            soundOff = 0;
            Hashtable hashEffectBreak = new Hashtable();
            Hashtable hashEffectOff = new Hashtable();
            hashEffectBreak.Add("Enabled", false);
            hashEffectOff.Add("Enabled", false);
            RacerEventDispatcher.TriggerEvent(this, RacerAttributesEventDispatcher.EventTypes.ARMOR_DAMAGE_EFFECT_ONSTAY, new ActionEventArgs(hashEffectBreak));
            RacerEventDispatcher.TriggerEvent(this, RacerAttributesEventDispatcher.EventTypes.SHIELD_DAMAGE_EFFECT_ONSTAY, new ActionEventArgs(hashEffectOff));
        }
	}

	/// <summary>
	/// Re-runs Start on every enable, so mass, modifier subscriptions, pellets and the layer mask
	/// are set again after Deactivate and Activate toggle this component.
	/// </summary>
	void OnEnable()
	{
		Start();
	}

	#endregion

		
	
	#region methods
	

    /// <summary>
    /// Makes every pair of pellets ignore each other's collisions, visiting each pair in both
    /// orders, then empties the list so a batch is handled once; null pellets are skipped and
    /// inactive ones are never used as the second of a pair.
    /// </summary>
    public void SetupPelletCollision()
    {
        if (shotgunPellets.Count > 0)
        {
            foreach (GameObject pellet1 in shotgunPellets)
            {
                if (pellet1 != null)
                {
                    foreach (GameObject pellet2 in shotgunPellets)
                    {
                        if (pellet2 != null && pellet2.active && pellet2 != pellet1)
                        {
                            Physics.IgnoreCollision(pellet1.collider, pellet2.collider, true);
                        }

                    }

                }
                
            }
            shotgunPellets.Clear();
        }
    }



    /// <summary>
    /// Sums the contact normals and normalizes; e.g. (0,1,0) and (1,0,0) give about (0.71,0.71,0).
    /// With no contacts or normals that cancel, Normalize leaves the zero vector.
    /// </summary>
    private Vector3 CalculateCollisionNormal(Collision other)
    {
        Vector3 avgColNormal = Vector3.zero;
        foreach (ContactPoint p in other.contacts)
        {
            avgColNormal += p.normal;
        }
        avgColNormal.Normalize();
        
        return avgColNormal;
    }


    /// <summary>
    /// The modifier's integer type is cast straight to the event type, so modifier type numbers
    /// must match RacerAttributesEventDispatcher.EventTypes values; a null modifier gives -1, and
    /// Duration is added only when it is not -1.
    /// </summary>
    private void ModifierChanged(ARacerModifier modifier, bool activation)
    {
        int modifierType = -1;
        float duration = -1f;
        if (modifier != null)
        {
            modifierType = modifier.GetModifierTypeAsInt();
            duration = modifier.GetModifierDuration();
        }

        Hashtable hash = new Hashtable();
        hash.Add("Enabled", activation);
        if (duration != -1f)
        {
            hash.Add("Duration", duration);
        }

        RacerEventDispatcher.TriggerEvent(this, (RacerAttributesEventDispatcher.EventTypes)modifierType, new ActionEventArgs(hash));
    }

    private void HandleModifierAdded(object sender, ModifierListChangedEventArgs e)
    {
        ModifierChanged(e.Modifier, true);
    }

    private void HandleModifierRemoved(object sender, ModifierListChangedEventArgs e)
    {
        ModifierChanged(e.Modifier, false);
    }

    /// <summary>
    /// Updates are reported with Enabled true, like additions.
    /// </summary>
    private void HandleModifierUpdated(object sender, ModifierListChangedEventArgs e)
    {
        ModifierChanged(e.Modifier, true);
    }

    /// <summary>
    /// The shield takes the hit first when present, enabled and energy is above 0, and only what it
    /// reports as left over reaches armor; shieldMultiplier is passed to the shield only.
    /// </summary>
    public override void ApplyDamage(float damageValue, float shieldMultiplier, IDamageSource source)
    {
        if (Shield != null && Shield.enabled && Engine.CurrentEnergy > 0)
        {
            float remainingDamage = 0;
            RaiseDamageShield(damageValue, shieldMultiplier, out remainingDamage, source);
            if (remainingDamage > 0)
            {
                RaiseDamageArmor(remainingDamage, source);
            }
        }
        else
        {
            RaiseDamageArmor(damageValue, source);
        }
    }

    private void RemoveAllModifiers()
    {
        Modifiers.Clear();
    }

    /// <summary>
    /// Keeps at most one invulnerability modifier: an existing one gets its duration extended and
    /// its blinking replaced instead of a second being added.
    /// </summary>
    public void AddInvulnerableModifier(float duration, bool visibleBlinking)
    {
        InvulnerableModifier modifier = Modifiers.GetModifier<InvulnerableModifier>();
        if (modifier != null)
        {
            modifier.ExtendDuration(duration);
            modifier.Visible = visibleBlinking;
            return;
        }

        modifier = new InvulnerableModifier(this, duration, visibleBlinking);
        Modifiers.Add(modifier);
    }

    public override void StartInvulnerability()
    {
        IsInvulnerable = true;
    }

    public override void StopInvulnerability()
    {
        IsInvulnerable = false;
    }

    /// <summary>
    /// Kills the racer and lets the wreck tumble.
    /// </summary>
    public override void Die(IDamageSource source)
    {
        StartInvulnerability();
        RemoveAllPickups();
        RemoveAllModifiers();
        CoolingSystem.Reset();
        Armor.CurrentArmor = 0;
        quirk.OnDeathExplosion(this);

        // With hover and engine disabled, the wreck falls under Unity gravity with heavy drag and
        // free rotation.
        GravitationMechanics.enabled = false;
        Engine.enabled = false;

        rigidbody.useGravity = true;
        rigidbody.drag = 3f;
        rigidbody.angularDrag = 0.3f;
        rigidbody.constraints = RigidbodyConstraints.None;
        // Spin follows the last steering input about the forward-plus-right axis; e.g. steering
        // 0.5 gives a torque vector of (forward + right) times 1, and no steering gives none.
        rigidbody.AddTorque((transform.forward.normalized + transform.right.normalized) * Engine.CurrentSteerInput * 2f, ForceMode.VelocityChange);

        LocalDeathEffects(source);
    }

    private void LocalDeathEffects(IDamageSource source)
    {
        if (Game.Instance.SoundEffectManager != null)
        {
            Game.Instance.SoundEffectManager.ClearAllFilterEffects();
        }

        CreateExplosion(quirk.GetDeathExplosionId());

        // The loaded handler is attached before Load starts.
        GameObjectLoader fireLoader = new GameObjectLoader(160003, transform.position, transform.rotation);
        fireLoader.GameObjectLoaded += HandleFireLoaderGameObjectLoaded;
        fireLoader.Load();

        //wrecks no longer collide with other racers
        GameObject[] racers = GameObject.FindGameObjectsWithTag("Racer");
        foreach (GameObject racerObject in racers)
        {
            if (racerObject != gameObject)
            {
                LORVOLIAGameObject.IgnoreCollision(racerObject, gameObject, true);
            }
        }

        // RACER_DEAD listeners get the damage source under the key source, which is null when the
        // DIE flag caused the death.
        Hashtable hash = new Hashtable();
        hash.Add("source", source);
        TriggerRacerEvent(RacerAttributesEventDispatcher.EventTypes.RACER_DEAD, hash);
    }

    public override int PlayerId
    {
        get
        {
            throw new System.NotImplementedException("obsolete");
        }
    }

    /// <summary>
    /// Puts the racer back on the track.
    /// </summary>
    public override void Respawn(Vector3 position, Quaternion direction, bool resetRacer, float invulnerabilityDuration)
    {
        // Repulsor hover forces are cleared on every respawn, with or without reset.
        foreach (GravRepulsor repulsor in GravitationMechanics.Repulsors)
        {
            repulsor.ResetHoverForces();
        }

        // resetRacer chooses a full reset of modifiers, components, energy and armor; without it
        // only the gravitation mechanics are reset.
        if (resetRacer)
        {
            RemoveAllModifiers();
        }

        MoveTo(position, direction);
        StopInvulnerability();

        if (resetRacer)
        {
            foreach (RacerComponent comp in GetComponents<RacerComponent>())
            {
                // The checkpoint system is left out of the reset and keeps its state.
                if (comp == checkPointSystem)
                {
                    continue;
                }
                comp.Reset();
            }

            Ships_DataMap shipData = LORVOLIA.GameIndependent.Shared.DataMapping.DataMapping.Instance.GetAssetDataMappingForID(ShipInfo.BodyID) as Ships_DataMap;
            // Energy is set to a fraction of the pool by changing it by the difference, e.g. pool
            // 100, factor 0.6 and current 20 give +40; armor is set likewise and truncated, e.g.
            // max 150 at 0.5 gives 75.
            float energyChange = Engine.energyPool * shipData.GetRespawnShieldPercent() - Engine.CurrentEnergy;
            Engine.ChangeEnergy(energyChange);
            Armor.CurrentArmor = (int)(Armor.MaxArmor * shipData.GetRespawnArmorPercent());
        }
        else
        {
            GravitationMechanics.Reset();
        }

        // Restores collisions with every other racer in the game mode, which LocalDeathEffects
        // turned off.
        foreach (IRacerBase otherRacer in GameModeInfo.GetSortedRacers())
        {
            if (otherRacer != this)
            {
                LORVOLIAGameObject.IgnoreCollision(otherRacer.UnityObject, gameObject, false);
            }
        }

        Engine.enabled = true;
        GravitationMechanics.enabled = true;

        // Adds a forward push of 40% of top gear speed to the velocity left after MoveTo, e.g. top
        // speed 100 adds 40.
        rigidbody.velocity += transform.forward * Engine.GearSpeeds[Engine.GearSpeeds.Length - 1] * 0.4f;

        // Added after StopInvulnerability, so a zero or negative duration leaves the racer
        // vulnerable.
        if (invulnerabilityDuration > 0)
        {
            AddInvulnerableModifier(invulnerabilityDuration, true);
        }

        TriggerRacerEvent(RacerAttributesEventDispatcher.EventTypes.RACER_RESPAWNED, null);
    }

    /// <summary>
    /// Overload for the concrete ShipConfigInfo, stored in the same field.
    /// </summary>
    public void SetShipInfo(ShipConfigInfo info)
    {
        configInfo = info;
    }

    /// <summary>
    /// Thruster particles are hidden during the move and shown again afterwards.
    /// </summary>
    public override void MoveTo(Vector3 pos, Quaternion rot)
    {
        RacerVisualEffects racerEffects = gameObject.GetComponent<RacerVisualEffects>();
        if (racerEffects != null)
        {
            racerEffects.SetThrusterParticleDisplay(false);
        }

        base.MoveTo(pos, rot);

        if (racerEffects != null)
        {
            racerEffects.SetThrusterParticleDisplay(true);
        }
    }

    private void TriggerStateEvent(bool nowEnabled)
    {
        Hashtable hash = new Hashtable();
        hash.Add("Enabled", nowEnabled);
        TriggerRacerEvent(RacerAttributesEventDispatcher.EventTypes.CHANGE_STATE, hash);
    }

    /// <summary>
    /// Looks for children ParticleTail1 to ParticleTail4 under the root; missing tails are skipped,
    /// and each one found must carry a ThrusterEffect.
    /// </summary>
    private void ResetThrusterEffects()
    {
        for (int tail = 1; tail <= 4; tail++)
        {
            GameObject tailObject = LORVOLIAGameObject.FindChildObject(UnityObject.transform.root.gameObject, "ParticleTail" + tail, true);
            if (tailObject != null)
            {
                ThrusterEffect thruster = tailObject.GetComponent<ThrusterEffect>();
                thruster.SetBoost(false, 0.05f);
            }
        }
    }
	

	#endregion
	
}
