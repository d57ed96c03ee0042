/*
 * Drives a one-off Bodyslam projectile test in a scene. On Start it gathers every RacerBaseDummy
 * and hands them to the scene's ProjectileNavigation for a forward race. After that, each time the
 * inspector flag startTest is ticked, Update builds projectile properties from the data maps and
 * launches the Projectile_BodySlam component on this GameObject.
 */
using System.Linq;
using LORVOLIA.GameIndependent.Shared.DataMapping;
using UnityEngine;
using QRCModuleInterface.Racer;


/// <summary>
/// Very simple MonoBehaviour which manually initializes and runs a Bodyslam projectile.
/// </summary>
public sealed class BodyslamTest : MonoBehaviour
{
    /// <summary>
    /// Pickup data-map ID looked up first; its GetMunitionstyp value then selects the projectile
    /// data map.
    /// </summary>
    const int BODYSLAM_DATAMAP = 120011;

    #region UNITY_INSPECTOR

    /// <summary>
    /// Tier passed to each AbstractPickup per-tier lookup for damage, shield multiplier, splash
    /// radius, mass and temperature modifier.
    /// </summary>
    public int tier = 1;
    public WeaponDummy ownerWeapon;
    public RacerBaseDummy ownerRacer;
    public float speed = 2;
    public float lifetime = 100;
    public bool startTest;

    #endregion

    ProjectileProperties props;

    IRacerBase[] racers;

	// Use this for initialization
	void Start()
	{
        racers = FindObjectsOfType(typeof(RacerBaseDummy)).Cast<IRacerBase>().ToArray();
        
        // FindObjectOfType returns null when the scene has no ProjectileNavigation, and SetupRace
        // would then throw, so the scene needs one.
        var pNav = (ProjectileNavigation)FindObjectOfType(typeof(ProjectileNavigation));
        pNav.SetupRace(racers, TrackDirection.FORWARD);
    }
	
	// Update is called once per frame
	void Update()
	{
        if (startTest)
        {
            // Cleared at once so each tick of the flag fires exactly one projectile.
            startTest = false;
            // Needs a Projectile_BodySlam on this same GameObject; it is enabled before Init and
            // StartProjectile run.
            var bSlam = GetComponent<Projectile_BodySlam>();
            var props = GetProjectileProperties();
            bSlam.enabled = true;
            bSlam.Init(props, ownerWeapon, ownerRacer);
            bSlam.StartProjectile();
        }
	}

    ProjectileProperties GetProjectileProperties()
    {
        var pData         = DataMapping.Instance.GetAssetDataMappingForID<Pickups_DataMap>(BODYSLAM_DATAMAP);
        var projectileData = DataMapping.Instance.GetAssetDataMappingForID<Projectile_DataMap>(pData.GetMunitionstyp());
        return new ProjectileProperties
        {
            templateID       = projectileData.GetTemplateID(),
            colliderRadius   = projectileData.GetProjectileRadius(),
            impactID         = projectileData.GetImpactID(),
            followGround     = projectileData.GetFollowGround(),
            selfColliding    = projectileData.GetSelfColliding(),
            muzzleflashID    = projectileData.GetMuzzleFlash(),
            damage           = AbstractPickup.GetPickupDamageForTier(pData, tier),
            shieldMultiplicator = AbstractPickup.GetPickupShieldMultiplicatorForTier(pData, tier),
            projectileSpeed  = speed,
            lifeTime         = lifetime,
            splashRadius     = AbstractPickup.GetPickupSplashRadiusForTier(pData, tier),
            mass             = AbstractPickup.GetPickupMassForTier(pData, tier),
            targetTemperaturModifier = AbstractPickup.GetPickupTempsteigerungZielForTier(pData, tier),
            numberOfProjectiles = 1
        };
    }
}
