/*
 * Hand-built waypoint graph for test scenes. Successor links come from the inspector; in Awake
 * each waypoint appends itself to its successors' predecessor arrays, so both directions exist
 * before any Start runs. Start then adds one PathSegmentDummy per predecessor, successor and
 * next-successor triple, all forward. Queries ignore the track direction and the mutators do
 * nothing.
 */
using System;
using System.Linq;
using UnityEngine;
using QRCModuleInterface;
using QRCModuleInterface.Ai.Paths;
 
public class WaypointDummy : MonoBehaviour, IWaypoint
{
    public int             id;
    /// <summary>
    /// Starts from inspector values and gains one entry for each waypoint listing this one as a
    /// successor.
    /// </summary>
    public WaypointDummy[] predecessors;
    public WaypointDummy[] successors;

    public Transform Transform { get { return transform; } }

    public Vector3 Position
    {
        get { return transform.position; }
        set { transform.position = value; }
    }

    public IWaypointsRoot Root { get { return WaypointRootDummy.INSTANCE; } }

    public void AddPredecessor(IWaypoint wp, TrackDirection direction) { }

    public void AddSuccessor(IWaypoint wp, TrackDirection direction) { }

    public int GetID(TrackDirection direction)
    {
        return id;
    }

    public IAiPath[] GetPaths(TrackDirection direction)
    {
        return new IAiPath[0];
    }

    public IPathSegment[] GetPathSegments(TrackDirection direction)
    {
        // Returns the segments CreatePathSegments attached, so it is empty before Start.
        return GetComponents<PathSegmentDummy>();
    }

    public IWaypoint[] GetPredecessors(TrackDirection direction)
    {
        return predecessors;
    }

    public IWaypoint[] GetSuccessors(TrackDirection direction)
    {
        return successors;
    }

    public bool IsPredecessorOf(IWaypoint wp, TrackDirection direction)
    {
        // Checks only this waypoint's own successor list, using the id-based Equals below.
        return successors.Contains(wp);
    }

    public bool IsSuccessorOf(IWaypoint wp, TrackDirection direction)
    {
        return predecessors.Contains(wp);
    }

    public void RemovePredecessor(IWaypoint wp, TrackDirection direction) { }

    public void RemoveSuccessor(IWaypoint wp, TrackDirection direction) { }

    public void SetID(int id, TrackDirection direction) { }

    public void SetPredecessors(IWaypoint[] waypoints, TrackDirection direction) { }

    public void SetSuccessors(IWaypoint[] waypoints, TrackDirection direction) { }

    public override bool Equals(object o)
    {
        // Equality and hashing use only id, so two waypoints sharing an id match in Contains
        // lookups.
        return o is WaypointDummy ? ((WaypointDummy)o).id == id : false;
    }

    public override int GetHashCode()
    {
        return id.GetHashCode();
    }

    void Awake()
    {
        foreach (WaypointDummy wd in successors)
        {
            // Rebuilds the successor's array with this waypoint appended, since arrays cannot grow
            // in place.
            wd.predecessors = wd.predecessors.Concat(new WaypointDummy[] { this }).ToArray();
        }
    }

    // Use this for initialization
    void Start()
    {
        // Runs after every Awake, so predecessor lists are complete when segments are built.
        CreatePathSegments();
    }

    void CreatePathSegments()
    {
        // One predecessor and two successors with one successor each give 1×2×1 = 2 segments; no
        // predecessors, or successors without successors, give none.
        foreach (WaypointDummy wdPrev in predecessors)
        {
            foreach (WaypointDummy wdNext in successors)
            {
                foreach (WaypointDummy wdNextNext in wdNext.successors)
                {
                    var seg = gameObject.AddComponent<PathSegmentDummy>();
                    seg.prevPoint = wdPrev;
                    seg.nextPoint = wdNext;
                    seg.nextnextPoint = wdNextNext;
                    seg.direction = TrackDirection.FORWARD;
                    seg.Init();
                }
            }
        }
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.magenta;

        foreach (WaypointDummy wd in successors)
        {
            Gizmos.DrawLine(transform.position, wd.transform.position);

            // Turns the waypoint toward each successor in turn, leaving it facing the last; the
            // cube and red forward line below use that rotation.
            transform.rotation = Quaternion.LookRotation(wd.transform.position - transform.position);
        }

        // Id 0 is drawn blue, all others cyan.
        Gizmos.color = ( id == 0 ) ? Color.blue : Color.cyan;
        Gizmos.matrix = Matrix4x4.TRS(transform.position, transform.rotation, transform.lossyScale);
        Gizmos.DrawCube(Vector3.zero, Vector3.one);
        Gizmos.color = Color.red;
        Gizmos.DrawLine(Vector3.zero, Vector3.forward);
    }
}
