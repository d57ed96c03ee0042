/*
 * Exposes three assigned WaypointDummy neighbours and its own WaypointDummy as IPathSegment
 * waypoints. Init builds the spline from their positions, and until then Spline is null and Length
 * is 0.
 */
using UnityEngine;
using QRCModuleInterface.Ai.Paths;
using QRCModuleInterface;

/// <summary>
/// Test twin of PathSegment between WaypointDummy objects: the same Catmull-Rom spline,
/// sampled the same way.
/// </summary>
public class PathSegmentDummy : MonoBehaviour, IPathSegment
{
    public TrackDirection direction;

    public WaypointDummy prevPoint;
    public WaypointDummy nextPoint;
    public WaypointDummy nextnextPoint;

    private LinearProxySegment spline;

    public IWaypoint PreviousWaypoint
    {
        get { return prevPoint; }
    }

    public IWaypoint ThisWaypoint
    {
        // Looked up on every read, this is null if the GameObject has no WaypointDummy; Init uses
        // transform.position either way.
        get { return GetComponent<WaypointDummy>(); }
    }

    public IWaypoint NextWaypoint
    {
        get { return nextPoint; }
    }

    public IWaypoint NextNextWaypoint
    {
        get { return nextnextPoint; }
    }

    public ISplineSegment Spline
    {
        get { return spline; }
    }

    public float Length
    {
        get { return spline != null ? spline.Length : 0; }
    }

    public void Init()
    {
        // All three neighbour references must be assigned before Init, or reading Position fails.
        ISplineSegment originalSpline = new CatmullRomeSegment(prevPoint.Position,
            transform.position, nextPoint.Position, nextnextPoint.Position);
        spline = new LinearProxySegment(20, originalSpline, transform.up);
    }
}
