/*
 * A node in a directed waypoint graph with separate successor and predecessor arrays for each
 * TrackDirection. PathSegment components on the same object are cached per direction, and
 * GetPathSegments keeps only those whose next point is still a successor. Enabling or disabling
 * the component adds this node to, or removes it from, its predecessors' successor arrays while
 * its own links stay. Equality and hashing use only the two IDs, and Except, Contains and
 * List.Remove below rely on that.
 */
using System.Collections.Generic;
using QRCModuleInterface;
using LORVOLIA.GameIndependent.Shared.DebugLog;
using LORVOLIA.GameIndependent.Shared.Utility;
using System.Linq;
using System;
using QRCModuleInterface.Ai.Paths;

[UnityEngine.ExecuteInEditMode]
public class Waypoint : UnityEngine.MonoBehaviour, QRCModuleInterface.IWaypoint
{
    #region fields & properties

    /// <summary>
    /// In play mode Start toggles the waypoint off through the root, which unlinks it and raises
    /// the change event.
    /// </summary>
    public bool startDisabled;

    /// <summary>
    /// Awake replaces null arrays with empty ones before any loop reads them.
    /// </summary>
    public Waypoint[] forwardSuccessors;
    public Waypoint[] forwardPredecessors;
    public Waypoint[] backwardSuccessors;
    public Waypoint[] backwardPredecessors;

    /// <summary>
    /// These stay -1 until assigned; the root orders its children by them, and Equals compares
    /// both.
    /// </summary>
    public int forwardID = -1;
    public int backwardID = -1;

    public float height = 4;

    /// <summary>
    /// Found on first OnEnable as the nearest WaypointsRoot parent; the root assigns itself in
    /// Awake.
    /// </summary>
    protected WaypointsRoot root;

    public QRCModuleInterface.IWaypointsRoot Root
    {
        get
        {
            return this.root;
        }
    }

    public PathSegment[] ForwardSegments
    {
        get;
        private set;
    }

    public PathSegment[] BackwardSegments
    {
        get;
        private set;
    }

    /// <summary>
    /// Segments whose next point is no longer a successor, such as one leading to a disabled
    /// waypoint, are left out.
    /// </summary>
    public QRCModuleInterface.Ai.Paths.IPathSegment[] GetPathSegments(TrackDirection direction)
    {
        return direction == TrackDirection.FORWARD ?
            ForwardSegments.Where(ps => GetSuccessors(direction).Contains(ps.nextPoint)).ToArray() :
            BackwardSegments.Where(ps => GetSuccessors(direction).Contains(ps.nextPoint)).ToArray();
    }

    public QRCModuleInterface.Ai.Paths.IAiPath[] GetPaths(TrackDirection direction)
    {
        return this.GetComponents<FuzzyPath>().Where(p => p.direction == direction).ToArray();
    }

    public int GetID(TrackDirection dir)
    {
        return dir == TrackDirection.FORWARD ? forwardID : backwardID;
    }

    public void SetID(int id, TrackDirection dir)
    {
        if (dir == TrackDirection.FORWARD)
            forwardID = id;
        else
            backwardID = id;
    }

    public UnityEngine.Transform Transform
    {
        get { return gameObject.transform; }
    }

    public UnityEngine.Vector3 Position
    {
        get
        {
            return this.transform.position;
        }
        set { throw new NotImplementedException("why should this be settable?"); }
    }

    #endregion

    #region methods

    /// <summary>
    /// Casts down along the waypoint's own down axis. On a hit it keeps forward, turns up toward
    /// the ground normal and sits height units above the hit point. For example, a hit at (0,0,0)
    /// on flat ground with height 4 gives (0,4,0).
    /// </summary>
    public void Adjust()
    {
        UnityEngine.RaycastHit hit;

        if (UnityEngine.Physics.Raycast(this.transform.position, -this.transform.up, out hit))
        {
            this.transform.rotation = UnityEngine.Quaternion.LookRotation(this.transform.forward, hit.normal);
            UnityEngine.Vector3 newPos = this.transform.up * height;
            this.transform.position = new UnityEngine.Vector3(hit.point.x + newPos.x, hit.point.y + newPos.y, hit.point.z + newPos.z);
            foreach (PathSegment seg in this.GetComponents<PathSegment>())
                seg.Init();

            InitSegments();
        }
        else
        {
            // Reads the ID through root, so root must already be assigned.
            DebugLog.Error("Waypoint " + this.GetID(this.root.showDirection) + " is not above ground!");
        }
    }

    /// <summary>
    /// Rebuilds both caches from the PathSegment components now on the object; call it again after
    /// segments are added or destroyed.
    /// </summary>
    public void InitSegments()
    {
        ForwardSegments = this.GetComponents<PathSegment>().Where(ps => ps.direction == TrackDirection.FORWARD).ToArray();
        BackwardSegments = this.GetComponents<PathSegment>().Where(ps => ps.direction == TrackDirection.BACKWARD).ToArray();
    }

    public void ClearSegments()
    {
        // DestroyImmediate removes each segment at once, so the InitSegments call after the loop
        // no longer sees them.
        foreach (var s in ForwardSegments.Concat(BackwardSegments))
        {
            UnityEngine.Object.DestroyImmediate(s);
        }

        InitSegments();
    }

    protected virtual void Awake()
    {
        // Work on empty arrays instead of nulls to prevent exceptions
        if (forwardPredecessors == null)
            forwardPredecessors = new Waypoint[0];
        if (forwardSuccessors == null)
            forwardSuccessors = new Waypoint[0];
        if (backwardPredecessors == null)
            backwardPredecessors = new Waypoint[0];
        if (backwardSuccessors == null)
            backwardSuccessors = new Waypoint[0];

        this.InitSegments();
    }

    private void Start()
    {
        // ExecuteInEditMode makes Start run in the editor too; this check keeps startDisabled from
        // disabling the waypoint there.
        if (UnityEngine.Application.isPlaying)
        {
            if (this.startDisabled)
            {
                this.root.ToggleWaypoint(this);
            }
        }
    }

    protected virtual void OnEnable()
    {
        // The parent search and segment init run only while root is unset, and later enables just
        // relink.
        if (this.root == null)
        {
            this.root = LORVOLIAGameObject.FindFirstParent<WaypointsRoot>(this);
            this.InitSegments();
        }
        Enable();
    }

    private void OnDisable()
    {
        Disable();
    }

    public bool IsSuccessorOf(QRCModuleInterface.IWaypoint cp, TrackDirection direction)
    {
        return cp.GetSuccessors(direction).Contains(this);
    }

    public bool IsPredecessorOf(QRCModuleInterface.IWaypoint cp, TrackDirection direction)
    {
        return cp.GetPredecessors(direction).Contains(this);
    }

    /// <summary>
    /// Stores the given array itself and leaves the other waypoint's predecessor links untouched.
    /// </summary>
    public void SetSuccessors(Waypoint[] waypoints, TrackDirection dir)
    {
        if (dir == TrackDirection.FORWARD)
            forwardSuccessors = waypoints;
        else
            backwardSuccessors = waypoints;
    }

    public void SetPredecessors(Waypoint[] waypoints, TrackDirection dir)
    {
        if (dir == TrackDirection.FORWARD)
            forwardPredecessors = waypoints;
        else
            backwardPredecessors = waypoints;
    }

    public QRCModuleInterface.IWaypoint[] GetSuccessors(TrackDirection dir)
    {
        if (dir == TrackDirection.FORWARD)
            return forwardSuccessors;
        else
            return backwardSuccessors;
    }

    public QRCModuleInterface.IWaypoint[] GetPredecessors(TrackDirection dir)
    {
        if (dir == TrackDirection.FORWARD)
            return forwardPredecessors;
        else
            return backwardPredecessors;
    }

    /// <summary>
    /// Appends without checking for duplicates or null; CheckConsistency removes such entries.
    /// </summary>
    public void AddSuccessor(Waypoint wp, TrackDirection dir)
    {
        if (dir == TrackDirection.FORWARD)
            this.forwardSuccessors = this.forwardSuccessors.Concat(new Waypoint[] { wp }).ToArray();
        else
            this.backwardSuccessors = this.backwardSuccessors.Concat(new Waypoint[] { wp }).ToArray();
    }

    public void AddPredecessor(Waypoint wp, TrackDirection dir)
    {
        if (dir == TrackDirection.FORWARD)
            this.forwardPredecessors = this.forwardPredecessors.Concat(new Waypoint[] { wp }).ToArray();
        else
            this.backwardPredecessors = this.backwardPredecessors.Concat(new Waypoint[] { wp }).ToArray();
    }

    /// <summary>
    /// Except compares with the ID-based Equals and returns distinct items. It removes every entry
    /// whose IDs match wp and also collapses remaining entries that share IDs.
    /// </summary>
    public void RemoveSuccessor(Waypoint wp, TrackDirection dir)
    {
        if (dir == TrackDirection.FORWARD)
            this.forwardSuccessors = this.forwardSuccessors.Except(new Waypoint[] { wp }).ToArray();
        else
            this.backwardSuccessors = this.backwardSuccessors.Except(new Waypoint[] { wp }).ToArray();
    }

    public void RemovePredecessor(Waypoint wp, TrackDirection dir)
    {
        if (dir == TrackDirection.FORWARD)
            this.forwardPredecessors = this.forwardPredecessors.Except(new Waypoint[] { wp }).ToArray();
        else
            this.backwardPredecessors = this.backwardPredecessors.Except(new Waypoint[] { wp }).ToArray();
    }

    public PathSegment[] GetSegments(TrackDirection dir)
    {
        if (dir == TrackDirection.FORWARD)
        {
            if (ForwardSegments == null)
                this.InitSegments();
            return ForwardSegments;
        }
        else
        {
            if (BackwardSegments == null)
                this.InitSegments();
            return BackwardSegments;
        }
    }

    /// <summary>
    /// Removes nulls, self-links and repeated entries from all four link arrays.
    /// </summary>
    public void CheckConsistency()
    {
        CheckArray(ref forwardSuccessors);
        CheckArray(ref forwardPredecessors);
        CheckArray(ref backwardSuccessors);
        CheckArray(ref backwardPredecessors);
    }

    private void CheckArray(ref Waypoint[] array)
    {
        var items = array;
        // Keeps an entry only at its first position by reference, so duplicates are found by
        // identity rather than by IDs, and Unity's != also drops destroyed waypoints. For example,
        // [A, null, this, A, B] becomes [A, B].
        array = items.Where((obj, i) => obj != null && obj != this && Array.FindIndex(items, o => ReferenceEquals(o, obj)) == i).ToArray();
    }

    /// <summary>
    /// The interface overloads go through a List and the IWaypoint setters, which keep only
    /// Waypoint instances.
    /// </summary>
    public void AddPredecessor(IWaypoint wp, TrackDirection direction)
    {
        var preds = GetPredecessors(direction).ToList();
        preds.Add(wp);
        SetPredecessors(preds.ToArray(), direction);
    }

    public void AddSuccessor(IWaypoint wp, TrackDirection direction)
    {
        var succs = GetSuccessors(direction).ToList();
        succs.Add(wp);
        SetSuccessors(succs.ToArray(), direction);
    }

    /// <summary>
    /// List.Remove drops only the first entry that Equals wp by IDs, and that entry may be a
    /// different waypoint with the same IDs.
    /// </summary>
    public void RemovePredecessor(IWaypoint wp, TrackDirection direction)
    {
        var preds = GetPredecessors(direction).ToList();
        preds.Remove(wp);
        SetPredecessors(preds.ToArray(), direction);
    }

    public void RemoveSuccessor(IWaypoint wp, TrackDirection direction)
    {
        var succs = GetSuccessors(direction).ToList();
        succs.Remove(wp);
        SetSuccessors(succs.ToArray(), direction);
    }

    public void SetPredecessors(IWaypoint[] waypoints, TrackDirection direction)
    {
        if (direction == TrackDirection.FORWARD)
            this.forwardPredecessors = AsWaypoints(waypoints);
        else
            this.backwardPredecessors = AsWaypoints(waypoints);
    }

    public void SetSuccessors(IWaypoint[] waypoints, TrackDirection direction)
    {
        if (direction == TrackDirection.FORWARD)
            this.forwardSuccessors = AsWaypoints(waypoints);
        else
            this.backwardSuccessors = AsWaypoints(waypoints);
    }

    /// <summary>
    /// Returns the same array when it already is a Waypoint[]. Otherwise it copies just the
    /// elements that are Waypoint, so nulls and other IWaypoint types are dropped.
    /// </summary>
    private static Waypoint[] AsWaypoints(IWaypoint[] waypoints)
    {
        if (waypoints == null)
            return null;
        return waypoints as Waypoint[] ?? waypoints.OfType<Waypoint>().ToArray();
    }

    public void Toggle()
    {
        // Changing enabled makes Unity call OnEnable or OnDisable, which relink or unlink this
        // waypoint.
        this.enabled = !this.enabled;
    }

    /// <summary>
    /// Unlinks this node by reference from each predecessor's successor array in the matching
    /// direction. This node's own predecessor arrays stay intact so Enable can restore the links.
    /// </summary>
    private void Disable()
    {
        foreach (var predecessor in this.forwardPredecessors)
        {
            predecessor.forwardSuccessors = predecessor.forwardSuccessors.Where(succ => succ != this).ToArray();
        }
        foreach (var predecessor in this.backwardPredecessors)
        {
            predecessor.backwardSuccessors = predecessor.backwardSuccessors.Where(succ => succ != this).ToArray();
        }
    }

    private void Enable()
    {
        foreach (var predecessor in this.forwardPredecessors)
        {
            // The reference check keeps repeated enables from adding this waypoint twice.
            if (!predecessor.forwardSuccessors.Any(succ => ReferenceEquals(succ, this)))
            {
                predecessor.forwardSuccessors = predecessor.forwardSuccessors.Concat(new Waypoint[] { this }).ToArray();
            }
        }
        foreach (var predecessor in this.backwardPredecessors)
        {
            if (!predecessor.backwardSuccessors.Any(succ => ReferenceEquals(succ, this)))
            {
                predecessor.backwardSuccessors = predecessor.backwardSuccessors.Concat(new Waypoint[] { this }).ToArray();
            }
        }
    }

    /// <summary>
    /// Identity is ignored: two waypoints with the same forward and backward IDs are equal,
    /// including two still at -1.
    /// </summary>
    public override bool Equals(object o)
    {
        return Equals(o as IWaypoint);
    }

    public bool Equals(IWaypoint wp)
    {
        if (wp != null)
            return (this.GetID(TrackDirection.FORWARD) == wp.GetID(TrackDirection.FORWARD)) && (this.GetID(TrackDirection.BACKWARD) == wp.GetID(TrackDirection.BACKWARD));
        else
            return false;
    }

    /// <summary>
    /// Sums the two IDs' hash codes so equal waypoints hash alike; swapped pairs such as 3/5 and
    /// 5/3 also collide.
    /// </summary>
    public override int GetHashCode()
    {
        return GetID(TrackDirection.FORWARD).GetHashCode() + GetID(TrackDirection.BACKWARD).GetHashCode();
    }
    #endregion
}
