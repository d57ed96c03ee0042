/*
 * Describes the mode to the game: its names, icon, exclusion from arcade, lack of stats keys, and
 * its parameters. GetParameterInfo extends the base parameters. It fixes NpcRespawnLimit at 0,
 * hides NumTargetAI, and adds the six keys that the DevilsTriplet constructor reads.
 * CreateGameModeInstance builds a DevilsTriplet from the resulting values.
 */
using QRCModuleInterface;
using System;
using System.Collections.Generic;

public class DevilsTripletMeta : DefeatTheEnemyMeta {
	public override string InternalName {
		get { return "DevilsTriplet"; }
	}
	public override string NameLV {
		get { return "LV_BOSS_DEVILS_TRIPLET"; }
	}
	public override string DescriptionLV {
		get { return "LV_BOSS_DEVILS_TRIPLET_DESC"; }
	}
	public override int IconAssetId {
		get { return 224000; }
	}
	public override bool IsAvailableInArcade {
		get { return false; }
	}
	public override string[] StatsKeys {
		get { return null; }
	}

	protected override IDictionary<string, GameModeParameter> GetParameterInfo() {
		IDictionary<string, GameModeParameter> info = base.GetParameterInfo();

		// set count static
		GameModeParameter par = info["NpcRespawnLimit"];
		par.SetFixed(0);
		// Writing it back under the same key keeps the change even if GameModeParameter is a value
		// type.
		info["NpcRespawnLimit"] = par;

		GameModeParameter par2 = info["NumTargetAI"];
		par2.IsHidden = true;
		info["NumTargetAI"] = par2;

		GameModeParameter parRange = new GameModeParameter("Range", DefaultParameterFormatting.FormatParamMeters);
		info["Range"] = parRange;
		GameModeParameter parHeat = new GameModeParameter("HeatupPerSecond", DefaultParameterFormatting.FormatParam);
		info["HeatupPerSecond"] = parHeat;

		GameModeParameter parSmokeInterval = new GameModeParameter("SmokeInterval", DefaultParameterFormatting.FormatParamTime);
		info["SmokeInterval"] = parSmokeInterval;
		GameModeParameter parSmokeDuration = new GameModeParameter("SmokeDuration", DefaultParameterFormatting.FormatParamTime);
		info["SmokeDuration"] = parSmokeDuration;

		// Both percent parameters are divided by 100 in the DevilsTriplet constructor.
		GameModeParameter parSupportDamage = new GameModeParameter("SupportDamageFactor", DefaultParameterFormatting.FormatParamPercent);
		info["SupportDamageFactor"] = parSupportDamage;

		GameModeParameter parGroupSpeed = new GameModeParameter("GroupSpeedPercent", DefaultParameterFormatting.FormatParamPercent);
		info["GroupSpeedPercent"] = parGroupSpeed;

		// Sets the formatters for the kill target and for the two time thresholds that
		// GetRewardMedalForPlayer compares against.
		this.SetTargetFormatter(
			info,
			DefaultParameterFormatting.FormatParamHasToKill,
			DefaultParameterFormatting.FormatParamTimePrecise,
			DefaultParameterFormatting.FormatParamTimePrecise
		);

		return info;
	}

	public override AGameMode CreateGameModeInstance(IGameModeUtilities utilities, IDictionary<string, object> info) {
		return new DevilsTriplet(utilities, info);
	}

	public override void SetNextMedalLVs(
		out string bronzeLv,
		out string silverLv,
		out string goldLv
	) {
		// These match the medal rules: bronze needs the kill, while silver and gold need a faster
		// kill.
		bronzeLv = "LV_NEXT_KILL_TARGET_BRONZE";
		silverLv = "LV_NEXT_BETTER_TIME_SILVER";
		goldLv = "LV_NEXT_BETTER_TIME_GOLD";
	}

	public override bool AreParametersValid(IDictionary<string, object> info) {
		// No checks beyond the base class are added.
		bool result = base.AreParametersValid(info);
		return result;
	}
}
