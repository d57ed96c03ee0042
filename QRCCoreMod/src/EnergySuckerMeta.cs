/*
 * Describes the EnergySucker boss mode on top of the defeat-the-enemy settings and creates an
 * EnergySucker from the chosen info. GetParameterInfo takes the base parameter set, fixes both
 * respawn limits at zero and hides the target-AI count. It then adds range, absorption delay,
 * absorption percent and group speed percent entries with their display formatters. Bronze is
 * shown as a kill requirement and silver and gold as precise times.
 */
using System;
using System.Collections.Generic;


using QRCModuleInterface;

public class EnergySuckerMeta : DefeatTheEnemyMeta
{
    public override AGameMode CreateGameModeInstance(IGameModeUtilities utilities, IDictionary<string, object> info)
    {
        return new EnergySucker(utilities, info);
    }

    public override string NameLV
    {
        get
        {
            return "LV_BOSS_ENERGY_SUCKER";
        }
    }

    public override string DescriptionLV
    {
        get
        {
            return "LV_BOSS_ENERGY_SUCKER_DESC";
        }
    }

    public override int IconAssetId
    {
        get
        {
            return 224000;
        }
    }

    public override string[] StatsKeys
    {
        get { return null; }
    }

    protected override IDictionary<string, GameModeParameter> GetParameterInfo()
    {
        IDictionary<string, GameModeParameter> parameters = base.GetParameterInfo();

        // The base set must already contain "RespawnLimit", "NpcRespawnLimit" and "NumTargetAI",
        // because IDictionary's indexer throws KeyNotFoundException otherwise. Each parameter is
        // read, changed and stored back under its key, so the change is kept even if
        // GameModeParameter is a value type.
        GameModeParameter numRespawnsParam = parameters["RespawnLimit"];
        numRespawnsParam.SetFixed(0);
        parameters["RespawnLimit"] = numRespawnsParam;

        GameModeParameter npcRespawnsParam = parameters["NpcRespawnLimit"];
        npcRespawnsParam.SetFixed(0);
        parameters["NpcRespawnLimit"] = npcRespawnsParam;

        GameModeParameter targetParam = parameters["NumTargetAI"];
        targetParam.IsHidden = true;
        parameters["NumTargetAI"] = targetParam;

        GameModeParameter rangeParam = new GameModeParameter("Range", DefaultParameterFormatting.FormatParamMeters);
        parameters["Range"] = rangeParam;

        GameModeParameter delayParam = new GameModeParameter("AbsorbtionDelay", DefaultParameterFormatting.FormatParamTime);
        parameters["AbsorbtionDelay"] = delayParam;

        GameModeParameter percentParam = new GameModeParameter("AbsorbtionPercent", DefaultParameterFormatting.FormatParamPercent);
        parameters["AbsorbtionPercent"] = percentParam;

        GameModeParameter slowdownPercentParam = new GameModeParameter("GroupSpeedPercent", DefaultParameterFormatting.FormatParamPercent);
        parameters["GroupSpeedPercent"] = slowdownPercentParam;

        // Bronze uses the kill formatter, in line with the kill-target key set for bronze in
        // SetNextMedalLVs, while silver and gold are times.
        SetTargetFormatter(parameters,
            DefaultParameterFormatting.FormatParamHasToKill,
            DefaultParameterFormatting.FormatParamTimePrecise,
            DefaultParameterFormatting.FormatParamTimePrecise);

        return parameters;
    }

    public override void SetNextMedalLVs(out string bronzeLv, out string silverLv, out string goldLv)
    {
        bronzeLv = "LV_NEXT_KILL_TARGET_BRONZE";
        silverLv = "LV_NEXT_BETTER_TIME_SILVER";
        goldLv = "LV_NEXT_BETTER_TIME_GOLD";
    }

    /// <summary>
    /// Adds no checks of its own; the result is exactly the base validation.
    /// </summary>
    public override bool AreParametersValid(IDictionary<string, object> info)
    {
        bool valid = base.AreParametersValid(info);

        return valid;
    }


    public override string InternalName
    {
        get { return "EnergySucker"; }
    }

    public override bool IsAvailableInArcade
    {
        get { return false; }
    }
}
