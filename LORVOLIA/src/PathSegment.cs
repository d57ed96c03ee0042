/*
 * Attached next to a Waypoint, this builds the curve piece that leads from that waypoint toward
 * the next one for AI paths. Awake caches the Waypoint. Init then fits a Catmull-Rom segment
 * through the previous, own, next and next-next positions and wraps it in a LinearProxySegment.
 * Start calls Init only once all three neighbours are assigned.
 */
using UnityEngine;
using QRCModuleInterface.Ai.Paths;
using QRCModuleInterface;
using LORVOLIA.GameIndependent.Shared.DebugLog;

/// <summary>
/// Awake and Start also run in the editor, so segments are built outside play mode too.
/// </summary>
[ExecuteInEditMode]
public class PathSegment : MonoBehaviour, IPathSegment
{

    public TrackDirection direction;

    public Waypoint prevPoint;
    public Waypoint nextPoint;
    public Waypoint nextnextPoint;

    private LinearProxySegment spline;

    public enum PathSegmentDirection
    {
        FORWARD = 0,
        BACKWARD = 1,
        BOTH = 2
    }

    /**
     * PreviousWaypoint returns the prev waypoint
     */
    public IWaypoint PreviousWaypoint
    {
        get { return prevPoint; }
    }

    /**
     * ThisWaypoint will return the this waypoint
     */
    public IWaypoint ThisWaypoint { get; private set; }

    /**
     * Nextwaypoint returns the post waypoint
     */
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
        get
        {
            return spline;
        }
    }

    /// <summary>
    /// Reports 0 until the spline exists, that is, before Init or while a neighbour is missing.
    /// </summary>
    public float Length
    {
        get
        {
            if (spline != null)
            {
                return spline.Length;
            }
            return 0;
        }
    }


    public void Init()
    {
        InitSplineSegment();
    }

    void Awake()
    {
        ThisWaypoint = GetComponent<Waypoint>();
    }

    // Use this for initialization
    void Start()
    {
        // this is just a fallback. In normal circumstances the Init
        // function is called by the waypointRoot
        if (prevPoint != null && nextPoint != null && nextnextPoint != null)
        {
            Init();
        }
    }

    /**
     * Initializes the spline segment
     */
    private void InitSplineSegment()
    {
        if (prevPoint == null || nextPoint == null || nextnextPoint == null)
        {
            // This message reads ThisWaypoint, so it depends on Awake having found a Waypoint on
            // the same object.
            DebugLog.Error("This waypoint point is not correctly setup. forward ID=" + ThisWaypoint.GetID(TrackDirection.FORWARD));
            return;
        }

        ISplineSegment originalSpline = new CatmullRomeSegment(prevPoint.Position,
            transform.position, nextPoint.Position, nextnextPoint.Position);
        spline = new LinearProxySegment(20, originalSpline, transform.up);
    }

}
