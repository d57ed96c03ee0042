namespace QRCModuleInterface {

    /// <summary>
    /// A stats formatter for stats in the stats file.
    /// </summary>
    public interface IStatsFormatter {

        /// <summary>
        /// If true, this formatter depends on specific tracks in stats array definitions.
        /// </summary>
        bool StatsNeedTrackSelection { get; }

        /// <summary>
        /// Gets all keys that get matched by this formatter. A class may implement formatting of multiple keys.
        /// </summary>
        string[] StatsKeys { get; }

        /// <summary>
        /// Formats one stat identified by key name.
        /// </summary>
        /// <param name="Name">The key that should be formatted.</param>
        /// <param name="Value">The value found for the matched key.</param>
        /// <param name="LabelText">The string used as a displayed stat label</param>
        /// <param name="ValueText">The string used as a displayed stat value</param>
        /// <returns>Returns false if this formatter is not able to format, so a next formatter can take over. This can be used to take over complete values, even when only sub keys of this formatter are matched.</returns>
        bool FormatStats(string Name, object Value, out string LabelText, out string ValueText);
    }
}
