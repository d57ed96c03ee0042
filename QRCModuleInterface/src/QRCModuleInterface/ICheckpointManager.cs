namespace QRCModuleInterface {

    /// <summary>
    /// Monitors <see cref="ICheckpoint"/>s.
    /// </summary>
    public interface ICheckpointManager {

        /// <summary>
        /// Returns all the managed checkpoints.
        /// </summary>
        ICheckpoint[] Checkpoints { get; }

        /// <summary>
        /// Returns the last checkpoint in the given direction.
        /// </summary>
        /// <param name="direction">The track direction.</param>
        /// <returns>The last (farthest) checkpoint.</returns>
        ICheckpoint Last(TrackDirection direction);
    }
}
