/*
 * Describes the time trial mode to the surrounding game: it creates TimeTrial instances, supplies
 * its localization keys and icon id, and turns its stored stats into label and value text.
 * GetParameterInfo starts from the base parameter set, then fixes laps at 3 and AI count at 0 and
 * hides the AI-related settings, so the mode is set up as a solo run. StatsKeys and FormatStats
 * share the same key names, including the combined best-time entry.
 */
using System;
using System.Collections.Generic;
using QRCModuleInterface;
using UnityEngine;

namespace QRCCoreMod
{
    public class TimeTrialMeta : ARaceMeta
    {
        /// <summary>
        /// "bestTime:bestRacer" is shown as one combined entry, and its Value comes as an object[]
        /// pair.
        /// </summary>
        private string[] keys = new string[] { "count", "bestTime:bestRacer" };

        public override AGameMode CreateGameModeInstance(IGameModeUtilities utilities, IDictionary<string, object> info)
        {
            // The info dictionary is passed on unchanged to the TimeTrial constructor.
            return new TimeTrial(utilities, info);
        }

        public override string NameLV
        {
            get { return "LV_CHALLENGE_TIME_TRIAL"; }
        }

        public override string DescriptionLV
        {
            get { return "LV_CHALLENGE_TIME_TRIAL_DESC"; }
        }

        public override int IconAssetId
        {
            get { return 224008; }
        }

        public override bool StatsNeedTrackSelection
        {
            // TimeTrial.UpdateStats prefixes every stats key with tier, track and direction, so a
            // lookup needs those values.
            get { return true; }
        }

        public override string[] StatsKeys
        {
            get { return keys; }
        }

        public override bool FormatStats(string Name, object Value, out string LabelText, out string ValueText)
        {
            // Both known keys set both out strings and return true; any other name is left to the
            // base implementation.
            switch (Name)
            {
                case "count":
                    // A missing count shows as 0.
                    if (Value == null) Value = 0;
                    LabelText = "LV_STATS_TOTAL_RACES";
                    ValueText = Value.ToString();
                    return true;
                case "bestTime:bestRacer":
                    LabelText = "LV_STATS_BEST_TIME";
                    if (Value == null)
                    {
                        ValueText = "LV_STATS_NOT_AVAILABLE";
                    }
                    else
                    {
                        string s = null;
                        object[] o = Value as object[];
                        // o[0] holds the best time in seconds as a double, and o[1] holds the
                        // racer id as an int.
                        DefaultParameterFormatting.FormatParamTimeFull(TimeSpan.FromSeconds((double)o[0]), out s);
                        // Produces text such as "<formatted time> (<racer label>)"; the casts
                        // throw if the stored types differ from a double and an int.
                        ValueText = s + " (" + GlobalStatsFormatter.FormatDatamap((int)o[1]) + ")";
                    }
                    return true;
                default:
                    return base.FormatStats(Name, Value, out LabelText, out ValueText);
            }
        }

        public override void SetNextMedalLVs(out string bronzeLv, out string silverLv, out string goldLv)
        {
            // These hint keys speak of better times because in TimeTrial a lower time earns the
            // higher medal.
            bronzeLv = "LV_NEXT_BETTER_TIME_BRONZE";
            silverLv = "LV_NEXT_BETTER_TIME_SILVER";
            goldLv = "LV_NEXT_BETTER_TIME_GOLD";
        }

        public override string InternalName
        {
            get { return "TimeTrial"; }
        }
        public override bool IsAvailableInArcade
        {
            get
            {
                return true;
            }
        }

        protected override IDictionary<string, GameModeParameter> GetParameterInfo()
        {
            IDictionary<string, GameModeParameter> dict = base.GetParameterInfo();
            // overwrite
            GameModeParameter numLaps = dict["Laps"];
            // Laps is fixed at 3 and written back, since GameModeParameter may be a value type.
            numLaps.SetFixed(3);
            dict["Laps"] = numLaps;

            // All three medal targets are shown as precise times, since TimeTrial compares the
            // finish time against them.
            SetTargetFormatter(
                dict,
                DefaultParameterFormatting.FormatParamTimePrecise,
                DefaultParameterFormatting.FormatParamTimePrecise,
                DefaultParameterFormatting.FormatParamTimePrecise);

            // no AI opponents
            GameModeParameter numAi = dict["NumAI"];
            numAi.SetFixed(0);
            dict["NumAI"] = numAi;

            // Hides parameters that have no meaning without AI opponents.
            SetParamsUserVisible(dict, false, "NumAI", "AILevel", "RespawnLimit", "NpcRespawnLimit");

            return dict;
        }

        public override string[] GetResultDataLVs(object[] data, out string[] dataStrings)
        {
            // The data is the one-element EndTime array built by TimeTrial.GetResultDataForPlayer.
            return DefaultResultFormatting.FormatFinishTimeResult(data, out dataStrings);
        }

    }
}
