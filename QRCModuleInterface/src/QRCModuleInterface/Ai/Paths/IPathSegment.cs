using UnityEngine;

namespace QRCModuleInterface.Ai.Paths {

    /// <summary>
    /// Represents a segment of a path between three waypoints.
    /// </summary>
    public interface IPathSegment {

        /// <summary>
        /// The waypoint that should be passed before this one is picked as a racer's target waypoint.
        /// </summary>
        IWaypoint PreviousWaypoint { get; }

        /// <summary>
        /// Gets this segment's waypoint.
        /// </summary>
        IWaypoint ThisWaypoint { get; }

        /// <summary>
        /// Gets the waypoint a racer should go to from here.
        /// </summary>
        IWaypoint NextWaypoint { get; }

        /// <summary>
        /// Gets the waypoint a racer should go to after nextWaypoint is passed.
        /// </summary>
        IWaypoint NextNextWaypoint { get; }

        /// <summary>
        /// Gets the length of the segment, this is the distance between thisWaypoint and nextWaypoint.
        /// </summary>
        float Length { get; }

        /// <summary>
        /// Gets the spline of the segment.
        /// </summary>
        ISplineSegment Spline { get; }
    }
}
