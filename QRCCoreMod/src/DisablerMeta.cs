/*
 * Describes the disabler mode to the game. It creates Disabler instances, supplies the name,
 * description and icon keys, and adds a Range parameter shown in meters. It sets the target
 * formatters to placement, precise time and precise time, in the same order as the bronze, silver
 * and gold keys in SetNextMedalLVs. That matches Disabler's medals: bronze by placement, silver
 * and gold by time. The mode declares no stats and is not offered in arcade.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using QRCModuleInterface;

public class DisablerMeta : QRCCoreMod.SingleRaceMeta {
    public override AGameMode CreateGameModeInstance(IGameModeUtilities utilities, IDictionary<string, object> info) {
        return new Disabler(utilities, info);
    }

    public override string NameLV {
        get { return "LV_BOSS_AE_T5"; }
    }

    public override String DescriptionLV {
        get { return "LV_BOSS_AE_T5_DESC"; }
    }

    public override int IconAssetId {
        get { return 224000; }
    }

    public override string[] StatsKeys {
        get {
            // Returning null means this mode declares no stats keys, unlike the single race meta
            // it derives from.
            return null;
        }
    }

    protected override IDictionary<string, GameModeParameter> GetParameterInfo() {
        IDictionary<string, GameModeParameter> parameters = base.GetParameterInfo();
        GameModeParameter p = new GameModeParameter("Range", DefaultParameterFormatting.FormatParamMeters);
        // This key must match the one the Disabler constructor reads from info.
        parameters["Range"] = p;
        SetTargetFormatter(
            parameters, 
            DefaultParameterFormatting.FormatParamPlacement,
            DefaultParameterFormatting.FormatParamTimePrecise,
            DefaultParameterFormatting.FormatParamTimePrecise
        );

        return parameters;
    }

    public override void SetNextMedalLVs(out string bronzeLv, out string silverLv, out string goldLv) {
        bronzeLv = "LV_NEXT_BETTER_PLACE_BRONZE";
        silverLv = "LV_NEXT_BETTER_TIME_SILVER";
        goldLv   =  "LV_NEXT_BETTER_TIME_GOLD";
   }


    public override string InternalName {
        get {
            return "Disabler";
        }
    }

    public override bool IsAvailableInArcade {
		get {
			return false;
		}
    }
}
