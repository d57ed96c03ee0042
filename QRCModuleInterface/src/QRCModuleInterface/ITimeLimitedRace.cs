namespace QRCModuleInterface {

    /// <summary>
    /// Represents a race that is time limited.
    /// </summary>
    public interface ITimeLimitedRace {

        /// <summary>
        /// The current elapsed race time.
        /// </summary>
        float RaceTime { get; }

        /// <summary>
        /// The total duration of the race.
        /// </summary>
        float Duration { get; }
    }
}
