/*
 * Describes the Dropper mode to the game: its localization keys and icon, its internal name, and
 * that it is hidden from arcade. It declares the five tunable parameters the Dropper constructor
 * reads from its info dictionary. Medal targets are formatted as precise times, because results
 * are finish times. CreateGameModeInstance builds the Dropper from the utilities and parameter
 * values it is given.
 */
using System.Collections.Generic;
using QRCModuleInterface;
using UnityEngine;

public class DropperMeta : ARaceMeta
{ 
    public override string NameLV { get { return "LV_BOSS_DROPPER";} }
    public override string DescriptionLV { get { return "LV_BOSS_DROPPER_DESC"; } }

    public override int IconAssetId { get { return 224000; } }

	public override string InternalName
	{
		get { return "Dropper"; }
	}

    public override bool IsAvailableInArcade
    {
        get { return false; }
    }

    public override string[] StatsKeys { get { return null; } }

    /// <summary>
    /// The keys here must match the ones the Dropper constructor reads. Time parameters and percent
    /// parameters get matching formatters; the percents are divided by 100 in Dropper.
    /// </summary>
    protected override IDictionary<string, GameModeParameter> GetParameterInfo()
    {
		IDictionary<string, GameModeParameter> ret = base.GetParameterInfo();

		GameModeParameter headStartParam = new GameModeParameter("HeadStart", DefaultParameterFormatting.FormatParamTime);
		ret["HeadStart"] = headStartParam;

		GameModeParameter dropIntervalParam = new GameModeParameter("DropInterval", DefaultParameterFormatting.FormatParamTime);
		ret["DropInterval"] = dropIntervalParam;

		GameModeParameter topSpeedPlusParam = new GameModeParameter("TopSpeedPlus", DefaultParameterFormatting.FormatParamPercent);
		ret["TopSpeedPlus"] = topSpeedPlusParam;

		GameModeParameter steeringPlusParam = new GameModeParameter("SteeringPlus", DefaultParameterFormatting.FormatParamPercent);
		ret["SteeringPlus"] = steeringPlusParam;

		GameModeParameter lifeTimeParam = new GameModeParameter("LifeTime", DefaultParameterFormatting.FormatParamTime);
		ret["LifeTime"] = lifeTimeParam;

		// All three medal targets use precise time formatting, since Dropper compares them with
		// finish times.
		SetTargetFormatter(ret, DefaultParameterFormatting.FormatParamTimePrecise, DefaultParameterFormatting.FormatParamTimePrecise, DefaultParameterFormatting.FormatParamTimePrecise);

		return ret;
    }

    /// <summary>
    /// Uses "better time" messages, because a lower finish time earns a higher medal in this mode.
    /// </summary>
    public override void SetNextMedalLVs(out string bronzeLv, out string silverLv, out string goldLv)
    {
        bronzeLv = "LV_NEXT_BETTER_TIME_BRONZE";
        silverLv = "LV_NEXT_BETTER_TIME_SILVER";
        goldLv = "LV_NEXT_BETTER_TIME_GOLD";
    }

    public override string[] GetResultDataLVs(object[] data, out string[] dataStrings)
    {
        return DefaultResultFormatting.FormatFinishTimeResult(data, out dataStrings);
    }

    /// <summary>
    /// Passes the parameter dictionary through unchanged to the Dropper constructor.
    /// </summary>
    public override AGameMode CreateGameModeInstance(IGameModeUtilities utilities, IDictionary<string, object> info)
    {
        return new Dropper(utilities, info);
    }
}
