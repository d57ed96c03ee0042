/*
 * Represents one checkpoint in a track graph whose neighbours are linked through the successors
 * and predecessors arrays, with the direction of travel deciding which array counts as successors.
 * OnEnable finds the parent CheckpointManager, raycasts downward to place the respawn point, and
 * stores a unit vector toward each neighbour. GetWaypoint finds the nearest waypoint for a
 * direction lazily on first use. That search needs OnEnable to have run and at least one
 * successor, because it reads ForwardRaceDirections[0] and the manager's waypoints. Reset empties
 * both neighbour arrays and both direction arrays; only OnEnable rebuilds the directions.
 */
using System;
using System.Linq;
using UnityEngine;
using LORVOLIA.GameIndependent.Shared.Utility;
using LORVOLIA.GameIndependent.Shared.DebugLog;
using QRCModuleInterface;
using QRCModuleInterface.Racer;

public class CheckpointTrigger2 : TriggerAbstract, ICheckpoint
{
	public CheckpointTrigger2[] successors;
	public CheckpointTrigger2[] predecessors;

	private CheckpointManager checkpointManager;
	public bool IsStageStartEnd = false;

	public Waypoint forwardWaypoint;
	public Waypoint backwardWaypoint;

	public float trackWidth = 30f;

	#region ICheckpoint implementation

	public float TrackWidth {
		get { return trackWidth; }
		set { trackWidth = value; }
	}

	public GameObject UnityObject {
		get { return gameObject; }
	}

	public Vector3 Position {
		get { return transform.position; }
		set { transform.position = value; }
	}

	public int ID {
		get { return padId; }
	}

	/// <summary>
	/// Backward travel simply reverses the transform's forward axis.
	/// </summary>
	public Vector3 GetForward(TrackDirection dir) {
		Vector3 fwd = this.transform.forward;
		if (dir == TrackDirection.BACKWARD)
			fwd = -fwd;
		return fwd;
	}

	public bool IsStageStart {
		get { return this.IsStageStartEnd; }
	}

	public bool IsStartFinish {
		// Only the pad with id 0 counts as start/finish, whatever IsStageStartEnd says.
		get { return this.padId == 0; }
	}

	public Vector3 RespawnPoint {
		get;
		private set;
	}

	public Vector3 RespawnNormal {
		get;
		private set;
	}

	public Vector3[] ForwardRaceDirections {
		get;
		private set;
	}

	public Vector3[] BackwardRaceDirections {
		get;
		private set;
	}

	#endregion

    public static bool RecordRacers = true;

	#region Behavior

	void OnEnable()
	{
        // If any step throws, for example on a null neighbour array, the error is logged and the
        // remaining steps are skipped, so the direction arrays may stay unset.
        try
        {
            checkpointManager = this.FindFirstParent<CheckpointManager>();
			this.SetRespawnPoint();

			// Each entry points from this checkpoint to one neighbour: a successor at (10,0,0)
			// seen from the origin gives (1,0,0). The entries are in the same order as the
			// neighbour array.
			this.ForwardRaceDirections = successors.Select(s => {
				return (s.Position - this.transform.position).normalized;
			}).ToArray();
			this.BackwardRaceDirections = predecessors.Select(p => {
				return (p.Position - this.transform.position).normalized;
			}).ToArray();

		}
		catch (Exception ex)
		{
			DebugLog.Error(string.Empty, ex);
		}
	}

	private void FindWaypoints()
	{
		// The plane faces the first successor, so GetSide is true only for points strictly in
		// front; a waypoint lying exactly on the plane counts as behind.
		Plane planeForward = new Plane(this.ForwardRaceDirections[0], transform.position);

		float forwardDistance = Single.MaxValue;
		float backwardDistance = Single.MaxValue;

		// Both nearest waypoints are found in one pass. A waypoint must have successors in the
		// matching direction to qualify for a side, and of the qualifying ones the closest wins.
		foreach (var wp in checkpointManager.Waypoints.Waypoints)
		{
			float distance = Vector3.Distance(wp.transform.position, this.transform.position);

			if (wp.forwardSuccessors.Length > 0 && planeForward.GetSide(wp.Position))
			{
				if (distance < forwardDistance){
					forwardDistance = distance;
					forwardWaypoint = wp;	
				}		
			}
			else if (wp.backwardSuccessors.Length > 0 && !planeForward.GetSide(wp.Position))
			{
				if (distance < backwardDistance)
				{
					backwardDistance = distance;
					backwardWaypoint = wp;
				}
			}
		}
	}

	private void SetRespawnPoint()
	{
		RaycastHit hitInfo;
		if (Physics.Raycast(transform.position, -transform.up, out hitInfo))
		{
			// The respawn point sits 4 units along the checkpoint's own up axis from the ground
			// hit: a hit at y = 10 with up (0,1,0) gives y = 14.
			Vector3 respawnOffset = transform.up * 4f;
			RespawnPoint = new Vector3(
				x: hitInfo.point.x + respawnOffset.x,
				y: hitInfo.point.y + respawnOffset.y,
				z: hitInfo.point.z + respawnOffset.z
			);
			RespawnNormal = hitInfo.normal;
		}
		else
		{
			DebugLog.Warn("No respawn set for Checkpoint " + this.name + ", because raycast didn't collide with anything.");
			// RespawnNormal is not touched here and keeps its previous value.
			RespawnPoint = this.transform.position;
		}
	}

	#endregion

    #region ICheckpoint implementation
    public bool IsSuccessorOf(ICheckpoint cp, TrackDirection direction)
    {
        // Asks the other checkpoint for its own list in the same direction and looks for this
        // checkpoint in it.
        return cp.GetSuccessors(direction).Contains(this);
    }

    public bool IsPredecessorOf(ICheckpoint cp, TrackDirection direction)
    {
        return cp.GetPredecessors(direction).Contains(this);
    }

	/// <summary>
	/// Any direction other than FORWARD swaps the two arrays.
	/// </summary>
	public ICheckpoint[] GetSuccessors(TrackDirection dir)
	{
		if (dir == TrackDirection.FORWARD)
			return successors;
		return predecessors;
	}

	public ICheckpoint[] GetPredecessors(TrackDirection dir)
	{
		if (dir == TrackDirection.FORWARD)
			return predecessors;
		return successors;
	}

	public IWaypoint GetWaypoint(TrackDirection dir)
	{
		if (dir == TrackDirection.FORWARD)
		{
			// Returns the cached result after the first search. If no waypoint qualified, the
			// field stays null and every later call searches again.
			if (forwardWaypoint == null)
			{
				FindWaypoints();
			}
			return forwardWaypoint;
		}
		else
		{
			if (backwardWaypoint == null)
			{
				FindWaypoints();
			}
			return backwardWaypoint;
		}
	}

	#endregion

	/// <summary>
	/// This method is called every time the component has been reset.
	/// </summary>
	public void Reset()
	{
		// Empty the array of successors
		successors = new CheckpointTrigger2[0];

		// Empty the array of predecessors
		predecessors = new CheckpointTrigger2[0];

		ForwardRaceDirections = new Vector3[0];
		BackwardRaceDirections = new Vector3[0];
	}
}
