/*
 * Turns one stored track stat, picked by key, into a language-key label and a display string, for
 * the stats screen's formatter chain. Counts are rounded to whole numbers by
 * GlobalStatsFormatter.FormatNumber, times in seconds become a TimeSpan for
 * DefaultParameterFormatting, and the best lap adds the datamap name of the racer who set it.
 * Unknown keys return false so the next formatter can try.
 */
using System;

namespace QRCModuleInterface {

    /// <summary>
    /// Formats the stats of a single track.
    /// </summary>
    public class TrackStatsFormatter : IStatsFormatter {

        /// <summary>
        /// The combined key carries two values in one entry, which FormatStats reads as a
        /// two-element array.
        /// </summary>
        private string[] keys = new string[] { "count", "top3", "time", "bestLap:bestLapRacer", "damage", "kills", "deaths" };

        /// <summary>
        /// Track stats depend on a track.
        /// </summary>
        public bool StatsNeedTrackSelection {
            get { return true; }
        }

        /// <summary>
        /// The keys formatted by this formatter.
        /// </summary>
        public string[] StatsKeys {
            get { return keys; }
        }

        /// <summary>
        /// Formats one track stat identified by key name.
        /// </summary>
        public bool FormatStats(string Name, object Value, out string LabelText, out string ValueText) {
            switch (Name) {
                case "count":
                    if (Value == null) Value = 0;
                    LabelText = "LV_STATS_TOTAL_RACES";
                    // Format "0" rounds to a whole number, so a stored 12.6 shows as "13".
                    GlobalStatsFormatter.FormatNumber(Value, "0", out ValueText);
                    return true;
                case "time":
                    if (Value == null) Value = 0d;
                    LabelText = "LV_STATS_TOTAL_RACE_TIME";
                    // The value is unboxed directly, so it must be a boxed double; null is first
                    // replaced by 0d so this cast still works.
                    DefaultParameterFormatting.FormatParamTimeFull(TimeSpan.FromSeconds((double)Value), out ValueText);
                    return true;
                case "kills":
                    if (Value == null) Value = 0;
                    LabelText = "LV_STATS_TOTAL_KILLS";
                    GlobalStatsFormatter.FormatNumber(Value, "0", out ValueText);
                    return true;
                case "deaths":
                    if (Value == null) Value = 0;
                    LabelText = "LV_STATS_TOTAL_DEATHS";
                    GlobalStatsFormatter.FormatNumber(Value, "0", out ValueText);
                    return true;
                case "top3":
                    if (Value == null) Value = 0;
                    LabelText = "LV_STATS_TOP3_COUNT";
                    GlobalStatsFormatter.FormatNumber(Value, "0", out ValueText);
                    return true;
                case "damage":
                    LabelText = "LV_STATS_TOTAL_DAMAGE";
                    // There is no null default here because FormatNumber already treats null as 0
                    // and prints "0".
                    GlobalStatsFormatter.FormatNumber(Value, "0", out ValueText);
                    return true;
                case "bestLap:bestLapRacer":
                    LabelText = "LV_STATS_BEST_LAP";
                    if (Value != null) {
                        string timeText;
                        object[] bestLap = Value as object[];
                        // Element 0 is the lap time in seconds as a double, and element 1 is the
                        // int datamap id of the racer.
                        DefaultParameterFormatting.FormatParamTimeFull(TimeSpan.FromSeconds((double)bestLap[0]), out timeText);
                        ValueText = timeText + " (" + GlobalStatsFormatter.FormatDatamap((int)bestLap[1]) + ")";
                    } else {
                        // A language key rather than text, so the value is still localizable when
                        // no best lap was recorded.
                        ValueText = "LV_STATS_NOT_AVAILABLE";
                    }
                    return true;
                default:
                    if (Value == null) Value = "(null)";
                    LabelText = "LV_UNKNOWN";
                    ValueText = Value.ToString();
                    // Returning false lets another formatter take over this key.
                    return false;
            }
        }
    }
}
