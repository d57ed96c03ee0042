namespace QRCModuleInterface.Racer {
    /// <summary>
    /// Represents an object that can be notified if a racer has changed his current checkpoint.
    /// </summary>
    public delegate void CheckpointEventHandler(object sender, ICheckpoint newCheckpoint);

    /// <summary>
    /// Represents a recorder for a <see cref="IRacerBase"/>'s passing of <see cref="ICheckpoint"/>s.
    /// </summary>
    public interface ICheckpointRecorder {

        /// <summary>
        /// Occurs when the checkpoint of the corresponding racer changes.
        /// </summary>
        event CheckpointEventHandler CheckpointChanged;

        /// <summary>
        /// The last <see cref="ICheckpoint"/> the <see cref="IRacerBase"/> has passed.
        /// </summary>
        ICheckpoint CurrentCheckpoint { get; }

        /// <summary>
        /// Initializes a new state of racing.
        /// Calling this method will start a new race.
        /// </summary>
        /// <param name="first">The first <see cref="ICheckpoint"/> which a <see cref="IRacerBase"/> will approach. Given <paramref name="first"/> will be automatically handled as the current <see cref="ICheckpoint"/> of the corresponding <see cref="IRacerBase"/>.</param>
        void Init(ICheckpoint first);
    }
}
