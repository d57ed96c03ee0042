/*
 * TrackBehaviour fills the base track state by scanning the loaded scene at Start: non-trigger
 * colliders for each track layer, the trigger pads, the track objects, the waypoint root, the
 * checkpoint manager and the stage checkpoints. Its name comes from the loaded level, and network
 * messages are routed to track objects by their ID.
 */
using System;
using System.Collections.Generic;
using LORVOLIA.GameIndependent.Shared.DebugLog;
using UnityEngine;

public class TrackBehaviour : AbstractTrackBehaviour
{
	public TrackBehaviour() {
	}

	private void Start()
	{
		CollectTrackColliders();
		CollectPads();
		CollectTrackObjects();
		SetupWaypointsRoot();
		SetupStageCheckpoints();
	}

	public override string GetObjectName()
	{
		// Path.GetFileNameWithoutExtension strips any directory and extension from the level name.
		return System.IO.Path.GetFileNameWithoutExtension(Application.loadedLevelName);
	}

	public override void TrackMessageReceived(int objId, double netTime, byte[] message, NetworkMessageInfo messageInfo)
	{
		// A message for an unknown object ID is logged and dropped.
		if (!TrackObjects.ContainsKey(objId))
		{
			DebugLog.Warn("Got a track message for an object (id = " + objId + ") this track " + GetObjectName() + " doesn't have");
			return;
		}
        TrackObjects[objId].MessageReceived(netTime, message, messageInfo);
	}
	
	protected override TrackObject[] GetAllTrackObjects()
	{
		return UnityEngine.Object.FindObjectsOfType(typeof(TrackObject)) as TrackObject[];
	}

	protected override TriggerAbstract[] GetAllPads()
	{
		// Only an active object named TriggerPads is found, and only active pads beneath it are
		// returned.
		GameObject triggerPads = GameObject.Find("TriggerPads");
		return triggerPads.GetComponentsInChildren<TriggerAbstract>();
	}

	public override void SetupWaypointsRoot()
	{
		Waypoints = (WaypointsRoot) UnityEngine.Object.FindObjectOfType(typeof(WaypointsRoot));
		Checkpoints = (CheckpointManager) UnityEngine.Object.FindObjectOfType(typeof(CheckpointManager));
	}

	private List<Collider> CollectTrackCollidersOnLayer(string layerName)
	{
		int layer = LayerMask.NameToLayer(layerName);
		List<Collider> list = new List<Collider>();
		foreach (GameObject go in UnityEngine.Object.FindObjectsOfType(typeof(GameObject)) as GameObject[])
		{
			// A collider counts only when both the scanned object and the collider's own object
			// are on the layer, and it is not a trigger.
			if (go.layer != layer) continue;
			foreach (Collider col in go. GetComponentsInChildren<Collider>())
			{
				if (col.isTrigger) continue;
				if (col.gameObject.layer != layer) continue;
				list.Add(col);
			}
		}
		return list;
	}

	private void CollectTrackColliders()
	{
		TrackGroundColliders = CollectTrackCollidersOnLayer("Track");
		TrackGroundForwardColliders = CollectTrackCollidersOnLayer("TrackForward");
		TrackGroundBackwardColliders = CollectTrackCollidersOnLayer("TrackBackward");
		TrackWallColliders = CollectTrackCollidersOnLayer("TrackWall");
		TrackShellColliders = CollectTrackCollidersOnLayer("TrackShell");

		// The combined list keeps the layer order: ground, forward, backward, wall, then shell.
		TrackAllColliders = new List<Collider>();
		TrackAllColliders.AddRange(TrackGroundColliders);
		TrackAllColliders.AddRange(TrackGroundForwardColliders);
		TrackAllColliders.AddRange(TrackGroundBackwardColliders);
		TrackAllColliders.AddRange(TrackWallColliders);
		TrackAllColliders.AddRange(TrackShellColliders);
	}
}
