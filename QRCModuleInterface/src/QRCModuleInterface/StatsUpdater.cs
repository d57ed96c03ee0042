using System;
using System.Collections;
using System.Collections.Generic;
using LORVOLIA.GameIndependent.Shared.EventSystem;

namespace QRCModuleInterface {

    /// <summary>
    /// Loads the player stats, updates single values and writes them back.
    /// </summary>
    public class StatsUpdater {

        /// <summary>
        /// Defines how a new value is combined with the stored one.
        /// </summary>
        public enum StatsUpdateMode {
            /// <summary>
            /// Numeric values are explicit so a mode stored as an integer keeps its meaning.
            /// </summary>
            Set = 0,
            Add = 1,
            Min = 2,
            Max = 3
        }

        private IGameModeUtilities gameModeUtilities;
        /// <summary>
        /// Sections keyed by name, each an IDictionary&lt;string, object&gt; of stat values; sent
        /// whole on Commit.
        /// </summary>
        private Hashtable allStats;

        /// <summary>
        /// Creates the updater and fetches the current player stats.
        /// </summary>
        /// <param name="gameModeUtilities">The game mode utilities.</param>
        public StatsUpdater(IGameModeUtilities gameModeUtilities) {
            this.gameModeUtilities = gameModeUtilities;
            allStats = new Hashtable();
            // The GET_PLAYER_STATS handlers are expected to fill this hashtable; if none does, the
            // updater starts from empty sections.
            this.gameModeUtilities.GetGameEventDispatcher().TriggerEvent(this, GameEventDispatcher.EventType.GET_PLAYER_STATS, new ActionEventArgs(allStats));
        }

        /// <summary>
        /// Writes the stats back.
        /// </summary>
        public void Commit() {
            // Sends the same hashtable back, so all updates since construction are written in one
            // step; nothing is saved before this call.
            gameModeUtilities.GetGameEventDispatcher().TriggerEvent(this, GameEventDispatcher.EventType.SET_PLAYER_STATS, new ActionEventArgs(allStats));
        }

        /// <summary>
        /// Updates a stats value.
        /// </summary>
        /// <param name="sectionKey">The section of the stats.</param>
        /// <param name="statsKey">The key of the value.</param>
        /// <param name="val">The new value.</param>
        /// <param name="mode">How the new value is combined with the stored one.</param>
        /// <returns>True if the value was changed.</returns>
        public bool UpdateStatsValue(string sectionKey, string statsKey, object val, StatsUpdateMode mode) {
            // A missing section is created on demand, so the first update to a section never
            // fails.
            if (!allStats.ContainsKey(sectionKey)) allStats[sectionKey] = new Dictionary<string, object>();
            IDictionary<string, object> section = allStats[sectionKey] as IDictionary<string, object>;

            // A key not yet present is always set, whatever the mode, so Add, Min and Max start
            // from the first value given.
            if (mode == StatsUpdateMode.Set || !section.ContainsKey(statsKey)) {
                section[statsKey] = val;
                return true;
            }

            if (mode == StatsUpdateMode.Add) {
                // The stored value's type decides the arithmetic; a stored value of any other type
                // makes Add return false without change.
                Type currentType = section[statsKey].GetType();
                if (currentType == typeof(double)) {
                    double amount;
                    if (val is float) amount = (float)val;
                    if (val is double) amount = (double)val;
                    else if (!double.TryParse(val.ToString(), out amount)) return false;
                    section[statsKey] = (double)section[statsKey] + amount;
                    return true;
                }
                if (currentType == typeof(float)) {
                    float amount;
                    if (val is float) amount = (float)val;
                    if (val is double) amount = (float)(double)val;
                    else if (!float.TryParse(val.ToString(), out amount)) return false;
                    section[statsKey] = (float)section[statsKey] + amount;
                    return true;
                }
                if (currentType == typeof(int)) {
                    // Unboxing needs val to be a boxed int here; any other type throws instead of
                    // returning false.
                    section[statsKey] = (int)section[statsKey] + (int)val;
                    return true;
                }
                return false;
            }

            if (mode == StatsUpdateMode.Min) {
                IComparable oldValue = section[statsKey] as IComparable;
                IComparable newValue = val as IComparable;
                // Min keeps the old value on ties and when either side is not IComparable; boxed
                // primitives of different types throw on CompareTo.
                if (oldValue == null || newValue == null || oldValue.CompareTo(newValue) <= 0) return false;
                section[statsKey] = val;
                return true;
            }

            if (mode == StatsUpdateMode.Max) {
                IComparable oldValue = section[statsKey] as IComparable;
                IComparable newValue = val as IComparable;
                // Max mirrors Min: only a strictly greater value replaces the stored one.
                if (oldValue == null || newValue == null || oldValue.CompareTo(newValue) >= 0) return false;
                section[statsKey] = val;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Updates a stats value and returns the resulting stored value.
        /// </summary>
        /// <param name="sectionKey">The section of the stats.</param>
        /// <param name="statsKey">The key of the value.</param>
        /// <param name="val">The new value.</param>
        /// <param name="mode">How the new value is combined with the stored one.</param>
        /// <param name="outval">The stored value after the update.</param>
        /// <returns>True if the value was changed.</returns>
        public bool UpdateStatsValue(string sectionKey, string statsKey, object val, StatsUpdateMode mode, out object outval) {
            bool updated = UpdateStatsValue(sectionKey, statsKey, val, mode);
            // The section always exists here, because the call above creates it when missing.
            IDictionary<string, object> section = allStats[sectionKey] as IDictionary<string, object>;
            outval = section[statsKey];
            return updated;
        }
    }
}
