using UnityEngine;

namespace QRCModuleInterface.Ai.Paths {

    /// <summary>
    /// Represents the spline between three waypoints.
    /// </summary>
    public interface ISplineSegment {

        /// <summary>
        /// The start position of the segment, most likely the position of the waypoint that was passed before this one.
        /// </summary>
        Vector3 StartPoint { get; }

        /// <summary>
        /// The end position of the segment, most likely the position of the waypoint where the racer should go to.
        /// </summary>
        Vector3 EndPoint { get; }

        /// <summary>
        /// The arc length of the spline.
        /// </summary>
        float Length { get; }

        /// <summary>
        /// Interpolates the spline between StartPoint and EndPoint.
        /// </summary>
        /// <param name="t">Position on spline as parameter between 0 and 1. 
        /// Incrementally map the expected spline length from 0 to 1, so that a t-increment of 0.5 represents half the path-length across the spline.</param>
        /// <returns>The position of the racer along the spline.</returns>
        Vector3 Interpolate(float t);

        /// <summary>
        /// Interpolates the spline between StartPoint and EndPoint.
        /// </summary>
        /// <param name="t">Position on spline as parameter between 0 and 1. 
        /// Incrementally map the expected spline length from 0 to 1, so that a t-increment of 0.5 represents half the path-length across the spline.</param>
        /// <param name="rot">Calculated rotation in the position on the spline.</param>
        /// <returns>The position of the racer along the spline.</returns>
        Vector3 Interpolate(float t, out Quaternion rot);
    }
}
