/*
 * Homing projectile that slams into a racer. Init attaches ProjectileNavigation. SetupDirection
 * and SetupRacers cache the track direction and the racers, and both must run before
 * StartProjectile hands them to the navigation on the server, in training or standalone.
 * FixedUpdate detonates the projectile once its lifetime has passed. OnCollisionEnter ignores the
 * track, detonates on a track wall and, on contact with a racer through this projectile's
 * collider, takes that racer as target if there is none. At most every 0.1 s it then calls
 * BodySlamDetonate, which applies or extends a BodySlamModifier, deals damage, pushes the target
 * and drops it from navigation.
 */
using QRCModuleInterface.Racer;
using UnityEngine;

public class Projectile_BodySlam : AbstractProjectile
{
    //time [s] between two consecutive explosions per target
    private const double explosionCooldown = 0.1;
    
    public GameObject targetObject;
    public GameObject targetPlayer;
    public double spawnTime;

    private ProjectileNavigation projNav;
    private double lastExplosionTime;

    

    private TrackDirection direction;

    private IRacerBase[] racers;

    public override void StartProjectile()
    {
        if (!Game.Instance.IsClient || Game.Instance.IsTraining)
        {
            spawnTime = UnityNetworkTimer.MyTime;
            // Backdating by the cooldown lets the very first contact detonate at once.
            lastExplosionTime = spawnTime - explosionCooldown;

            projNav.SetupRace(racers, direction);
            projNav.Init(ownerRacer, this, true);
            projNav.TurnOn();

            //racers are no longer necessary, we can do memory gc
            racers = null;
        }
    }

    public override void Init(ProjectileProperties properties, IRacerWeapon source, IRacerBase ownerRacer)
    {
        base.Init(properties, source, ownerRacer);
        // An existing navigation component is reused rather than duplicated.
        projNav = GameObjectTool.AddComponentIfNotAttached<ProjectileNavigation>(gameObject);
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

    void FixedUpdate()
    {
        if (!Game.Instance.IsClient || Game.Instance.IsTraining)
        {
            // E.g. a spawn at 10.0 with a lifeTime of 3 detonates on the first physics step after
            // 13.0.
            if (UnityNetworkTimer.MyTime > spawnTime + properties.lifeTime)
            {
                projNav.TurnOff();
                Detonate(transform.position, null, true);
            }
        }
    }

    private void BodySlamDetonate(Vector3 center)
    {
        if (enabled)
        {
            IRacerBase targetPlayer = projNav.TargetRacer;
            // A FirewallModifier on the target blocks the whole effect, but the target is still
            // removed from navigation below.
            if (targetPlayer != null && !targetPlayer.ExternalModifiers.Contains(typeof(FirewallModifier)))
            {
                // Peers outside this condition do not apply the effect; they only send the
                // explosion call with the target machine owner's ID.
                if (Network.isServer || Game.Instance.IsStandalone || Game.Instance.IsTraining)
                {
                    // An existing BodySlamModifier is extended rather than a second one being
                    // stacked.
                    if (!ExtendExistingModifier(targetPlayer))
                    {
                        BodySlamModifier modifier = new BodySlamModifier(targetPlayer.ExternalGravMechanics, targetPlayer.ExternalEngine, 4.0f, 90.0f, 0.5f);
                        targetPlayer.ExternalModifiers.Add(modifier);
                    }

                    DoDamage();

                    //Calculate hit impact from 'explosion'
                    Transform targetTransform = projNav.TargetRacer.UnityObject.transform;
                    // The push is a fixed 10000 downward plus a backward part equal to the
                    // target's current acceleration force, applied at the target's centre.
                    Vector3 downwardForce = targetTransform.TransformDirection(-Vector3.up) * 10000;
                    Vector3 forwardForce = targetTransform.TransformDirection(-Vector3.forward) * targetPlayer.ExternalEngine.CurrentAccelerationForce;
                    targetTransform.rigidbody.AddForceAtPosition(downwardForce + forwardForce, targetTransform.position, ForceMode.Force);
                }
                else
                {
                    ARacerBase target = (ARacerBase)targetPlayer;
                    RPCCreateExplosion(transform.position, target.Machine.Owner.ID);
                }
            }
            // The target is dropped whether or not it was affected, so the navigation can pick
            // another one.
            projNav.RemoveCurrentTarget();            
        }
     
    }
    /// <summary>
    /// Do the damage during Body Slam weapon
    /// </summary>
    public void DoDamage()
    {
        // Damage is dealt only on the server, in training or standalone, and only while navigation
        // has a target.
        if (!Game.Instance.IsClient || Game.Instance.IsTraining)
        {
            if (projNav.TargetRacer != null)
            {
                AddDirectDamage(projNav.TargetRacer);
            }
        }        
    }

    private bool ExtendExistingModifier(IRacerBase targetPlayer)
    {
        foreach (QRCModuleInterface.RacerModifiers.ARacerModifier modifier in targetPlayer.ExternalModifiers.GetModifiers())
        {
            //find existing body slam modifier
            if (modifier is BodySlamModifier)
            {
                ((BodySlamModifier)modifier).ExtendDuration(3.0f);
                // ModifierUpdate is called after the change to the duration; only the first
                // BodySlamModifier found is extended.
                targetPlayer.ExternalModifiers.ModifierUpdate(modifier);
                return true;
            }
        }
        return false;
    }

    private void OnCollisionEnter(Collision collision)
    {
        // Clients outside training leave collisions to the authoritative side.
        if (Game.Instance.IsClient && !Game.Instance.IsTraining)
            return;

        // ignore track collisions
        if (collision.collider.gameObject.layer == LayerMask.NameToLayer("Track"))
            return;

        // Hitting a track wall ends the projectile and stops its navigation first.
        if ( collision.collider.gameObject.layer == LayerMask.NameToLayer("TrackWall") )
        {
            projNav.TurnOff();
            if (!Game.Instance.IsClient || Game.Instance.IsTraining)
            {
                Detonate(transform.position, null, true);
            }
        }
        else if (collision.collider.gameObject.tag == "Racer" || collision.collider.gameObject.tag == "RacerBody")
        {
            if (!Game.Instance.IsClient || Game.Instance.IsTraining)
            {
                // Contacts made through other colliders do not count as a slam; see
                // IsValidCollsion.
                if (IsValidCollsion(collision))
                {
                    if (projNav.TargetRacer == null)
                    {
                        projNav.TargetRacer = collision.transform.root.gameObject.GetComponent<ARacerBase>();
                    }
                    // E.g. with the last explosion at 5.00, a contact at 5.05 is skipped and one
                    // at 5.11 detonates.
                    if (lastExplosionTime + explosionCooldown < UnityNetworkTimer.MyTime)
                    {
                        lastExplosionTime = UnityNetworkTimer.MyTime;
                        BodySlamDetonate(collision.collider.transform.position);
                    }
                }
            }
        }
    }

    private bool IsValidCollsion(Collision collision)
    {
        bool valid = false;
        // Valid as soon as any contact point involves this object's own collider.
        foreach (var contact in collision.contacts)
        {
            //apply collision to this projectile only when it was so.
            if (collider != null && contact.thisCollider == collider)
            {
                valid = true;
            }
        }

        return valid;
    }
    
    public static AbstractProjectile AddProjectileType(GameObject targetProjectile, AWeapon sourceWeapon)
    {
        // Reuses the component if it is already on the object, so calling this twice does not add
        // a second one.
        return GameObjectTool.AddComponentIfNotAttached<Projectile_BodySlam>(targetProjectile);
    }
}
