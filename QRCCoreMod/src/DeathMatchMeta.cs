/*
 * Describes the death match mode to the game-mode framework: localisation keys, icon, stats keys
 * with their labels and formatting, the parameter set, medal hint keys and result formatting.
 * Parameter setup fixes Laps at 0 and adds Duration and DamageFactor, and CreateGameModeInstance
 * writes Laps as 0 into info again before building the DeathMatchRace.
 */
using System.Collections.Generic;

using QRCModuleInterface;

public class DeathMatchMeta : ARaceMeta
{
	public override string NameLV { get { return "LV_CHALLENGE_DEATH_MATCH"; } }
	public override string DescriptionLV { get { return "LV_CHALLENGE_DEATH_MATCH_DESC"; } }
	public override int IconAssetId { get { return 224004; } }

	public override string InternalName { get { return "DeathMatch"; } }
	public override bool IsAvailableInArcade { get { return true; } }

	/// <summary>
	/// Unlike the plain counters, best:bestRacer holds an object array; its case in FormatStats
	/// shows the expected layout.
	/// </summary>
	private string[] keys = new string[] {
		"count",
		"avgRank",
		"top3",
		"kills",
		"deaths",
		"damage",
		"best:bestRacer"
	};

	public override string[] StatsKeys { get { return keys; } }

	public override bool FormatStats(string Name, object Value, out string LabelText, out string ValueText) {
		switch (Name) {
			case "count":
				if (Value == null)
					Value = 0;
				LabelText = "LV_STATS_TOTAL_RACES";
				ValueText = Value.ToString();
				return true;
			// A missing average rank shows as not available instead of 0, and a present one is
			// formatted to two decimal places.
			case "avgRank":
				LabelText = "LV_STATS_AVG_RANK";
				if (Value == null)
					ValueText = "LV_STATS_NOT_AVAILABLE";
				else
					GlobalStatsFormatter.FormatNumber(Value, "0.00", out ValueText);
				return true;
			case "top3":
				if (Value == null)
					Value = 0;
				LabelText = "LV_STATS_TOP3_COUNT";
				ValueText = Value.ToString();
				return true;
			case "kills":
				if (Value == null)
					Value = 0;
				LabelText = "LV_STATS_TOTAL_KILLS";
				ValueText = Value.ToString();
				return true;
			case "deaths":
				if (Value == null)
					Value = 0;
				LabelText = "LV_STATS_TOTAL_DEATHS";
				ValueText = Value.ToString();
				return true;
			case "damage":
				if (Value == null)
					Value = 0.0;
				LabelText = "LV_STATS_TOTAL_DAMAGE";
				ValueText = Value.ToString();
				return true;
			// Expects an object array: element 0 is shown via ToString and element 1 must be an
			// int for FormatDatamap, giving text of the form "first (formatted second)".
			case "best:bestRacer":
				LabelText = "LV_STATS_BEST_KILLS";
				if (Value == null) {
					ValueText = "LV_STATS_NOT_AVAILABLE";
				}
				else {
					object[] formatvalues = Value as object[];
					ValueText = formatvalues[0].ToString() + " (" + GlobalStatsFormatter.FormatDatamap((int)formatvalues[1]) + ")";
				}
				return true;
			default:
				return base.FormatStats(Name, Value, out LabelText, out ValueText);
		}
	}

	protected override IDictionary<string, GameModeParameter> GetParameterInfo() {
		IDictionary<string, GameModeParameter> result = base.GetParameterInfo();
		// Laps is fixed at 0 because the match is bounded by the Duration parameter added below,
		// which the HUD uses as its time limit.
		GameModeParameter laps = result["Laps"];
		laps.SetFixed(0);
		result["Laps"] = laps;

		GameModeParameter duration = new GameModeParameter("Duration", DefaultParameterFormatting.FormatParamTime);
		result["Duration"] = duration;
		GameModeParameter damageFactor = new GameModeParameter("DamageFactor", DefaultParameterFormatting.FormatParamPercent);
		result["DamageFactor"] = damageFactor;

		SetTargetFormatter(result, DefaultParameterFormatting.FormatParamKills);
		return result;
	}

	public override void SetNextMedalLVs(out string bronzeLv, out string silverLv, out string goldLv) {
		bronzeLv = "LV_NEXT_BETTER_FRAGS_BRONZE";
		silverLv = "LV_NEXT_BETTER_FRAGS_SILVER";
		goldLv = "LV_NEXT_BETTER_FRAGS_GOLD";
	}

	public override string[] GetResultDataLVs(object[] data, out string[] dataStrings) {
		return DefaultResultFormatting.FormatKillsDeathsResult(data, out dataStrings);
	}

	/// <summary>
	/// Writes into the caller's dictionary before construction, so DeathMatchRace always sees Laps
	/// as 0 whatever the parameter setup produced.
	/// </summary>
	public override AGameMode CreateGameModeInstance(IGameModeUtilities utilities, IDictionary<string, object> info) {
		info["Laps"] = 0; // enforce 0 laps for Deathmatch!

		return new DeathMatchRace(utilities, info);
	}
}
