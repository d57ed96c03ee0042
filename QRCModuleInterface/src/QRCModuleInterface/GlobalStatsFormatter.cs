using System;
using LORVOLIA.GameIndependent.Shared.DataMapping;
using LORVOLIA.GameIndependent.Shared.Lang;

namespace QRCModuleInterface {

    /// <summary>
    /// Formats the global (track independent) stats.
    /// </summary>
    public class GlobalStatsFormatter : IStatsFormatter {

        /// <summary>
        /// Keys this formatter claims; FormatStats handles exactly these names and returns false
        /// for anything else.
        /// </summary>
        private string[] keys = new string[] { "totalRaces", "totalRaceTime", "kills", "deaths" };

        /// <summary>
        /// Global stats do not depend on a track.
        /// </summary>
        public bool StatsNeedTrackSelection {
            get { return false; }
        }

        /// <summary>
        /// The keys formatted by this formatter.
        /// </summary>
        public string[] StatsKeys {
            get { return keys; }
        }

        /// <summary>
        /// Formats one global stat identified by key name.
        /// </summary>
        public bool FormatStats(string Name, object Value, out string LabelText, out string ValueText) {
            // Each known key turns a missing value into zero, so a stat never written yet shows as
            // 0 rather than failing.
            switch (Name) {
                case "totalRaces":
                    if (Value == null) Value = 0;
                    LabelText = "LV_STATS_TOTAL_RACES";
                    ValueText = Value.ToString();
                    return true;
                case "totalRaceTime":
                    if (Value == null) Value = 0d;
                    LabelText = "LV_STATS_TOTAL_RACE_TIME";
                    DefaultParameterFormatting.FormatParamTimeFull(TimeSpan.FromSeconds(Convert.ToDouble(Value)), out ValueText);
                    return true;
                case "kills":
                    if (Value == null) Value = 0;
                    LabelText = "LV_STATS_TOTAL_KILLS";
                    ValueText = Value.ToString();
                    return true;
                case "deaths":
                    if (Value == null) Value = 0;
                    LabelText = "LV_STATS_TOTAL_DEATHS";
                    ValueText = Value.ToString();
                    return true;
                default:
                    // Returning false lets another IStatsFormatter take over this key; the label
                    // and value are still filled because they are out parameters.
                    if (Value == null) Value = "(null)";
                    LabelText = "LV_UNKNOWN";
                    ValueText = Value.ToString();
                    return false;
            }
        }

        /// <summary>
        /// Returns the localized name of a datamap entry. Ships are prefixed with their manufacturer and tier.
        /// </summary>
        /// <param name="id">The datamap id.</param>
        /// <returns>The localized name.</returns>
        public static string FormatDatamap(int id) {
            IDataMap map = DataMapping.Instance.GetAssetDataMappingForID(id);
            // Matched by type name, so renaming the ship data map class turns ships into plain
            // entries without manufacturer and tier.
            if (map.GetType().Name == "Ships_DataMap") {
                IDataMap manufacturer = DataMapping.Instance.GetAssetDataMappingForID((int)map.Data["Manufacturer"]);
                // Ship name is built as manufacturer short name, tier and ship name, e.g. short
                // name "X", tier 2, name "Y" gives "X 2 Y".
                return Lv.Get((string)manufacturer.Data["LVShort"], null) + " " + (int)map.Data["Tier"] + " " + Lv.Get(map.GetLV(), null).ToString();
            }
            return Lv.Get(map.GetLV(), null).ToString();
        }

        /// <summary>
        /// Formats a numeric value with the given format.
        /// </summary>
        /// <param name="Value">The value, null counts as 0.</param>
        /// <param name="format">The number format.</param>
        /// <param name="ValueText">The formatted value.</param>
        public static void FormatNumber(object Value, string format, out string ValueText) {
            // Null is treated as a double zero, so format "0" yields "0".
            if (Value == null) Value = 0d;
            if (Value is double) ValueText = ((double)Value).ToString(format);
            else if (Value is float) ValueText = ((float)Value).ToString(format);
            else if (Value is int) ValueText = ((int)Value).ToString(format);
            else ValueText = Value.ToString();
        }
    }
}
