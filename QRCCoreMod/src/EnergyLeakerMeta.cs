/*
 * Describes the Leaker single-race mode for selection: localisation keys, icon, internal name and
 * exclusion from arcade. GetParameterInfo extends the base parameter set with "Range" and
 * "EnergyAmount", the two keys EnergyLeaker's constructor casts from its info dictionary.
 * CreateGameModeInstance then builds that EnergyLeaker from the same info.
 */
using System;
using System.Collections.Generic;


using QRCModuleInterface;

using QRCCoreMod;

public class EnergyLeakerMeta : SingleRaceMeta
{
    public override string NameLV
    {
        get
        {
            return "LV_BOSS_LEAKER";
        }
    }

    public override string DescriptionLV
    {
        get
        {
            return "LV_BOSS_LEAKER_DESC";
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
        get { return "Leaker"; }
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

        // These key strings must match the ones EnergyLeaker reads; renaming only one side makes
        // the constructor's lookup fail.
        GameModeParameter rangeParam = new GameModeParameter("Range", DefaultParameterFormatting.FormatParamMeters);
        parameters["Range"] = rangeParam;

        GameModeParameter energyParam = new GameModeParameter("EnergyAmount", (FormatValueLvDelegate)null);
        parameters["EnergyAmount"] = energyParam;

        // The formatters follow the order of the bronze, silver and gold keys in SetNextMedalLVs:
        // a placement for bronze, then precise times for silver and gold, which fits
        // EnergyLeaker's time-based medal check.
        SetTargetFormatter(parameters,
            DefaultParameterFormatting.FormatParamPlacement,
            DefaultParameterFormatting.FormatParamTimePrecise,
            DefaultParameterFormatting.FormatParamTimePrecise);

        return parameters;
    }

    public override void SetNextMedalLVs(out string bronzeLv, out string silverLv, out string goldLv)
    {
        bronzeLv = "LV_NEXT_BETTER_PLACE_BRONZE";
        silverLv = "LV_NEXT_BETTER_TIME_SILVER";
        goldLv = "LV_NEXT_BETTER_TIME_GOLD";
    }

    public override AGameMode CreateGameModeInstance(IGameModeUtilities utilities, IDictionary<string, object> info)
    {
        return new EnergyLeaker(utilities, info);
    }
}
