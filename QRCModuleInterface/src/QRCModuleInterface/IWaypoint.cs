using UnityEngine;
using System.Collections.Generic;
using QRCModuleInterface.Ai.Paths;

namespace QRCModuleInterface {

    /// <summary>
    /// Represents a waypoint with various maps to other waypoints.
    /// </summary>
    public interface IWaypoint {

        /// <summary>
        /// Gets the root of this waypoint.
        /// </summary>
        IWaypointsRoot Root { get; }

        /// <summary>
        /// The Unity object attached to this waypoint.
        /// </summary>
        Transform Transform { get; }

        /// <summary>
        /// Returns the success state of this waypoint.
        /// </summary>
        /// <param name="wp">The 'assumed' predecessor.</param>
        /// <param name="direction">The driving direction.</param>
        /// <returns>True, if 'wp' actually is a predecessor of this waypoint at the given direction, false otherwise.</returns>
        bool IsSuccessorOf(IWaypoint wp, TrackDirection direction);

        /// <summary>
        /// Returns the predecessor state of this waypoint.
        /// </summary>
        /// <param name="wp">The 'assumed' successor.</param>
        /// <param name="direction">The driving direction.</param>
        /// <returns>True, if 'wp' actually is the successor of this waypoint at the given direction, false otherwise.</returns>
        bool IsPredecessorOf(IWaypoint wp, TrackDirection direction);

        /// <summary>
        /// Returns the successors of this waypoint (array may be empty).
        /// </summary>
        /// <param name="direction">Allows control of who to get the predecessors from (either from sub children if in BOTH or just the main children if FORWARD or BACKWARD is specified).</param>
        /// <returns>The successors for this direction.</returns>
        IWaypoint[] GetSuccessors(TrackDirection direction);

        /// <summary>
        /// Returns the predecessors of this waypoint (array may be empty).
        /// </summary>
        /// <param name="direction">Allows control of who to get the successors from (either from sub children if in BOTH or just the main children if FORWARD or BACKWARD is specified).</param>
        /// <returns>The predecessors for this direction.</returns>
        IWaypoint[] GetPredecessors(TrackDirection direction);

        /// <summary>
        /// Sets the waypoints to be the successors.
        /// </summary>
        /// <param name="waypoints">List of waypoints.</param>
        /// <param name="direction">Track direction for which to add or remove the successors.</param>
        void SetSuccessors(IWaypoint[] waypoints, TrackDirection direction);

        /// <summary>
        /// Sets the waypoints to be the predecessors.
        /// </summary>
        /// <param name="waypoints">List of waypoints.</param>
        /// <param name="direction">Track direction for which to add or remove the predecessors.</param>
        void SetPredecessors(IWaypoint[] waypoints, TrackDirection direction);

        /// <summary>
        /// Adds a new successor to this waypoint.
        /// </summary>
        /// <param name="wp">The successor.</param>
        /// <param name="direction">The driving direction for this addition.</param>
        void AddSuccessor(IWaypoint wp, TrackDirection direction);

        /// <summary>
        /// Adds a new predecessor to this waypoint.
        /// </summary>
        /// <param name="wp">The predecessor.</param>
        /// <param name="direction">The driving direction for this addition.</param>
        void AddPredecessor(IWaypoint wp, TrackDirection direction);

        /// <summary>
        /// Removes a waypoint as successor from this waypoint.
        /// </summary>
        /// <param name="wp">The successor.</param>
        /// <param name="direction">The driving direction for this removal.</param>
        void RemoveSuccessor(IWaypoint wp, TrackDirection direction);

        /// <summary>
        /// Removes a waypoint as predecessor from this waypoint.
        /// </summary>
        /// <param name="wp">The predecessor.</param>
        /// <param name="direction">The driving direction for this removal.</param>
        void RemovePredecessor(IWaypoint wp, TrackDirection direction);

        /// <summary>
        /// Returns the id of this waypoint.
        /// </summary>
        /// <returns>The id of this waypoint.</returns>
        int GetID(TrackDirection direction);

        /// <summary>
        /// Returns the path segments (in the given direction) of this waypoint. Might return empty array.
        /// </summary>
        /// <param name="direction">The race direction.</param>
        /// <returns>The path segments.</returns>
        IPathSegment[] GetPathSegments(TrackDirection direction);

        /// <summary>
        /// Returns all paths through this waypoint (in a given direction).
        /// </summary>
        /// <param name="direction">The racing direction.</param>
        /// <returns>Array of paths. May be empty.</returns>
        IAiPath[] GetPaths(TrackDirection direction);

        /// <summary>
        /// Sets the id of this waypoint.
        /// </summary>
        /// <param name="id">The new id.</param>
        /// <param name="direction">The driving direction.</param>
        void SetID(int id, TrackDirection direction);

        /// <summary>
        /// Gets or sets the current position of this waypoint.
        /// </summary>
        Vector3 Position { get; set; }
    }
}
