/*
 * The checkpoint trigger the racer last entered is tracked, and CheckpointChanged is raised when
 * it changes. A repeat of the same checkpoint ID within half a second is ignored, and Reset
 * returns to the first checkpoint given to Init.
 */
using UnityEngine;
using QRCModuleInterface;

//Every vehicle should have a collision detection that is based on triggers
// The following class is designed to only work with triggers.
public class CheckpointSystem : RacerComponent, QRCModuleInterface.Racer.ICheckpointRecorder
{
	public event QRCModuleInterface.Racer.CheckpointEventHandler CheckpointChanged;
	
	float lastCheckpointPassed = 0;

	QRCModuleInterface.ICheckpoint firstCP;
	QRCModuleInterface.ICheckpoint currCheckpoint;

	public QRCModuleInterface.ICheckpoint CurrentCheckpoint
	{
		get { return currCheckpoint; }
		set
		{
			// The timestamp is refreshed even for ignored hits, so repeated touches keep the
			// window open: hits at 10.0, 10.4 and 10.8 s on one ID count once.
			if (HitCheckpointAgainWithinTimeFrame(value))
			{}
			else
			{
				currCheckpoint = value;
				
				if (CheckpointChanged != null)
					CheckpointChanged(this, value);
			}
			lastCheckpointPassed = Time.time;
		}
	}

	public void Init(QRCModuleInterface.ICheckpoint first)
	{
		// Init drops every CheckpointChanged subscriber, so listeners must subscribe again after
		// Init or Reset; the -1 timestamp keeps the first assignment from being ignored.
		CheckpointChanged = null;
		lastCheckpointPassed = -1;

		firstCP = first;
		
		CurrentCheckpoint = first;
	}

	void OnTriggerEnter(Collider other)
	{
		CheckpointTrigger2 cs = other.GetComponent<CheckpointTrigger2>();
		if (cs != null)
		{  	
			OnCheckpointPassed(cs);			
		}
	}
	
	protected virtual void OnCheckpointPassed(QRCModuleInterface.ICheckpoint ct)
	{		
		CurrentCheckpoint = ct;		
	}
	
	protected bool HitCheckpointAgainWithinTimeFrame(QRCModuleInterface.ICheckpoint ct)
	{
		return (CurrentCheckpoint != null) && (ct.ID == currCheckpoint.ID) && (Time.time - lastCheckpointPassed <= 0.5f);
	}

	public override void Reset()
	{
		base.Reset ();
		this.Init(firstCP);
	}
}
