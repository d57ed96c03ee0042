using System.IO;
using System.Collections.Generic;
using LORVOLIA.GameIndependent.Shared.DebugLog;
using UnityEngine;

/// <summary>
/// Local (non-networked) track: finds colliders, pads, track objects, waypoints and checkpoints by
/// scanning the loaded scene.
/// </summary>
public class LocalTrackBehaviour : AbstractTrackBehaviour
{
    private void Start()
    {
        // Colliders are gathered first so the lists are filled before pads, track objects and
        // checkpoints are set up.
        CollectTrackColliders();

        CollectPads();
        CollectTrackObjects();
        SetupWaypointsRoot();
        SetupStageCheckpoints();
    }

    /// <summary>
    /// Gets the name of the track object. For sending to the server (so that the right level is loaded) and showing start/end screens.
    /// </summary>
    /// <returns>a unique identifyer for the track (name or ID)</returns>
    public override string GetObjectName()
    {
        // Strips any path and extension from the level name, so "Levels/Canyon.unity" would give
        // "Canyon".
        return Path.GetFileNameWithoutExtension(Application.loadedLevelName);
    }

    /// <summary>
    /// Receives the message from a track object that has a change
    /// </summary>
    /// <param name="objId">id of the object which sent the message</param>
    public override void TrackMessageReceived(int objId, double netTime, byte[] message, NetworkMessageInfo messageInfo)
    {
        // Messages for unknown ids are logged and dropped rather than throwing, so a mismatched
        // track does not stop message handling.
        if (!TrackObjects.ContainsKey(objId))
        {
            DebugLog.Warn("Got a track message for an object (id = " + objId + ") this track " + GetObjectName() + " doesn't have");
            return;
        }

        TrackObjects[objId].MessageReceived(netTime, message, messageInfo);
    }

    protected override TrackObject[] GetAllTrackObjects()
    {
        // Only active scene objects are returned by FindObjectsOfType.
        return FindObjectsOfType(typeof(TrackObject)) as TrackObject[];
    }

    protected override TriggerAbstract[] GetAllPads()
    {
        var g = GameObject.Find("TriggerPads");
        // Requires a "TriggerPads" object in the scene; if it is missing, g is null and this
        // throws.
        return g.GetComponentsInChildren<TriggerAbstract>();
    }
	
	public override void SetupWaypointsRoot()
	{
        Waypoints = FindObjectOfType(typeof(WaypointsRoot)) as WaypointsRoot;
        Checkpoints = FindObjectOfType(typeof(CheckpointManager)) as CheckpointManager;
	}

    /// <summary>
    /// Returns non-trigger colliders whose own object is on the given layer, searched under every
    /// object on that layer.
    /// </summary>
    private List<Collider> CollectTrackCollidersOnLayer(string layerName)
    {
        var trackLayer = LayerMask.NameToLayer(layerName);
        var colliders = new List<Collider>();
        // Nested objects on the layer are visited both as roots and as children, so the same
        // collider can be added more than once.
        foreach (var g in FindObjectsOfType(typeof(GameObject)) as GameObject[])
        {
            if (g.layer != trackLayer)
                continue;

            foreach (var c in g.GetComponentsInChildren<Collider>())
            {
                // Skip triggers
                if (c.isTrigger)
                    continue;

                // Check if collider belongs to another object than our game object (meshes and particles are excluded)
                if (c.gameObject.layer != trackLayer)
                    continue;

                colliders.Add(c);
            }
        }
        return colliders;
    }

    private void CollectTrackColliders()
    {
        TrackGroundColliders = CollectTrackCollidersOnLayer("Track");
        TrackGroundForwardColliders = CollectTrackCollidersOnLayer("TrackForward");
        TrackGroundBackwardColliders = CollectTrackCollidersOnLayer("TrackBackward");
        TrackWallColliders = CollectTrackCollidersOnLayer("TrackWall");
        TrackShellColliders = CollectTrackCollidersOnLayer("TrackShell");
        // Built from the five per-layer lists in a fixed order; ground, forward and backward
        // ground, wall, then shell.
        TrackAllColliders = new List<Collider>();
        TrackAllColliders.AddRange(TrackGroundColliders);
        TrackAllColliders.AddRange(TrackGroundForwardColliders);
        TrackAllColliders.AddRange(TrackGroundBackwardColliders);
        TrackAllColliders.AddRange(TrackWallColliders);
        TrackAllColliders.AddRange(TrackShellColliders);
    }
}
