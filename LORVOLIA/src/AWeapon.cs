using UnityEngine;
using System.Collections;

using LORVOLIA.GameIndependent.Shared.EventSystem;

using LORVOLIA.GameIndependent.Shared.DebugLog;

using QRCModuleInterface.Racer;
/// <summary>
/// Abstract weapon.
/// Waits for cooldown between two consecutive shots.
/// 
/// AWeapon is a <see cref="RacerComponent"/> So it is inactive before
/// next round and will be (de-)activated via SetActive.
/// 
/// </summary>
public abstract class AWeapon : RacerComponent, IRacerWeapon
{
    /// <summary>
    /// Indicates if this is the main weapon of the racer (thus, if it has heat and is affected by modifiers)
    /// </summary>
    public bool isMainWeapon;
    
    /// <summary>
    /// Collider of the parent of this weapon.
    /// </summary>
    public Collider ParentCollider;

    /// <summary>
    /// Heat per shot. Only used for maiweapon.
    /// </summary>
    public float heatPerShot;

    public ProjectileProperties projectileProps;
    
    #region Private Variables
    
    /// <summary>
    /// Direction of the track this weapons slot lies in.
    /// </summary>
    protected TrackDirection direction;

    /// <summary>
    /// The last time the weapon was fired.
    /// </summary>
    protected double lastShot;

    private ProjectileAudioEventTrigger audioTrigger;

    private Transform muzzleTransform;
    public MuzzleFlash MuzzleFlash;
    
    #endregion

    /// <summary>
    /// This method shall be implemented by the concrete weapons to actuall spawn the projectile(s) to whatever
    /// direction is appropriate for the weapon.
    /// </summary>
    protected abstract void CreateProjectiles();

    /// <summary>
    /// By default the bullet script is attached to spawned projectiles; concrete weapons can assign
    /// another factory.
    /// </summary>
    public AbstractProjectile.AddProjectileTypeHandler AddProjectileScript = Projectile_Bullet.AddProjectileType;
    public int maxAmmunition = -1;
    public float shootingDelay = 1.0f;
    private int weaponPlayerTargetID = -1;
    
    public event QRCModuleInterface.RacerModifiers.BoolModHandler ModifyCanShoot;

    /// <summary>
    /// Gets or sets the weapon ID which is the same as the godChoice value.
    /// </summary>
    /// <value>
    /// The weapon ID which is the same as the godChoice value.
    /// </value>
    public virtual int ID { get; set; }
    

    /// <summary>
    /// Returns if the ship has started the shoot procedure.
    /// The weapon could still be in shooting delay.
    /// </summary>
    /// <value>
    /// True if the weapon has started the shoot procedure.
    /// </value>
    public virtual bool IsShooting { get; protected set; }

    public Transform MuzzleTransform
    {
        get
        {
            return muzzleTransform;
        }
        set
        {
            muzzleTransform = value;
            if (muzzleTransform != null)
            {
                audioTrigger = muzzleTransform.GetComponent<ProjectileAudioEventTrigger>();
                if (audioTrigger == null)
                {
                    // This ensures the muzzle always has an audio trigger, set to fire on SPAWNED.
                    audioTrigger = muzzleTransform.gameObject.AddComponent<ProjectileAudioEventTrigger>();
                }
                audioTrigger.inspTrigger = ProjectileAudioEventTrigger.TriggerCondition.SPAWNED;
            }
        }
    }

    /// <summary>
    /// Gets a value indicating whether this instance is enabled.
    /// </summary>
    /// <value>
    /// <c>true</c> if this instance is enabled; otherwise, <c>false</c>.
    /// </value>
    public virtual bool IsEnabled
    {
        get
        {
            // A missing muzzle disables the weapon; the ModifyCanShoot handlers can still veto the
            // result.
            if (!enabled || Racer.IsDead || muzzleTransform == null)
                return false;
            bool state = true;
            CallModifyCanShoot(ref state);
            return state;
        }
    }

    /// <summary>
    /// The slot at which this weapon is mounted.
    /// Controls spawn location and direction of the projectiles.
    /// </summary>
    /// <value>
    /// The slot transform.
    /// </value>
    public virtual Transform SlotTransform { get; set; }
    

    public override void Reset()
    {
        base.Reset();
        IsShooting = false;
    }

    protected void ThrowContinuousFireEvent(bool state)
    {
        // Only the first main weapon reports continuous fire, so the event is raised once per
        // racer.
        if (Racer.MainWeapons.Length > 0 && this == Racer.MainWeapons[0])
        {
            bool enable = state;
            Hashtable eventArgs = new Hashtable();
            eventArgs.Add("Enabled", enable);
            Racer.TriggerRacerEvent(
                RacerAttributesEventDispatcher.EventTypes.AUTOFIRE_CHANGED, eventArgs);
        }
    }
    

    /// <summary>
    /// Gets set as the forward direction of the track around the spawn position of this missile weapon.
    /// </summary>
    public void SetupDirection(TrackDirection direction)
    {
        this.direction = direction;
    }

    /// <summary>
    /// Copies all the information provided into projectileProps struct.
    /// </summary>
    /// <param name='pwdm'>
    /// Pwdm.
    /// </param>
    /// <param name='pdm'>
    /// Pdm.
    /// </param>
    public void SetProjectileProperties(PrimaryWeapons_DataMap pwdm, Projectile_DataMap pdm)
    {
        projectileProps = new ProjectileProperties();
        projectileProps.templateID = pdm.GetTemplateID();
        projectileProps.damage = pwdm.GetDamage();
        projectileProps.shieldMultiplicator = pwdm.GetShieldMultiplicator();
        projectileProps.projectileSpeed = pwdm.GetProjectileSpeed();
        projectileProps.lifeTime = pwdm.GetLifeTime();
        projectileProps.splashRadius = pwdm.GetSplashRadius();
        projectileProps.mass = pwdm.GetMass();
        projectileProps.colliderRadius = pdm.GetProjectileRadius();
        projectileProps.impactID = pdm.GetImpactID();
        projectileProps.muzzleflashID = pdm.GetMuzzleFlash();
        projectileProps.spread = pwdm.GetSpread();
        projectileProps.numberOfProjectiles = pwdm.GetProjectileNumber();
    }
    
    #region Shoot
    /// <summary>
    /// Determine if the ship is able to start the shooting procedure.
    /// The weapon is allowed to start the procedure even if it is still waiting for it's cool down.
    /// </summary>
    /// <returns>
    /// True if the ship is able to start the shooting procedure.
    /// </returns>
    public virtual bool CanShoot()
    {
        // For example, with a delay of 1 and the last shot at 5.0, shooting is allowed again from
        // 6.0. IsShooting must first be cleared by SetShooting(false).
        return IsEnabled && !Racer.IsDead && !IsShooting &&
            lastShot + shootingDelay <= UnityNetworkTimer.MyTime;
    }
    
    /// <summary>
    /// Tries to start to begin the shoot procudure. 
    /// </summary>
    /// This tries to start the projectile spawn process.
    /// The weapon shoots every shootingDelay seconds.
    /// Possibly overridden by concrete weapons. For example charge weapons.
    /// <param name="state">if the weapon shoots or not.</param>
    /// <returns>True if it started to shoot.</returns>
    public virtual bool SetShooting(bool state)
    {
        if (state)
        {
            if (CanShoot())
            {
                Shoot();
                return true;
            }
            return false;
        }
        // Stopping always succeeds and releases IsShooting for the next shot.
        IsShooting = false;
        return true;
    }

    /// <summary>
    /// Actually fire the weapon. Specifics handled by CreateProjectiles()
    /// </summary>
    protected void Shoot()
    {
        IsShooting = true;
        // The shot time is taken before the projectiles are created, so CanShoot blocks another
        // shot within shootingDelay.
        lastShot = UnityNetworkTimer.MyTime;
        if (MuzzleFlash != null)
        {
            MuzzleFlash.PlayFX();
        }

        CreateProjectiles();     // call the weapon specific implementation
    }
    #endregion

    protected void CallModifyCanShoot(ref bool state)
    {
        if (ModifyCanShoot != null)
        {
            ModifyCanShoot(ref state);
        }
    }

    protected void PlayShotSound(GameObject bullet)
    {

        ProjectileAudioEventTrigger[] triggers = bullet.GetComponentsInChildren<ProjectileAudioEventTrigger>(true);

        foreach (ProjectileAudioEventTrigger trig in triggers)
        {
            if (trig.inspTrigger == ProjectileAudioEventTrigger.TriggerCondition.SPAWNED)
            {
                if (trig.playAtMuzzle)
                {
                    // The muzzle trigger borrows the projectile's event name so the sound plays at
                    // the muzzle; this overwrites the name from the previous shot.
                    audioTrigger._eventName = trig._eventName;
                    audioTrigger.DoTheAction(MuzzleTransform, ProjectileAudioEventTrigger.TriggerCondition.SPAWNED);
                }
                else
                {
                    trig.DoTheAction(MuzzleTransform, ProjectileAudioEventTrigger.TriggerCondition.SPAWNED);
                }
            }
        }
    }

    protected SphereCollider SetupProjectileSphereCollider(GameObject bullet)
    {
        SphereCollider sphereCollider = GameObjectTool.AddComponentIfNotAttached<SphereCollider>(bullet);
        sphereCollider.radius = projectileProps.colliderRadius;
        Rigidbody rb = GameObjectTool.AddComponentIfNotAttached<Rigidbody>(bullet);
        rb.freezeRotation = true;
        rb.mass = projectileProps.mass;
        rb.useGravity = false;
        // Continuous dynamic detection keeps fast projectiles from passing through thin colliders
        // between steps.
        rb.collisionDetectionMode = CollisionDetectionMode.ContinuousDynamic;

        return sphereCollider;
    }

    /// <summary>
    /// Checks if the projectile has to ignore collision with the race car that fired i. It is used when there is propertie set that the
    /// projectile can not collide with the owner.
    /// </summary>
    /// <param name="sphereCollider">Collider of the projectile</param>
    protected void SetupOwnerCollision(SphereCollider sphereCollider)
    {
        if (!projectileProps.selfColliding && sphereCollider != null && sphereCollider.enabled)
        {
            // This covers every collider under the firing racer's root, including the other weapon
            // parts.
            Collider[] colliders = transform.root.GetComponentsInChildren<Collider>();
            foreach (Collider collider in colliders)
            {
                Physics.IgnoreCollision(sphereCollider, collider, true);
            }
        }
    }
}
