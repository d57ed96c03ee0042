namespace QRCModuleInterface {

    /// <summary>
    /// Interface for a race which will get buffed (power up) when the race progresses.
    /// </summary>
    public interface IBuffRace {

        /// <summary>
        /// The amount of buffs that will be applied throughout the race.
        /// </summary>
        int BuffCount { get; }
    }
}
