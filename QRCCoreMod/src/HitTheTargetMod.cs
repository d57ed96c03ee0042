/*
 * Runs a single-lap race in which targets stand at chosen checkpoints, and each target left unhit
 * adds a time penalty. The constructor reads the waypoint list and the penalty. OnTrackLoaded
 * attaches spawners to those checkpoints and requests the target asset. changeAsset is called back
 * with that asset, spawns the targets and keeps them in spawnedTargets. Each activated racer gets
 * a TargetHitBehaviour, whose processed time (end time plus penalties) drives results and medals,
 * while HitTheTargetMeta declares the mode's parameters, stats keys and how stored stats are
 * shown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using QRCModuleInterface;
using QRCModuleInterface.Racer;

public class HitTheTarget : ARace, IAssetObserver
{
    /// <summary>
    /// Asset key requested in OnTrackLoaded; changeAsset ignores callbacks for any other key.
    /// </summary>
    public const int TargetAssetId = 1201000;
    /// <summary>
    /// GUI template ID enabled in SetupGui and matched in SetupGuiController to attach
    /// HttGuiController.
    /// </summary>
    public const int HitTheTargetGuiID = 152013;

    /// <summary>
    /// Checkpoint IDs that get a target, read from the datamap entry named by the TargetConfigID
    /// parameter.
    /// </summary>
    private List<int> waypointIds;
    /// <summary>
    /// Every target instantiated in changeAsset; its count is the total used for misses, penalties
    /// and stats.
    /// </summary>
    private List<GameObject> spawnedTargets;
    public int TargetsOnTrack { get { return spawnedTargets.Count; } }

    /// <summary>
    /// One counter for the whole match, raised by TargetHitBehaviour.Count and reset in StartMatch;
    /// it is not kept per player.
    /// </summary>
    public int TargetsHit { get; set; }

    /// <summary>
    /// Added to a racer's end time once per target not hit; read from the MissPenalty parameter.
    /// </summary>
    public float TargetMissPenalty { get; protected set; }

    public HitTheTarget(IGameModeUtilities utils, IDictionary<string, object> info)
        : base(utils, info)
    {
        spawnedTargets = new List<GameObject>();
        // These unboxing casts need the values boxed as exactly int and float; any other numeric
        // type throws.
        int waypointsConfigId = (int)info["TargetConfigID"];
        
        TargetMissPenalty = (float)info["MissPenalty"];
        int[] targetWaypointIds = utils.GetFromDatamap<int[]>(waypointsConfigId, "WaypointIDs");
        // Without a waypoint list no checkpoint could get a target, so construction fails and
        // reports the config ID.
        if (targetWaypointIds == null)
        {
            throw new InvalidOperationException("Cannot instantiate HTT, supplied waypoint config ID yielded null. ID is " + waypointsConfigId);
        }

        this.waypointIds = targetWaypointIds.ToList();
        padConfig = -2;
    }

    /// <summary>
    /// Compares obj with each player's racer object in turn; returns false when no player matches.
    /// </summary>
    public bool IsRacer(GameObject obj)
    {
        
        foreach (IPlayer player in Players)
        {
            if (player.Racer.UnityObject.Equals(obj))
            {
                return true;
            }
        }
        return false;
    }

    public override bool StartMatch()
    {
        // Reset before the base start, so a restarted match counts from 0 even if the base start
        // returns false.
        TargetsHit = 0;

        if (!base.StartMatch())
        {
            return false;
        }

        // there is a bug where it sometimes fails to setactive, so lets make sure these are on
        foreach (GameObject target in spawnedTargets)
        {
            // Hit targets are deactivated by HitTheTargetTargetBehaviour, so this also brings back
            // targets hit in an earlier run.
            if (!target.active)
            {
                target.SetActiveRecursively(true);
            }
        }
        return true;
    }

    public override void OnTrackLoaded(ITrack track)
    {
        base.OnTrackLoaded(track);
        // Resets the shared counter so the first target on this track takes the upper position and
        // later ones alternate.
        TargetSpawnBehaviour.Init();
        foreach (ICheckpoint checkpoint in track.GetCheckointManager().Checkpoints)
        {
            // Only checkpoints listed in the datamap entry get a spawner.
            if (!waypointIds.Contains(checkpoint.ID))
            {
                continue;
            }

            CheckpointSpawner spawner = checkpoint.UnityObject.AddComponent<CheckpointSpawner>();
            spawner.Checkpoint = checkpoint;
            spawner.SpawnBehaviour = new TargetSpawnBehaviour();
        }

        // The asset arrives through changeAsset, which looks up the spawners added above with
        // GetComponent, so they must exist before this request.
        AssetManager.Instance.GetGameObject(TargetAssetId, this);
    }

    /// <summary>
    /// Called back by the asset manager. The loaded object acts as a template: the hit behaviour is
    /// added to it so every clone made by Spawn carries it. Each listed checkpoint then spawns from
    /// it, and the template itself is destroyed at the end.
    /// </summary>
    public void changeAsset(int key, UnityEngine.Object asset)
    {
        if (key != TargetAssetId)
        {
            return;
        }

        GameObject target = (GameObject)asset;

        target.AddComponent<HitTheTargetTargetBehaviour>();

        foreach (ICheckpoint checkpoint in TrackInfo.GetCheckointManager().Checkpoints)
        {
            if (!waypointIds.Contains(checkpoint.ID))
            {
                continue;
            }

            CheckpointSpawner spawner = checkpoint.UnityObject.GetComponent<CheckpointSpawner>();
            // Each checkpoint gets its own Spawnable around the same template;
            // TargetSpawnBehaviour clears it after instantiating.
            spawner.Spawnable = new Spawnable(new ObjectDescriptor(target, 7f));
            spawnedTargets.AddRange(spawner.Spawn());
        }

        // Destroy the target that we may or may not have spawned
        UnityEngine.Object.Destroy(asset);
    }

    /// <summary>
    /// Adds the hit counter link, a round-based end check and counting respawns; DeactivateRacer
    /// removes the same three components.
    /// </summary>
    protected override void ActivateRacer(IPlayer player)
    {
        base.ActivateRacer(player);

        TargetHitBehaviour behaviour = player.Racer.UnityObject.AddComponent<TargetHitBehaviour>();
        // This RacerTimer supplies the EndTime to which GetProcessedTime adds penalties.
        behaviour.Init(player.Racer.UnityObject.GetComponent<RacerTimer>(), this);

        EndMatchByRoundsBehaviour endMatch = player.Racer.UnityObject.AddComponent<EndMatchByRoundsBehaviour>();
        endMatch.Init(this, player);

        CountingRacerDeathRespawnBehaviour respawnBehaviour = player.Racer.UnityObject.AddComponent<CountingRacerDeathRespawnBehaviour>();
        respawnBehaviour.Init(player, this);
    }

    protected override void DeactivateRacer(IPlayer player)
    {
        IRacerBase racer = player.Racer;
        // A player with no racer skips the component removal but still goes through the base
        // deactivation.
        if (racer != null)
        {
            RemoveComponentSafe<TargetHitBehaviour>(racer);
            RemoveComponentSafe<EndMatchByRoundsBehaviour>(racer);
            RemoveComponentSafe<CountingRacerDeathRespawnBehaviour>(racer);
        }
        
        base.DeactivateRacer(player);
    }

    protected override bool[] GetReverseResultSortingLogic()
    {
        // Three flags, the same count as the entries returned by GetResultDataForPlayer.
        return new bool[] { true, true, true };
    }

    protected override RewardMedals GetRewardMedalForPlayer(IPlayer player)
    {
        // Uses the processed time, so misses count: with gold at 70, an end time of 60 and 3
        // misses at 5 each gives 75, which misses gold.
        float time = GetResultForPlayer(player);
        Debug.LogError("time: " + time);
        
        // Checked from best to worst, so the first threshold the time meets wins; this assumes
        // gold is at most silver, which is at most bronze. A race not finished (end time -1) earns
        // none, whatever the penalties add.
        if (player.Racer.UnityObject.GetComponent<RacerTimer>().EndTime < 0)
            return RewardMedals.NONE;
        if (goldTarget >= time)
            return RewardMedals.GOLD;
        if (silverTarget >= time)
            return RewardMedals.SILVER;
        if (bronzeTarget >= time)
            return RewardMedals.BRONZE;
        return RewardMedals.NONE;
    }

    protected override void SetupGui()
    {
        base.SetupGui();

        // Enables the target counter template and the total time template for this mode.
        Hashtable overrideConfig = new Hashtable();
        overrideConfig.Add(HitTheTargetGuiID, true);
        overrideConfig.Add(RacerTotalTimeGuiID, true);

        utilities.GetGUIEventDispatcher().TriggerEvent(this, GUIEventDispatcher.EventType.SETUP_GAMEMODE_GUI, new LORVOLIA.GameIndependent.Shared.EventSystem.ActionEventArgs(overrideConfig));
    }

    public override void SetupGuiController(int templateId, GameObject go, IGuiHelper guiHelper)
    {
        // Other templates go straight to the base setup; the base runs for this one too.
        if (templateId == HitTheTargetGuiID)
        {
            go.AddComponentIfNotAttached<HttGuiController>();
        }
        base.SetupGuiController(templateId, go, guiHelper);
    }

    /// <summary>
    /// Results rank by end time plus miss penalties, not by raw time.
    /// </summary>
    protected override float GetResultForPlayer(IPlayer player)
    {
        TargetHitBehaviour behaviour = player.Racer.UnityObject.GetComponent<TargetHitBehaviour>();
        return behaviour.GetProcessedTime();
    }

    protected override object[] GetResultDataForPlayer(IPlayer player)
    {
        TargetHitBehaviour behaviour = player.Racer.UnityObject.GetComponent<TargetHitBehaviour>();
        // TargetsHit and the spawned count are match-wide, so every player gets the same last two
        // entries.
        return new object[] { behaviour.GetProcessedTime(), TargetsHit, spawnedTargets.Count };
    }

    protected override IComparer<IPlayer> GetPlayerSorter()
    {
        return new RacerByLapsSorter(this);
    }

    protected override void UpdateStats(StatsUpdater updater)
    {
        // Prefix of tier, track and direction, so each of the following stats is kept per track
        // and direction.
        string key = tier.ToString() + ":" + trackId.ToString() + ":" + this.Direction + ":";

        // Counted for every match, finished or not.
        updater.UpdateStatsValue("HitTheTarget", key + "count", 1, StatsUpdater.StatsUpdateMode.Add);

        if (HasFinished)
        {
            updater.UpdateStatsValue("HitTheTarget", key + "hit", TargetsHit, StatsUpdater.StatsUpdateMode.Add);
            // Also added under the bare key, giving a total across all tracks.
            updater.UpdateStatsValue("HitTheTarget", "hit", TargetsHit, StatsUpdater.StatsUpdateMode.Add);
            // Misses are spawned minus hit; for example, 10 spawned and 7 hit adds 3.
            updater.UpdateStatsValue("HitTheTarget", key + "missed", spawnedTargets.Count - TargetsHit, StatsUpdater.StatsUpdateMode.Add);
           
            IRacerBase userRacer = GetUserPlayer().Racer;
            double endTime = userRacer.UnityObject.GetComponent<RacerTimer>().EndTime;
            // Stores the raw EndTime without penalties; Min mode keeps the lower time. bestRacer
            // is set only when this call returns true, so it follows the stored best time.
            if (updater.UpdateStatsValue("HitTheTarget", key + "bestTime", endTime, StatsUpdater.StatsUpdateMode.Min))
            {
                updater.UpdateStatsValue("HitTheTarget", key + "bestRacer", userRacer.ShipInfo.BodyID, StatsUpdater.StatsUpdateMode.Set);
            }
           
        }

        base.UpdateStats(updater);
    }
}

/// <summary>
/// Builds HitTheTarget instances and defines the mode's parameters, localisation keys and stat
/// formatting.
/// </summary>
public class HitTheTargetMeta : ARaceMeta
{
    public override AGameMode CreateGameModeInstance(IGameModeUtilities utilities, IDictionary<string, object> info)
    {
        return new HitTheTarget(utilities, info);
    }
    protected override IDictionary<string, GameModeParameter> GetParameterInfo()
    {
        IDictionary<string, GameModeParameter> parameters = base.GetParameterInfo();

        GameModeParameter targetParam = new GameModeParameter("TargetConfigID", DefaultParameterFormatting.FormatParamDatamap);
        // Starts with an empty set of allowed values.
        targetParam.ValidSet = new List<object>();
        parameters.Add("TargetConfigID", targetParam);

        GameModeParameter timePenaltyParam = new GameModeParameter("MissPenalty", DefaultParameterFormatting.FormatParamTime);
        parameters.Add("MissPenalty", timePenaltyParam);

        // Laps always 1.
        GameModeParameter lapsParam = parameters["Laps"];
        // Fixed to a single lap.
        lapsParam.SetFixed(1);
        parameters["Laps"] = lapsParam;

        GameModeParameter numAiParam = parameters["NumAI"];
        numAiParam.SetFixed(0); // no AI in target mode currently, because AI can't hit the targets
        parameters["NumAI"] = numAiParam;

        SetTargetFormatter(parameters, DefaultParameterFormatting.FormatParamTime);

        // phase this out for now.
        SetParamsUserVisible(parameters, false, "NumAI", "AILevel", "RespawnLimit", "NpcRespawnLimit");

        return parameters;
    }

    public override string InternalName { get { return "HitTheTarget"; } }
    public override bool IsAvailableInArcade { get { return true; } }
    public override string NameLV { get { return "LV_CHALLENGE_HIT_THE_TARGET"; } }
    public override string DescriptionLV { get { return "LV_CHALLENGE_HIT_THE_TARGET_DESC"; } }

    public override void SetNextMedalLVs(out string bronzeLv, out string silverLv, out string goldLv)
    {
        bronzeLv = "LV_NEXT_BETTER_TIME_BRONZE";
        silverLv = "LV_NEXT_BETTER_TIME_SILVER";
        goldLv = "LV_NEXT_BETTER_TIME_GOLD";
    }

    public override string[] GetResultDataLVs(object[] data, out string[] dataStrings)
    {
        return DefaultResultFormatting.FormatHTTResults(data, out dataStrings);
    }

    public override int IconAssetId { get { return 224007; } }
    public override string[] StatsKeys { get { return keys; } }
    /// <summary>
    /// bestTime:bestRacer names a pair; FormatStats expects its value as an object array holding
    /// the time, then the body ID.
    /// </summary>
    private string[] keys = new string[]
    { 
        "count",
        "hit",
        "missed",
        "bestTime:bestRacer",
    };

    public override bool StatsNeedTrackSelection { get { return true; } }

    public override bool FormatStats(string Name, object Value, out string LabelText, out string ValueText)
    {
        switch (Name)
        {
            case "count":
                // Counters that were never stored show as 0.
                if (Value == null) Value = 0;
                LabelText = "LV_STATS_TOTAL_RACES";
                ValueText = Value.ToString();
                return true;

            case "hit":
                if (Value == null) Value = 0;
                LabelText = "LV_STATS_HIT_COUNT";
                ValueText = Value.ToString();
                return true;

            case "missed":
                if (Value == null) Value = 0;
                LabelText = "LV_STATS_MISSED_COUNT";
                ValueText = Value.ToString();
                return true;

            case "bestTime:bestRacer":
                LabelText = "LV_STATS_BEST_TIME";
                
                if (Value == null)
                {
                    ValueText = "LV_STATS_NOT_AVAILABLE";
                }
                else
                {
                    object[] values = Value as object[];
                    String timeString = null;
                    // values[0] must be a boxed double read as seconds, and values[1] a boxed int.
                    DefaultParameterFormatting.FormatParamTimeFull(TimeSpan.FromSeconds((double)values[0]), out timeString);
                    ValueText = timeString + " (" + GlobalStatsFormatter.FormatDatamap((int)values[1]) + ")";
                }
                return true;
        }
        // Names not handled above go to the base formatter.
        return base.FormatStats(Name, Value, out LabelText, out ValueText);
    }
}
