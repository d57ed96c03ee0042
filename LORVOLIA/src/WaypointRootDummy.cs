/*
 * Root waypoint that sets itself as the static INSTANCE, which every WaypointDummy returns as
 * Root, when enabled.
 */
using UnityEngine;
using QRCModuleInterface;

public class WaypointRootDummy : WaypointDummy, IWaypointsRoot
{
    public static WaypointRootDummy INSTANCE;

    public event ChangedWaypoints OnChangedWaypoints;

    void OnEnable()
    {
        INSTANCE = this;
    }
}
