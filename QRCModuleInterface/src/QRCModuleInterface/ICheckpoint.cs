using UnityEngine;

namespace QRCModuleInterface {
    /// <summary>
    /// Represents a checkpoint on the track
    /// </summary>
    public interface ICheckpoint {

        /// <summary>
        /// Returns the ID of this checkpoint.
        /// </summary>
        int ID { get; }

        /// <summary>
        /// Returns true if this checkpoint is a "start finish" checkpoint.
        /// </summary>
        bool IsStartFinish { get; }

        /// <summary>
        /// Returns true if this checkpoint is a stage start.
        /// </summary>
        bool IsStageStart { get; }

        /// <summary>
        /// Returns the width of the track at this checkpoint.
        /// </summary>
        float TrackWidth { get; set; }

        /// <summary>
        /// Returns the position where respawns for this checkpoint get calculated from.
        /// </summary>
        Vector3 RespawnPoint { get; }

        /// <summary>
        /// Returns the respawn normal of this checkpoint.
        /// </summary>
        Vector3 RespawnNormal { get; }

        /// <summary>
        /// Returns the forward directions for the two ways to pass this checkpoint in forward direction.
        /// </summary>
        Vector3[] ForwardRaceDirections { get; }

        /// <summary>
        /// Returns the forward directions for the two ways to pass this checkpoint in backward direction.
        /// </summary>
        Vector3[] BackwardRaceDirections { get; }


        /// <summary>
        /// Returns the successors (in the given direction) of this checkpoint. Might return empty array.
        /// </summary>
        /// <param name="direction">The race direction.</param>
        /// <returns>The successor checkpoints.</returns>
        ICheckpoint[] GetSuccessors(TrackDirection direction);

        /// <summary>
        /// Returns the predecessors (in the given direction) of this checkpoint. Might return empty array.
        /// </summary>
        /// <param name="direction">The race direction.</param>
        /// <returns>The predecessor checkpoints.</returns>
        ICheckpoint[] GetPredecessors(TrackDirection direction);

        /// <summary>
        /// Returns true if the specified checkpoint is a succesor of this checkpoint.
        /// </summary>
        /// <param name="cp">The checkpoint.</param>
        /// <param name="direction">The race direction.</param>
        bool IsSuccessorOf(ICheckpoint cp, TrackDirection direction);

        /// <summary>
        /// Returns true if the specified checkpoint is a predecessor of this checkpoint.
        /// </summary>
        /// <param name="cp">The checkpoint.</param>
        /// <param name="direction">The race direction.</param>
        bool IsPredecessorOf(ICheckpoint cp, TrackDirection direction);

        /// <summary>
        /// Returns the representative waypoint for the given direction.
        /// </summary>
        /// <param name="dir">The racing direction.</param>
        /// <returns>The representative waypoint.</returns>
        IWaypoint GetWaypoint(TrackDirection dir);

        /// <summary>
        /// Returns the forward vector of the checkpoint for the respective driving direction.
        /// </summary>
        /// <param name="dir">The driving direction.</param>
        /// <returns>The forward vector.</returns>
        Vector3 GetForward(TrackDirection dir);

        #region IMPLEMENTATION_DETAILS_DO_NOT_USE_DIRECTLY!


        /// <summary>
        /// For internal use only.
        /// </summary>
        GameObject UnityObject { get; }

        #endregion

        /// <summary>
        /// Holds the position of the checkpoint.
        /// </summary>
        Vector3 Position { get; set; }
    }
}
