using QRCModuleInterface.Racer;

namespace QRCModuleInterface {
    /// <summary>
    /// Represents a player.
    /// </summary>
    public interface IPlayer {

        /// <summary>
        /// Returns the player's name.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Returns the player's <see cref="IRacerBase"/> instance.
        /// </summary>
        IRacerBase Racer { get; }

        /// <summary>
        /// Unlocks the player control.
        /// </summary>
        void UnlockControl();

        /// <summary>
        /// Locks the player control.
        /// </summary>
        void LockControl();
    }
}
