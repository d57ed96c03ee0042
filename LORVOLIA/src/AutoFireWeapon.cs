/*
 * Keeps firing every frame while the trigger is held, raising the continuous-fire event whenever
 * shooting starts or stops, and with false on Reset.
 */
using UnityEngine;
using QRCModuleInterface.Racer;

public class AutoFireWeapon : SingleFireWeapon 
{
	//---------------------------------------------------------------------------------------------------------
	// Public Method
	public AutoFireWeapon()
	{
	}
	
	public override bool IsShooting { 
		get {
			return base.IsShooting;
		} 
		protected set
		{
			if (value != base.IsShooting)
				this.ThrowContinuousFireEvent(value);
			base.IsShooting = value;
		}
	}

	public override void Reset()
	{
		ThrowContinuousFireEvent(false);
		base.Reset();
	}

	public override bool CanShoot()
	{
		return  IsEnabled && !Racer.IsDead && (this.lastShot + shootingDelay <= UnityNetworkTimer.MyTime);
	}

	void Update () 
	{
		// Fires at most once per shootingDelay of network time; each shot is followed by the
		// racer's pellet collision setup.
		if(IsShooting && CanShoot())
        {
		    Shoot();
		    ((RacerBase)Racer).SetupPelletCollision();
        }
	}
}
