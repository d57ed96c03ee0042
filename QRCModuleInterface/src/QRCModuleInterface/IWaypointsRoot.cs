namespace QRCModuleInterface {
    /// <summary>
    /// Will be called when the waypoints changed.
    /// </summary>
    /// <param name="waypoints">All the waypoints.</param>
    public delegate void ChangedWaypoints(IWaypoint[] waypoints);

    /// <summary>
    /// The root of all waypoints.
    /// </summary>
    public interface IWaypointsRoot {

        /// <summary>
        /// Occurs when the waypoints changed.
        /// </summary>
        event ChangedWaypoints OnChangedWaypoints;
    }
}
