using UnityEngine;

namespace QRCModuleInterface.Ai.Paths {

    /// <summary>
    /// Represents a path from one waypoint to another.
    /// </summary>
    public interface IAiPath {

        /// <summary>
        /// Gets the difficulty of the path.
        /// </summary>
        PathDifficulty Difficulty { get; }

        /// <summary>
        /// Gets a value indicating whether this instance is the shortest path available.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is the shortest path; otherwise, <c>false</c>.
        /// </value>
        bool IsShortestPath { get; }

        /// <summary>
        /// Gets a value indicating whether this instance is the fastest path available.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is the fastest path; otherwise, <c>false</c>.
        /// </value>
        bool IsEnergyPath { get; }

        /// <summary>
        /// Returns the driving direction of this path.
        /// </summary>
        TrackDirection Direction { get; }

        /// <summary>
        /// Finds a path.
        /// </summary>
        /// <returns>The array of waypoints that makes up the path. Empty array is path could not be resolved.</returns>
        IWaypoint[] GetPath();
    }
}
