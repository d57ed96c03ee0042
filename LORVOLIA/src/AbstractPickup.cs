/*
 * Holds the state that all pickups share: the display and asset names and the tier data, loaded by
 * template id, plus the owner, weapon and completion callback that Use stores and Deactivate
 * clears. Static helpers read one value per tier from the data arrays. The FinishedUsage overloads
 * report a usage result, with optional projectiles, to the stored callback, which lets subclasses
 * finish later than the Use call.
 */
using UnityEngine;
using LORVOLIA.GameIndependent.Shared.DataMapping;
using QRCModuleInterface.Racer;
using QRCModuleInterface;


/// <summary>
/// the most abstract class in the pickups
/// This class should hold all information about a pickup which is player independend.
/// 
/// </summary>
public abstract class AbstractPickup : IPickup
{
    protected string objectName;
    protected string screenName;

    protected IRacerBase racer;
    protected IRacerWeapon weapon;
    protected PickupCategories category;
    protected int tier;
    /// <summary>
    /// Set by Use and cleared by Deactivate; FinishedUsage does nothing while it is null.
    /// </summary>
    protected UsageComplete callback;
    /// <summary>
    /// Null when the id has no data mapping or when the mapping is not a Pickups_DataMap.
    /// </summary>
    protected Pickups_DataMap weaponData;
    protected int templateId = -1;
    /// <summary>
    /// Stays -1 until the first Use; after that it holds the network timer value at the last call
    /// to the base Use.
    /// </summary>
    protected double lastPickupUse = -1;

    protected AbstractPickup(int datamapId, int tier) {
        templateId = datamapId;
        this.tier = tier;
        // Without mapping data, the names and weaponData stay null.
        var data = DataMapping.Instance.GetAssetDataMappingForID(datamapId);
        if (data != null)
        {
            screenName = data.GetLV();
            objectName = data.GetObjectName();
            weaponData = data as Pickups_DataMap;
        }
    }

    #region getter
    public double LastUseTime {
        get { return lastPickupUse; }
    }
    public int TemplateId
    {
        get { return templateId; }
    }
		
    public PickupCategories Category
    {
        get{ return category;}
    }
    public Pickups_DataMap WeaponData
    {
        get { return weaponData; }
    }
    public string Name
    {
        get { return screenName; }
    }

    public string SpriteName
    {
        get { return objectName; }
    }

	/// <summary>
	/// Base pickups finish at once; the lock-on pickup overrides this to report a running lock.
	/// </summary>
	public virtual bool UsageInProgress {
		get{ return false;} 
	}

    public virtual void Use(IRacerBase owner, IRacerWeapon weapon, UsageComplete callback)
    {
        // A subclass that overrides Use without calling this leaves LastUseTime unchanged.
        lastPickupUse = UnityNetworkTimer.MyTime;
        racer = owner;
        this.weapon = weapon;
        this.callback = callback;
    }

    #endregion 

    /// <summary>
    /// Disposing clears the owner, weapon and callback through Deactivate, so no later
    /// FinishedUsage reaches a caller.
    /// </summary>
    public virtual void Dispose() {
		Deactivate();
	}
    /// <summary>
    /// Damage
    /// </summary>
    /// <param name="tier"></param>
    /// <returns></returns>
    public static float GetPickupDamageForTier(Pickups_DataMap pickupData, int tier)
    {
        // Tiers count from 1, so tier 1 reads element 0. A tier past the end reads the last
        // element; e.g. three damage values and tier 5 give i = 4, clamped to 2. Every per-tier
        // helper below uses this same clamp.
        int i = tier - 1;
        if (i >= pickupData.GetDamage().Length)
        {
            i = Mathf.Max(0,pickupData.GetDamage().Length - 1);
        }
        return pickupData.GetDamage()[i];
    }

    /// <summary>
    /// ShotFrequency
    /// </summary>
    /// <param name="tier"></param>
    /// <returns></returns>
    public static float GetPickupShotFrequencyForTier(Pickups_DataMap pickupData, int tier)
    {
        int i = tier - 1;
        if (i >= pickupData.GetSchussfrequenz().Length)
        {
            i = Mathf.Max(0,pickupData.GetSchussfrequenz().Length - 1);
        }
        return pickupData.GetSchussfrequenz()[i];
    }

    /// <summary>
    /// LifeTime
    /// </summary>
    /// <param name="tier"></param>
    /// <returns></returns>
    public static float GetPickupLifeTimeForTier(Pickups_DataMap pickupData, int tier)
    {
        int i = tier - 1;
        if (i >= pickupData.GetLifeTime().Length)
        {
            i = Mathf.Max(0, pickupData.GetLifeTime().Length - 1);
        }
        return pickupData.GetLifeTime()[i];
    }
	
	/// <summary>
	/// SplashRadius
	/// </summary>
	/// <param name="tier"></param>
	/// <returns></returns>
	public static float GetPickupSplashRadiusForTier(Pickups_DataMap pickupData, int tier)
	{
	    int i = tier - 1;
        if (i >= pickupData.GetSplashRadius().Length)
        {
            i = Mathf.Max(0,pickupData.GetSplashRadius().Length - 1);
        }
        return pickupData.GetSplashRadius()[i];
	}

    /// <summary>
    /// Schildmultiplikator
    /// </summary>
    /// <param name="tier"></param>
    /// <returns></returns>
	public static float GetPickupShieldMultiplicatorForTier(Pickups_DataMap pickupData, int tier)
    {
        int i = tier - 1;
        if (i >= pickupData.GetShieldMultiplicator().Length)
        {
            i = Mathf.Max(0,pickupData.GetShieldMultiplicator().Length - 1);
        }
        return pickupData.GetShieldMultiplicator()[i];
    }

    /// <summary>
    /// Temperatursteigerung Gegner
    /// </summary>
    /// <param name="tier"></param>
    /// <returns></returns>
	public static float GetPickupTempsteigerungZielForTier(Pickups_DataMap pickupData, int tier)
    {
        int i = tier - 1;
        if (i >= pickupData.GetTempsteigerungZiel().Length)
        {
            i = Mathf.Max(0,pickupData.GetTempsteigerungZiel().Length - 1);
        }
        return pickupData.GetTempsteigerungZiel()[i];
    }

    /// <summary>
    /// Temperatursteigerung bei Nutzung
    /// </summary>
    /// <param name="tier"></param>
    /// <returns></returns>
    public static float GetPickupTempsteigerungForTier(Pickups_DataMap pickupData, int tier)
    {
        int i = tier - 1;
        if (i >= pickupData.GetTemperatursteigerung().Length)
        {
            i = Mathf.Max(0,pickupData.GetTemperatursteigerung().Length - 1);
        }
        return pickupData.GetTemperatursteigerung()[i];
    }

    /// <summary>
    /// Projektilgeschwindigkeit
    /// </summary>
    /// <param name="tier"></param>
    /// <returns></returns>
	public static float GetPickupProjectileSpeedForTier(Pickups_DataMap pickupData, int tier)
    {
        int i = tier - 1;
        if (i >= pickupData.GetProjectileSpeed().Length)
        {
            i = Mathf.Max(0,pickupData.GetProjectileSpeed().Length - 1);
        }
        return pickupData.GetProjectileSpeed()[i];
    }

    /// <summary>
    /// Projektilmasse
    /// </summary>
    /// <param name="tier"></param>
    /// <returns></returns>
	public static float GetPickupMassForTier(Pickups_DataMap pickupData, int tier)
    {
        int i = tier - 1;
        if (i >= pickupData.GetMass().Length)
        {
            i = Mathf.Max(0,pickupData.GetMass().Length - 1);
        }
        return pickupData.GetMass()[i];
    }

    /// <summary>
    /// Only the owner is set here; the weapon and callback arrive with Use.
    /// </summary>
    public virtual void Activate(IRacerBase ownerRacer)
    {
        racer = ownerRacer;
    }

    public virtual void Deactivate()
    {
        racer = null;
        weapon = null;
        callback = null;
    }

    /// <summary>
    /// The racer inventory refuses to drop a non-droppable pickup unless the drop is forced.
    /// </summary>
    public virtual bool CanBeDropped
    {
        get
        {
            return true;
        }
    }

    /// <summary>
    /// Reports the result with no projectiles.
    /// </summary>
    protected void FinishedUsage(bool successful)
    {
        if (callback != null)
        {
            callback(templateId, successful, null);
        }
    }
    protected void FinishedUsage(bool successful, IProjectile projectile)
    {
        if (callback != null)
        {
            // A single projectile is wrapped in a one-element array; a null projectile sends a
            // null array rather than an empty one.
            if (projectile != null)
            {
                IProjectile[] array = new IProjectile[]{projectile};
                callback(templateId, successful, array);
                return;
            }
            callback(templateId, successful, null);
        }
    }
    /// <summary>
    /// The array is passed on as given, including null.
    /// </summary>
    protected void FinishedUsage(bool successful, IProjectile[] projectiles)
    {
        if (callback != null)
        {
            callback(templateId, successful, projectiles);
        }
    }
}
