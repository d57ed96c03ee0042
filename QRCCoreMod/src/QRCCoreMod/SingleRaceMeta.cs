/*
 * Describes the basic single race mode. It creates SingleRace instances, names its keys and icon,
 * and formats the five stats that SingleRace records for the user. Medal targets are placements,
 * and result data is formatted as finish times by the default formatter. Derived metas, such as
 * the disabler one, override parts of this.
 */
using System;
using System.Collections.Generic;
using QRCModuleInterface;

using GameObject = UnityEngine.GameObject;

namespace QRCCoreMod {
    public class SingleRaceMeta : ARaceMeta {
        public override AGameMode CreateGameModeInstance(IGameModeUtilities utilities, IDictionary<string, object> info) {
            return new SingleRace(utilities, info);
        }

        public override string NameLV {
            get { return "LV_CHALLENGE_SINGLE_RACE"; }
        }

        public override String DescriptionLV {
            get { return "LV_CHALLENGE_SINGLE_RACE_DESC"; }
        }

        public override int IconAssetId {
            get { return 224006; }
        }

        /// <summary>
        /// These names must match the stat keys written by SingleRace.UpdateStats, because
        /// FormatStats switches on them.
        /// </summary>
        private string[] keys = new string[] {
            "count",
			"top3",
			"kills",
			"deaths",
			"damage"
        };

        public override string[] StatsKeys {
            get {
                return keys;
            }
        }

        public override bool FormatStats(string Name, object Value, out string LabelText, out string ValueText)
		{
			// Each known key gets a label key and its value as text, with a null value shown as
			// zero. Unknown keys fall through to the base class.
			switch (Name) {
				case "count":
				{
                    if (Value == null) Value = 0;
					LabelText = "LV_STATS_TOTAL_RACES";
					ValueText = Value.ToString();
					return true;
				}
				case "top3":
					if (Value == null) Value = 0;
					LabelText = "LV_STATS_TOP3_COUNT";
					ValueText = Value.ToString();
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
				case "damage":
					// Damage defaults to a double, while the other counters default to an int.
					if (Value == null) Value = 0.0;
                    LabelText = "LV_STATS_TOTAL_DAMAGE";
					ValueText = Value.ToString();
					return true;
			}

			return base.FormatStats(Name, Value, out LabelText, out ValueText);
        }

        protected override IDictionary<string, GameModeParameter> GetParameterInfo() {
            IDictionary<string, GameModeParameter> parameters = base.GetParameterInfo();
            // Only the placement formatter is given, since all three medals of a single race are
            // placement targets.
            SetTargetFormatter(parameters, DefaultParameterFormatting.FormatParamPlacement);

            return parameters;
        }

		public override void SetNextMedalLVs(out string bronzeLv, out string silverLv, out string goldLv) {
            bronzeLv = "LV_NEXT_BETTER_PLACE_BRONZE";
            // All three hint keys ask for a better place, matching the placement-only medals.
            silverLv = "LV_NEXT_BETTER_PLACE_SILVER";
            goldLv   =  "LV_NEXT_BETTER_PLACE_GOLD";
        }

        public override string[] GetResultDataLVs(object[] data, out string[] dataStrings) {
            return DefaultResultFormatting.FormatFinishTimeResult(data, out dataStrings);
        }

        public override string InternalName {
			get {
				return "SingleRace";
			}
		}

		public override bool IsAvailableInArcade {
			get {
				return true;
			}
        }
    }
}
