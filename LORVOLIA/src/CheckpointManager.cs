/*
 * Edit-mode and runtime component that owns a track's checkpoint graph. OnEnable gathers the
 * CheckpointTrigger2 children ordered by padId and finds the WaypointsRoot under the same parent.
 * The editing helpers then work on that array: Renumber walks successors depth-first from element
 * 0 to assign pad ids, Rename copies the ids into object names, and ConnectPredecessors rebuilds
 * each predecessor list from the successor lists. CheckValidity returns the first problem it finds
 * as text, with an empty string meaning none. Cleanup strips the children down to checkpoint
 * triggers and their colliders.
 */
using System.Linq;
using LORVOLIA.GameIndependent.Shared.DebugLog;
using QRCModuleInterface;
using UnityEngine;
using System.Collections.Generic;
using System;

[ExecuteInEditMode]
public class CheckpointManager : MonoBehaviour, ICheckpointManager
{
	public GUIStyle numberStyle;
	public bool showConnections;
	public bool showDirections;
	public bool showNumbers;
	public Color gizmoColor = new Color(0, 1, 0, 0.5F);

	public WaypointsRoot Waypoints
	{
		get;
		private set;
	}

	public ICheckpoint[] Checkpoints
	{
		get;
		private set;
	}

	/// <summary>
	/// Returns the first predecessor of element 0 in the given direction, that is, the checkpoint
	/// just before the start. It returns null when the array is empty or when element 0 has no
	/// predecessor.
	/// </summary>
	public ICheckpoint Last(TrackDirection direction)
	{
		if (Checkpoints.Length <= 0)
		{
			DebugLog.Warn("There are no checkpoints in the scene.");
			return null;
		}
		return Checkpoints[0].GetPredecessors(direction).FirstOrDefault();
	}

	public void Cleanup()
	{
		// Children are gathered first and destroyed after the loop, because destroying inside it
		// would shift childCount and the GetChild indexes.
		List<Transform> childrenToDestroy = new List<Transform>();
		for (int i = 0; i < transform.childCount; i++)
		{
			var child = transform.GetChild(i);
			if (child.GetComponent<CheckpointTrigger2>() == null)
			{
				childrenToDestroy.Add(child);
			}
			else
			{
				foreach (var script in child.GetComponents<Component>())
				{
					if (!(script is Collider) && !(script is CheckpointTrigger2))
					{
						DestroyImmediate(script);
					}
				}
			}
		}
		foreach (var child in childrenToDestroy)
		{
			DestroyImmediate(child.gameObject);
		}
	}
	public void SetFirstCheckpoint(ICheckpoint cp)
	{

		// Any checkpoint that already holds padId 0 is moved to int.MaxValue, so cp can take 0
		// without a duplicate.
		foreach (CheckpointTrigger2 c in Checkpoints)
		{
			if (c.padId == 0)
			{
				c.padId = int.MaxValue;
			}
		}
		(cp as CheckpointTrigger2).padId = 0;

		Checkpoints = Checkpoints.OrderBy(c => c.ID).ToArray();
	}

	public void Renumber()
	{
		// Every id is reset to -1 first. -1 marks a checkpoint as not yet visited, so the walk
		// numbers each reachable checkpoint once and stops at loops. Checkpoints not reachable
		// from element 0 keep -1.
		foreach (CheckpointTrigger2 cp in Checkpoints)
		{
			cp.padId = -1;
		}

		int index = 0;
		Renumber(Checkpoints[0] as CheckpointTrigger2, ref index);
	}

	public void Rename()
	{
		foreach (CheckpointTrigger2 cp in Checkpoints)
		{
			cp.name = "CP " + cp.padId;
		}
	}

	public void ConnectPredecessors()
	{
		foreach (CheckpointTrigger2 cp in Checkpoints)
		{
			List<CheckpointTrigger2> predecessors = new List<CheckpointTrigger2>();
			foreach (CheckpointTrigger2 cp2 in Checkpoints)
			{
				if (cp2.successors.Contains(cp))
				{
					predecessors.Add(cp2);
				}
			}
			cp.predecessors = predecessors.ToArray();
		}
	}

	/// <summary>
	/// Pre-order depth-first numbering. For example, if start S has successors A then B, and A
	/// leads back to S: S gets 0, A gets 1, the return to S stops because S is already numbered,
	/// and B gets 2.
	/// </summary>
	private void Renumber(CheckpointTrigger2 cp, ref int index)
	{
		if (cp.padId == -1)
		{
			cp.padId = index;
			++index;

			foreach (CheckpointTrigger2 succ in cp.successors)
			{
				this.Renumber(succ, ref index);
			}
		}
	}

	private void Awake()
	{
		this.numberStyle = new GUIStyle();
		this.numberStyle.contentOffset.Set(2, 2);
		this.numberStyle.fontStyle = FontStyle.BoldAndItalic;
		this.numberStyle.fontSize = 20;
	}

	private void OnEnable()
	{
		Waypoints = transform.parent.GetComponentInChildren<WaypointsRoot>();
		Checkpoints = this.GetComponentsInChildren<CheckpointTrigger2>().OrderBy(cp => cp.padId).ToArray();
	}

	public string CheckValidity()
	{
		// The checks run in order and only the first failure's message is returned.
		if (Checkpoints.First().ID != 0)
		{
			return "First Checkpoints ID has to be 0!";
		}
		int cpWithoutSucc = HasSuccessors();
		if (cpWithoutSucc != -1)
		{
			return "Checkpoint " + cpWithoutSucc
				+ " has no successors.";
		}

		var disconnected = CheckConnections(Checkpoints[0] as CheckpointTrigger2, 0);
		return disconnected != null
			? "Checkpoint " + disconnected.name +
			" is not connected to the Start/Finish-Line."
			: "";
	}

	private int HasSuccessors()
	{
		foreach (ICheckpoint cp in Checkpoints)
		{
			if (cp.GetSuccessors(TrackDirection.FORWARD).Length == 0)
			{
				return cp.ID;
			}
		}
		return -1;
	}

	/// <summary>
	/// Follows every successor path from the start. Reaching padId 0 again with count above 0 means
	/// the path closed the lap. A path longer than the checkpoint count that never returns to 0
	/// cannot close, so the checkpoint where it was cut off is returned.
	/// </summary>
	private CheckpointTrigger2 CheckConnections(CheckpointTrigger2 cp, int count)
	{
		if (count > Checkpoints.Length)
		{
			return cp;
		}

		if (cp.padId == 0 && count != 0)
		{
			return null;
		}

		foreach (CheckpointTrigger2 succ in cp.successors)
		{
			var test = CheckConnections(succ, count + 1);
			if (test != null)
			{
				return test;
			}
		}
		return null;
	}

	private bool IsVisible(CheckpointTrigger2 checkpoint)
	{
		Plane[] planes = GeometryUtility.CalculateFrustumPlanes(Camera.current);

		return GeometryUtility.TestPlanesAABB(planes, new Bounds(checkpoint.transform.position, Vector3.one));
	}
}
