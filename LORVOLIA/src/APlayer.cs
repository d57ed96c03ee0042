/*
 * Abstract player holding a fixed name and an optional assigned racer, exposing that racer's base;
 * subclasses define how control is locked and unlocked.
 */
using UnityEngine;
using QRCModuleInterface;
using QRCModuleInterface.Racer;

public abstract class APlayer : QRCModuleInterface.IPlayer
{
	public APlayer(string name)
	{
		Name = name;
	}

	public string Name {get; private set;}
	public Racer PlayerRacer {get;set;}
	public IRacerBase Racer
	{
		get
		{
			// Yields null while no racer is assigned.
			return PlayerRacer == null ? null : PlayerRacer.Base;
		}
	}

    public abstract void UnlockControl();
    public abstract void LockControl();
}
