/*
 * Describes the bomb target challenge mode: its localisation keys, its icon, that it is
 * unavailable in arcade, and its parameter set. It also creates the BombTarget instance that runs
 * a match. GetParameterInfo starts from the inherited defeat-the-enemy parameters, fixes the NPC
 * respawn limit at zero and hides the target AI count. It then adds duration, target config, bomb
 * countdown and bomb damage entries before setting the medal target formatters.
 */
using System.Collections.Generic;
using QRCModuleInterface;

public class BombTargetMeta : DefeatTheEnemyMeta {
    private const string NPC_RESPAWN_LIMIT = "NpcRespawnLimit";
    private const string NUM_TARGET_AI = "NumTargetAI";
    private const string DURATION = "Duration";
    private const string TARGET_CONFIG_ID = "TargetConfigID";

    public override string InternalName {
        get { return "BombTarget"; }
    }

    public override string NameLV {
        get { return "LV_CHALLENGE_BOMB_TARGET"; }
    }

    public override string DescriptionLV {
        get { return "LV_CHALLENGE_BOMB_TARGET_DESC"; }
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
        IDictionary<string, GameModeParameter> paramInfo = base.GetParameterInfo();

        // Indexing assumes the base set already defines this key; a missing key throws instead of
        // adding one.
        GameModeParameter respawnLimit = paramInfo[NPC_RESPAWN_LIMIT];
        respawnLimit.SetFixed(0);
        // The changed parameter is written back, so the dictionary keeps the change even if the
        // indexer handed out a copy.
        paramInfo[NPC_RESPAWN_LIMIT] = respawnLimit;

        GameModeParameter NumTargetAI = paramInfo[NUM_TARGET_AI];
        NumTargetAI.IsHidden = true;
        paramInfo[NUM_TARGET_AI] = NumTargetAI;

        //Duration
        GameModeParameter duration = new GameModeParameter(DURATION, DefaultParameterFormatting.FormatParamTime);
        paramInfo[DURATION] = duration;

        //  Target Config ID
        GameModeParameter targetConfig = new GameModeParameter(TARGET_CONFIG_ID, DefaultParameterFormatting.FormatParamDatamap);
        // The valid set starts empty, and nothing in this method adds entries to it.
        targetConfig.ValidSet = new List<object>();
        paramInfo[TARGET_CONFIG_ID] = targetConfig;

        GameModeParameter bombCountdown = new GameModeParameter("BombCountdown", DefaultParameterFormatting.FormatParamTime);
        paramInfo["BombCountdown"] = bombCountdown;

        GameModeParameter bombDamage = new GameModeParameter("BombDamage", DefaultParameterFormatting.FormatParam);
        paramInfo["BombDamage"] = bombDamage;

        // The three formatters match SetNextMedalLVs: the first medal target is formatted as a
        // kill requirement and the next two as precise times.
        SetTargetFormatter(paramInfo, DefaultParameterFormatting.FormatParamHasToKill, DefaultParameterFormatting.FormatParamTimePrecise, DefaultParameterFormatting.FormatParamTimePrecise);


        return paramInfo;
    }

    public override AGameMode CreateGameModeInstance(IGameModeUtilities utilities, IDictionary<string, object> info) {
        return new BombTarget(utilities, info);
    }

    public override void SetNextMedalLVs(out string bronzeLv, out string silverLv, out string goldLv) {
        bronzeLv = "LV_NEXT_KILL_TARGET_BRONZE";
        silverLv = "LV_NEXT_BETTER_TIME_SILVER";
        goldLv = "LV_NEXT_BETTER_TIME_GOLD";
    }

    /// <summary>
    /// No checks are added beyond the inherited validation, whose result is returned unchanged.
    /// </summary>
    public override bool AreParametersValid(IDictionary<string, object> info) {
        bool basicCheck = base.AreParametersValid(info);

        return basicCheck;
    }
}
