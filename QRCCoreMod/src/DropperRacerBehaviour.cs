/*
 * Drops a pickup from the racer's mine-layer muzzle through Dropper.SpawnDropObject every
 * dropInterval seconds while the race is running.
 */
using UnityEngine;
using QRCModuleInterface;
using QRCModuleInterface.Racer;

public class DropperRacerBehaviour : MonoBehaviour
{
	public float dropInterval;
	
	private float lastDrop;

	private IRacerBase rBase;

	private Dropper race;

	public void Init(IRacerBase racer, Dropper match, float interval)
	{
		lastDrop = Time.time;
		dropInterval = interval;
		rBase = racer;
		race = match;
	}

	private void OnDestroy()
	{
		rBase = null;
		race = null;
	}

	private void Update()
	{
		// The first drop comes one interval after Init. Each interval is measured from the actual
		// last drop, so a late frame pushes later drops back.
		if (race.IsRunning && lastDrop > 0.0f && (lastDrop + dropInterval) <= Time.time)
		{
			lastDrop = Time.time;
			race.SpawnDropObject(rBase.MineLayerMuzzle);
		}
	}
}
