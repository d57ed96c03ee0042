/*
 * Describes the Precision Slam boss mode and creates a PrecisionSlam from the chosen info.
 * GetParameterInfo takes the base race parameters, fixes Laps at 0 and adds a hidden PadConfig
 * fixed at -2. It then adds the target config, head start, slam speed, slam duration and duration
 * entries that PrecisionSlam's constructor reads by key. Bronze is shown as a placement and silver
 * and gold as lap counts, matching PrecisionSlam's lap-based medal check.
 */
using System.Collections.Generic;


using QRCModuleInterface;

public class PrecisionSlamMeta : ARaceMeta
{
    public override string NameLV
    {
        get
        {
            return "LV_BOSS_PRECISION_SLAM";
        }
    }

    public override string DescriptionLV
    {
        get
        {
            return "LV_BOSS_PRECISION_SLAM_DESC";
        }
    }

    public override int IconAssetId
    {
        get
        {
            return 224000;
        }
    }

    public override string InternalName
    {
        get { return "PrecisionSlam"; }
    }

    public override bool IsAvailableInArcade
    {
        get { return false; }
    }

    public override string[] StatsKeys
    {
        get { return null; }
    }

    protected override IDictionary<string, GameModeParameter> GetParameterInfo()
    {
        IDictionary<string, GameModeParameter> parameters = base.GetParameterInfo();

        // "Laps" must already exist in the base set, because the indexer throws otherwise.
        GameModeParameter lapsParam = parameters["Laps"];
        lapsParam.SetFixed(0);
        parameters["Laps"] = lapsParam;

        // -2 is the same value PrecisionSlam's constructor assigns to padConfig.
        GameModeParameter padParam = new GameModeParameter("PadConfig", (FormatValueLvDelegate)null);
        padParam.SetFixed(-2);
        padParam.IsHidden = true;
        parameters["PadConfig"] = padParam;

        GameModeParameter targetParam = new GameModeParameter("TargetConfigID", (FormatValueLvDelegate)null);
        // Added with Add rather than the indexer, so a base set that already has "TargetConfigID"
        // makes this throw ArgumentException.
        parameters.Add("TargetConfigID", targetParam);

        GameModeParameter headstartParam = new GameModeParameter("HeadStart", DefaultParameterFormatting.FormatParamTime);
        parameters["HeadStart"] = headstartParam;

        GameModeParameter slamSpeedParam = new GameModeParameter("SlamSpeed", (FormatValueLvDelegate)null);
        parameters["SlamSpeed"] = slamSpeedParam;

        GameModeParameter slamDurationParam = new GameModeParameter("SlamDuration", DefaultParameterFormatting.FormatParamTime);
        parameters["SlamDuration"] = slamDurationParam;

        GameModeParameter timeLimitParam = new GameModeParameter("Duration", DefaultParameterFormatting.FormatParamTime);
        parameters["Duration"] = timeLimitParam;

        SetTargetFormatter(parameters,
            DefaultParameterFormatting.FormatParamPlacement,
            DefaultParameterFormatting.FormatParamLaps,
            DefaultParameterFormatting.FormatParamLaps);

        return parameters;
    }

    public override void SetNextMedalLVs(out string bronzeLv, out string silverLv, out string goldLv)
    {
        bronzeLv = "LV_NEXT_BETTER_PLACE_BRONZE";
        silverLv = "LV_EARLIER_LAP_SILVER";
        goldLv = "LV_EARLIER_LAP_GOLD";
    }

    /// <summary>
    /// The data is the single finishedLap value from PrecisionSlam.GetResultDataForPlayer, so it is
    /// formatted as laps.
    /// </summary>
    public override string[] GetResultDataLVs(object[] data, out string[] dataStrings)
    {
        return DefaultResultFormatting.FormatLapsResults(data, out dataStrings);
    }

    public override AGameMode CreateGameModeInstance(IGameModeUtilities utilities, IDictionary<string, object> info)
    {
        return new PrecisionSlam(utilities, info);
    }
}
