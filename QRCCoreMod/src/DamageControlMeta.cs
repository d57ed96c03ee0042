/*
 * Describes the boost challenge to the game-mode framework: localisation keys, icon, stats keys
 * and their labels, the four custom parameters and their formatting, the validity checks, and the
 * factory that builds the DamageControl match. The parameter names registered here are the same
 * keys that DamageControl and AreParametersValid read from the info dictionary.
 */
using System.Collections.Generic;

using QRCModuleInterface;

public class DamageControlMeta : ARaceMeta
{
	public override string NameLV { get { return "LV_CHALLENGE_DAMAGE_CONTROL"; } }
	public override string DescriptionLV { get { return "LV_CHALLENGE_DAMAGE_CONTROL_DESC"; } }
	public override int IconAssetId { get { return 224003; } }

	public override string InternalName { get { return "DamageControl"; } }
	public override bool IsAvailableInArcade { get { return true; } }

	/// <summary>
	/// These keys must match the names DamageControl.UpdateStats writes and the cases handled in
	/// FormatStats.
	/// </summary>
	private string[] keys = new string[] {
		"count",
		"boosts",
		"debuffs"
	};

	public override string[] StatsKeys { get { return keys; } }

	/// <summary>
	/// A missing value is shown as 0 rather than as unavailable; any other name falls through to
	/// the base formatter.
	/// </summary>
	public override bool FormatStats(string Name, object Value, out string LabelText, out string ValueText) {
		switch (Name) {
			case "count":
				if (Value == null)
					Value = 0;
				LabelText = "LV_STATS_TOTAL_RACES";
				ValueText = Value.ToString();
				return true;
			case "boosts":
				if (Value == null)
					Value = 0;
				LabelText = "LV_STATS_TOTAL_BOOSTS";
				ValueText = Value.ToString();
				return true;
			case "debuffs":
				if (Value == null)
					Value = 0;
				LabelText = "LV_STATS_TOTAL_DEBUFFS";
				ValueText = Value.ToString();
				return true;
			default:
				return base.FormatStats(Name, Value, out LabelText, out ValueText);
		}
	}

	protected override IDictionary<string, GameModeParameter> GetParameterInfo() {
		IDictionary<string, GameModeParameter> result = base.GetParameterInfo();
		GameModeParameter boostInterval = new GameModeParameter("BoostInterval", DefaultParameterFormatting.FormatParamTime);
		result["BoostInterval"] = boostInterval;
		GameModeParameter requiredSpeed = new GameModeParameter("RequiredSpeed", DefaultParameterFormatting.FormatParamPercent);
		result["RequiredSpeed"] = requiredSpeed;
		GameModeParameter topSpeedPlus = new GameModeParameter("TopSpeedPlus", DefaultParameterFormatting.FormatParamPercent);
		result["TopSpeedPlus"] = topSpeedPlus;
		GameModeParameter accelerationPlus = new GameModeParameter("AccelerationPlus", DefaultParameterFormatting.FormatParamPercent);
		result["AccelerationPlus"] = accelerationPlus;
		// The AI count is fixed at 0 and hidden below together with the AI and respawn limit
		// settings.
		GameModeParameter npcStuff = result["NumAI"];
		npcStuff.SetFixed(0);
		result["NumAI"] = npcStuff;

		SetTargetFormatter(result, DefaultParameterFormatting.FormatParamBoosts);

		SetParamsUserVisible(result, false, "NumAI", "AILevel", "RespawnLimit", "NpcRespawnLimit");

		return result;
	}

	public override void SetNextMedalLVs(out string bronzeLv, out string silverLv, out string goldLv) {
		bronzeLv = "LV_NEXT_BETTER_BOOSTS_BRONZE";
		silverLv = "LV_NEXT_BETTER_BOOSTS_SILVER";
		goldLv = "LV_NEXT_BETTER_BOOSTS_GOLD";
	}

	public override string[] GetResultDataLVs(object[] data, out string[] dataStrings) {
		return DefaultResultFormatting.FormatTimeBoostsResult(data, out dataStrings);
	}

	/// <summary>
	/// The interval must be strictly positive because the behaviour compares elapsed time against
	/// it and the GUI divides by it. RequiredSpeed is a percent in 0 to 100, e.g. 100 needs the
	/// racer at its current top speed to earn a boost.
	/// </summary>
	public override bool AreParametersValid(IDictionary<string, object> info) {
		return base.AreParametersValid(info)
			&& (float)info["BoostInterval"] > 0f
			&& (float)info["RequiredSpeed"] >= 0f && (float)info["RequiredSpeed"] <= 100f
			&& (float)info["TopSpeedPlus"] >= 0f
			&& (float)info["AccelerationPlus"] >= 0f;
	}

	public override AGameMode CreateGameModeInstance(IGameModeUtilities utilities, IDictionary<string, object> info) {
		return new DamageControl(utilities, info);
	}
}
