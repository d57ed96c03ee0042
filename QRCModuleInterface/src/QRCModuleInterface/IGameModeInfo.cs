using System.Collections.Generic;
using QRCModuleInterface.Racer;

namespace QRCModuleInterface {
    /// <summary>
    /// Provides some basic information of the current game mode.
    /// </summary>
    public interface IGameModeInfo {

        /// <summary>
        /// Returns a list of all <see cref="IRacerBase"/>s sorted by their place (first place to last place).
        /// </summary>
        /// <returns>The sorted list.</returns>
        IList<IRacerBase> GetSortedRacers();
    }
}
