/*
 * Describes the Multipickup mode for selection: localisation keys, icon, internal name and
 * exclusion from arcade, and creates a Multipickup from the chosen info. It adds no parameters of
 * its own. GetParameterInfo only sets the target formatters on the base set: a placement for
 * bronze and precise times for silver and gold, matching the medal keys in SetNextMedalLVs.
 */
using System.Collections.Generic;

using QRCModuleInterface;

using QRCCoreMod;

public class MultipickupMeta : SingleRaceMeta
{
    public override AGameMode CreateGameModeInstance(IGameModeUtilities utilities, IDictionary<string, object> info)
    {
        return new Multipickup(utilities, info);
    }

    public override string NameLV
    {
        get
        {
            return "LV_BOSS_AE_T1";
        }
    }

    public override string DescriptionLV
    {
        get
        {
            return "LV_BOSS_AE_T1_DESC";
        }
    }

    public override int IconAssetId
    {
        get
        {
            return 224000;
        }
    }


    /// <summary>
    /// Returns null rather than an empty array, so callers of StatsKeys must handle null.
    /// </summary>
    public override string[] StatsKeys
    {
        get { return null; }
    }

    protected override IDictionary<string, GameModeParameter> GetParameterInfo()
    {
        IDictionary<string, GameModeParameter> parameters = base.GetParameterInfo(); 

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

    public override string InternalName
    {
        get { return "Multipickup"; }
    }

    public override bool IsAvailableInArcade
    {
        get { return false; }
    }
}
