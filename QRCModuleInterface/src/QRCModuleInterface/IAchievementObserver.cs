using System.Collections;

namespace QRCModuleInterface {

    /// <summary>
    /// Interface for Achievement observers.
    /// </summary>
    public interface IAchievementObserver {

        /// <summary>
        /// Adds the observer to the game mode.
        /// </summary>
        /// <param name="match">The game mode.</param>
        void Setup(AGameMode match);

        /// <summary>
        /// Removes the observer from the game mode.
        /// </summary>
        void Teardown();

        /// <summary>
        /// Called when the match has ended. All observers will be called, no matter what changes have been made to the hashtable.
        /// </summary>
        /// <param name="data">Hashtable for the match end action event.</param>
        void OnMatchEnd(Hashtable data);
    }
}
