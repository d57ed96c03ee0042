/*
 * Forwards control commands to the RacerBase on the given GameObject: axes go to the engine, boost
 * to the booster, dashes to the dash mechanics, and weapon and pickup commands to the racer and
 * its external pickups. Boost, flip and dash commands do nothing when that part is missing. Reset
 * zeroes four axes and switches boost and auto-fire off.
 */
using UnityEngine;
using QRCModuleInterface.Racer;

public class DirectControlAdapter : IRacerControlAdapter
{
#region members

	private GameObject gameObject;
	private RacerBase racer;

#endregion

#region init

	public DirectControlAdapter( GameObject racerObject )
	{
		this.gameObject = racerObject;
		// Looked up once, so the object must already carry a RacerBase when the adapter is built.
		this.racer = gameObject.GetComponent<RacerBase>();
	}
	
#endregion

#region methods of IRacerControlAdapter

	public void SetAxes( params float[] values )
	{
        racer.Engine.SetInputAxes(values);
    }

	public void SetBoost( bool state )
	{
		if ( racer.Booster != null )
		{
			racer.Booster.SetBoosting( state );
		}		
	}

	public void FlipOver() 
	{
		if ( (racer.GravitationMechanics != null) )
		{
		}
	}

	public void DashLeft()
	{
		if ( racer.DashMechanics != null )
		{
			// false selects a left dash and true a right one.
			racer.DashMechanics.Dash(false);
		}
			
	}

	public void DashRight()
	{
		if ( racer.DashMechanics != null )
		{
			racer.DashMechanics.Dash(true);
		}
	}

	public void FireWeapons()
	{
	}

	public void SetAutoFire(bool state)
	{
	    racer.SetFirePrimaryWeapons(state);
	}
	
	public void GetHome()
	{
	}

	public void UsePickup()
	{
        racer.FirePickup();
	}

    public void ActivatePickup(int index)
    {
        racer.ExternalPickups.CurrentIndex = index;
    }

    public void NextPickup()
    {
        racer.ExternalPickups.SelectNextPickup();
    }

	public void DropPickup()
	{
        racer.ExternalPickups.DropActivePickup(false);
	}

    public void Reset()
    {
        SetAxes(0f, 0f, 0f, 0f);
        SetBoost(false);
        SetAutoFire(false);
    }
	
#endregion
}
