/*
 * Base component for a race track. It holds the collider sets, checkpoints, waypoints, trigger
 * pads and track objects that racing code queries, and leaves it to subclasses to find the pads,
 * objects and waypoints. CollectPads and CollectTrackObjects call the abstract getters and sort
 * the results into typed lists and id-keyed dictionaries, so a subclass calls them itself once its
 * getters can return data. SetupStageCheckpoints reads Checkpoints and keeps only the stage-start
 * checkpoints, in pad order. The raycast helpers test only the listed colliders, not the whole
 * physics scene, and report the first collider hit in list order rather than the nearest one.
 */
using System.Collections.Generic;
using System.Linq;
using LORVOLIA.GameIndependent.Shared;
using LORVOLIA.GameIndependent.Shared.DebugLog;
using QRCModuleInterface;
using UnityEngine;

public abstract class AbstractTrackBehaviour : MonoBehaviour
{
	/// <summary>
	/// Set by SetupStageCheckpoints or by a subclass; it is null until one of them assigns it.
	/// </summary>
	public ICheckpoint[] StageCheckpoints
	{
		get;
		protected set;
	}

	/// <summary>
	/// Ground colliders in this list are tested for both directions. The Forward and Backward lists
	/// are tested only when TrackGroundRaycast is asked for that direction.
	/// </summary>
	public List<Collider> TrackGroundColliders;
	public List<Collider> TrackGroundForwardColliders;
	public List<Collider> TrackGroundBackwardColliders;
	public List<Collider> TrackWallColliders;
	public List<Collider> TrackShellColliders;
	public List<Collider> TrackAllColliders;
	public WaypointsRoot Waypoints;
	public CheckpointManager Checkpoints;

	/// <summary>
	/// Keyed by padId. CollectPads keeps the first pad it finds for each id and logs any later pad
	/// with the same id.
	/// </summary>
	public Dictionary<int, IPickupTrigger> PickupPads = new Dictionary<int, IPickupTrigger>();	
	public List<GenericTriggerPad> TriggerPads = new List<GenericTriggerPad>();
	public List<ISpeedboostTrigger> SpeedBoostTriggers = new List<ISpeedboostTrigger>();
	public List<IPitTrigger> PitTriggers = new List<IPitTrigger>();
	public List<DecelerationTrigger> DecelerationTriggers = new List<DecelerationTrigger>();

	/// <summary>
	/// Keyed by TrackObject id. Duplicates are logged and skipped, so the first object returned for
	/// an id wins.
	/// </summary>
	public Dictionary<int, TrackObject> TrackObjects = new Dictionary<int, TrackObject>();

	private bool allowsBackward = true;
	public bool AllowsBackward
	{
		get { return allowsBackward; }
	}

	protected virtual void SetupStageCheckpoints()
	{
		List<CheckpointTrigger2> checkpoints = new List<CheckpointTrigger2>();
		// With no CheckpointManager the result is an empty array rather than null, so callers can
		// still iterate StageCheckpoints.
		if (Checkpoints != null)
		{
			foreach (CheckpointTrigger2 cpt in Checkpoints.Checkpoints)
			{
				if (cpt.IsStageStart)
				{
					checkpoints.Add(cpt);
				}
			}
		}
		else
		{
			DebugLog.Error("No checkpoints found on track " + Application.loadedLevelName);
		}

		// Sorted by padId, so index 0 is the lowest-numbered stage start; for example, stage
		// starts with padId 7, 0 and 3 become [0, 3, 7].
		StageCheckpoints = checkpoints.OrderBy(cp => cp.padId).ToArray();
	}

	protected void CollectTrackObjects()
	{
		var objs = GetAllTrackObjects();
		foreach (var o in objs)
		{
			if (TrackObjects.ContainsKey(o.id))
			{
				DebugLog.Error("Duplicate track object id (" + o.id + ") found.");
				continue;
			}
			TrackObjects.Add(o.id, o);
		}
	}

	protected void CollectPads()
	{
		var pads = GetAllPads();
		foreach (var pad in pads)
		{
			// A PickupTrigger is matched first, so it never also lands in TriggerPads, even if it
			// derives from GenericTriggerPad.
			if(pad is PickupTrigger)
			{
				PickupTrigger t = (PickupTrigger)pad;
				if (PickupPads.ContainsKey(t.padId))
				{
					DebugLog.Warn("Duplicate pickup pad index " + t.padId + " found. Second pad will be ignored. Track: "+gameObject.name);
				}
				else
				{
					PickupPads.Add(t.padId, t);
				}
			}
			else if (pad is GenericTriggerPad)
			{
				GenericTriggerPad g = (GenericTriggerPad)pad;
				this.TriggerPads.Add(g);
				// Every GenericTriggerPad goes into TriggerPads. At most one of the speed boost,
				// pit and deceleration lists also gets it, tested in that order.
				if (pad is SpeedboostTrigger)
				{
					SpeedBoostTriggers.Add((ISpeedboostTrigger)pad);
				}
				else if (pad is PitTrigger)
				{
					PitTriggers.Add((IPitTrigger)pad);
				}
				else if (pad is DecelerationTrigger)
				{
					DecelerationTriggers.Add((DecelerationTrigger)pad);
				}
			}
		}
	}

	/// <summary>
	/// Plain ground colliders are tried first, then either the forward-only or the backward-only
	/// set, chosen by forward, and the first hit returns. On a miss hitInfo is a default
	/// RaycastHit, because an out parameter must be assigned on every path.
	/// </summary>
	public bool TrackGroundRaycast(Ray ray, out RaycastHit hitInfo, float distance, bool forward)
	{
		foreach(Collider col in this.TrackGroundColliders)
		{
			if (col.Raycast(ray, out hitInfo, distance)) { return true; }
		}
		
		if (forward)
		{
			foreach(Collider col in this.TrackGroundForwardColliders)
			{
				if (col.Raycast(ray, out hitInfo, distance)) { return true; }
			}
		}
		else
		{
			foreach(Collider col in this.TrackGroundBackwardColliders)
			{
				if (col.Raycast(ray, out hitInfo, distance)) { return true; }
			}
		}
		
		hitInfo = new RaycastHit();
		return false;
	}
	
	public bool TrackWallRaycast(Ray ray, out RaycastHit hitInfo, float distance)
	{
		foreach(Collider col in this.TrackWallColliders)
		{
			if (col.Raycast(ray, out hitInfo, distance)) { return true; }
		}
		
		hitInfo = new RaycastHit();
		return false;
	}
	
	/// <summary>
	/// Ground is tested before walls, so when both lie within distance the ground hit is reported
	/// even if the wall is nearer.
	/// </summary>
	public bool TrackRaycast(Ray ray, out RaycastHit hitInfo, float distance, bool forward)
	{
		if (this.TrackGroundRaycast(ray, out hitInfo, distance, forward)) { return true; }
		if (this.TrackWallRaycast(ray, out hitInfo, distance)) { return true; }
		
		hitInfo = new RaycastHit();
		return false;
	}
	
	/// <summary>
	/// Shell colliders are kept apart and are only tested here, never by TrackRaycast.
	/// </summary>
	public bool TrackShellRaycast(Ray ray, out RaycastHit hitInfo, float distance) {
		
		foreach(Collider col in this.TrackShellColliders)
		{
			if (col.Raycast(ray, out hitInfo, distance)) { return true; }
		}
		
		hitInfo = new RaycastHit();
		return false;
	}
	
	private void OnDestroy()
	{
		DebugLog.Info("Someone destroys a track behaviour");
	}

	public abstract string GetObjectName();
	/// <summary>
	/// CollectPads and CollectTrackObjects read these two getters and keep whatever they return at
	/// the time of the call.
	/// </summary>
	protected abstract TriggerAbstract[] GetAllPads();
	protected abstract TrackObject[] GetAllTrackObjects();

	public abstract void SetupWaypointsRoot();

	// the abstract track is the base class for custom track behaviours

	public abstract void TrackMessageReceived(int objId, double netTime, byte[] message, NetworkMessageInfo messageInfo);
}
