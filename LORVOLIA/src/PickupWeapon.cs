/*
 * Fires the racer's selected pickup, by default from the secondary muzzle: CreateProjectiles
 * passes it to Use, which calls ActivationComplete back with its projectiles. That callback sets
 * up each projectile's collider and owner collision and starts it with the sorted racer list. On
 * success it derives the next shot delay and heat from the pickup's data for the ship tier and
 * marks the pickup used.
 */
using UnityEngine;
using System.Linq;

using LORVOLIA.GameIndependent.Shared.Assets;
using LORVOLIA.GameIndependent.Shared.DataMapping;

using QRCModuleInterface;
using QRCModuleInterface.Racer;


public class PickupWeapon : AWeapon, IRacerWeapon, IPickupWeapon
{
    public delegate void SetupCustomProjectile(AbstractProjectile projectile);
    private IRacerPickups pickups;

    public PickupWeapon()
    {
    }

	public override bool IsEnabled {
		get {
            // Disabled or dead weapons are off; otherwise modifiers may veto through
            // CallModifyCanShoot, starting from true.
            if (!this.enabled || Racer.IsDead)
                return false;

            bool modResult = true;
	    	CallModifyCanShoot(ref modResult);
            return modResult;
		}
	}
    public override bool CanShoot()
    {
        // No selected pickup means not ready; the cooldown runs from the pickup's own LastUseTime.
        bool isWeaponReady = (pickups.SelectedPickup != null && pickups.SelectedPickup.LastUseTime + shootingDelay <= UnityNetworkTimer.MyTime);
        return this.IsEnabled && !this.Racer.IsDead && isWeaponReady;
    }

    public void FirePickup(IPickup pickup)
    {
        if(pickup != null)
            pickup.Use(this.Racer, this, ActivationComplete);
    }



    void Start()
    {
        ID = 10;
        // pickups is found here, so CreateProjectiles and CanShoot depend on Start having run.
        pickups = this.GetComponent<ARacerPickups>();
    }

    protected override void CreateProjectiles()
    {
        if (MuzzleTransform == null)
            MuzzleTransform = Racer.SecondaryWeaponMuzzle;

        FirePickup(pickups.SelectedPickup);
    }

    private void ActivationComplete(int templateId, bool successful, params IProjectile[] projectiles)
    {
        if(projectiles != null)
        {
            foreach (IProjectile projectile in projectiles)
            {
                this.projectileProps = projectile.Properties;

                SphereCollider collider = this.SetupProjectileSphereCollider(projectile.UnityObject);
                this.SetupOwnerCollision(collider);

                IRacerBase[] racers = null;
                if (Racer != null && Racer.GameModeInfo != null)
                    racers = Racer.GameModeInfo.GetSortedRacers().ToArray();

                projectile.StartProjectile(direction, racers);
            }

            if (projectiles.Length > 0)
                this.PlayShotSound(projectiles[0].UnityObject);
        }

        // The delay for the next shot comes from the pickup's tier-specific cadence and is set
        // only after a successful use.
        if (successful)
        {
            Pickups_DataMap pickupMap = DataMapping.Instance.GetAssetDataMappingForID<Pickups_DataMap>(templateId);
            this.shootingDelay = WeaponCreator.Cadence2Delay(AbstractPickup.GetPickupShotFrequencyForTier(pickupMap, Racer.ShipInfo.Tier));

            this.IncreaseTemperature(pickupMap);
            pickups.PickupUsed(pickups.CurrentIndex);
        }
    }

    private void IncreaseTemperature(Pickups_DataMap pickup)
    {
        float heatValue = AbstractPickup.GetPickupTempsteigerungForTier(pickup, Racer.ShipInfo.Tier);
        Racer.CoolingSystem.ChangeTemperature(heatValue, true);
    }
}
