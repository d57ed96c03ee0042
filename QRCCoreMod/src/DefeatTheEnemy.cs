/*
 * Runs a race mode where the user must destroy a set of target racers. StartMatch picks targets
 * from player index 1 onward and builds TargetPlayers. ActivateRacer, RaceFinishedByPlayer and
 * SetupGuiController read TargetPlayers, so they rely on StartMatch having run first. Each racer
 * gets death-counting and delayed-weapon components, and targets get no respawns. When a target
 * finishes, all targets are rechecked; once every one has a final death time, the latest death
 * becomes killTime and the match ends. Results, medals and stats are derived from killTime,
 * deadTargets and the racers' death components.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using LORVOLIA.GameIndependent.Shared.EventSystem;
using QRCModuleInterface;
using QRCModuleInterface.Racer;
using UnityEngine;

public class DefeatTheEnemy : ARace
{
    /// <summary>
    /// Time of the last target death once all targets are dead; -1 until then, reset in StartMatch.
    /// </summary>
    private float killTime;
    /// <summary>
    /// Number of targets found dead, recounted from scratch in RaceFinishedByPlayer.
    /// </summary>
    private int deadTargets;
    protected int numTargets;

    public List<IPlayer> TargetPlayers { get; protected set; }

    public DefeatTheEnemy(IGameModeUtilities utils, IDictionary<string, object> info) : base(utils, info)
    {
        numTargets = (int)info["NumTargetAI"];
    }

    /// <summary>
    /// Returns one nametag per target, in the same order as targetPlayers; an empty array for null.
    /// </summary>
    protected virtual string[] GetTargetRacerTags(List<IPlayer> targetPlayers)
    {
        int targetCount = targetPlayers != null ? targetPlayers.Count : 0;
        string[] result = new string[targetCount];
        for (int i = 0; i < result.Length; ++i)
        {
            result[i] = "LV_KillTargetRacer";
        }
        return result;
    }

    protected override void SetupGui()
    {
        base.SetupGui();

        Hashtable guiInfo = new Hashtable();
        guiInfo.Add(RacerTotalTimeGuiID, true);
        guiInfo.Add(RacerPickupsGuiID, true);
        guiInfo.Add(NametagsGuiID, true);
        utilities.GetGUIEventDispatcher().TriggerEvent(this, GUIEventDispatcher.EventType.SETUP_GAMEMODE_GUI, new ActionEventArgs(guiInfo));
    }

    protected override void ActivateRacer(IPlayer player)
    {
        base.ActivateRacer(player);

        bool isUserPlayer = player.Equals(GetUserPlayer());
        CountingRacerDeathRespawnBehaviour deathBehaviour = player.Racer.UnityObject.AddComponent<CountingRacerDeathRespawnBehaviour>();
        deathBehaviour.Init(player, this);

        // A respawn limit of zero is set only for targets; other racers keep the component's
        // default.
        if (TargetPlayers.Contains(player))
        {
            deathBehaviour.respawnLimit = 0;
        }

        WeaponDelayedReleaseBehavior weaponRelease = player.Racer.UnityObject.AddComponent<WeaponDelayedReleaseBehavior>();
        weaponRelease.Init(player.Racer, utilities.GetGameEventDispatcher(), 5.0f, isUserPlayer);
    }

    public override bool StartMatch()
    {
        killTime = -1.0f;
        deadTargets = 0;

        // Index 0 is never a target, so at most Players.Count - 1 targets exist. Example:
        // numTargets 3 with 3 players gives targets at indices 1 and 2.
        int targetCount = Mathf.Min(numTargets, Players.Count - 1);
        TargetPlayers = new List<IPlayer>(targetCount);
        for (int t = 0; t < targetCount; ++t)
        {
            int playerIdx = t + 1;
            TargetPlayers.Add(Players[playerIdx]);
            if (Players[playerIdx].Racer != null)
            {
                Players[playerIdx].Racer.UnityObject.name = "Racer KillTarget " + playerIdx;
            }
        }

        // TargetPlayers is filled before the base start runs.
        return base.StartMatch();
    }

    protected override void StartRacer(IPlayer player)
    {
        base.StartRacer(player);
    }

    protected override void DeactivateRacer(IPlayer player)
    {
        IRacerBase racer = player.Racer;
        if (racer != null)
        {
            RemoveComponentSafe<RacerDeathRespawnBehaviour>(racer);
            RemoveComponentSafe<WeaponDelayedReleaseBehavior>(racer);
        }

        base.DeactivateRacer(player);
    }

    public override void OnLeavingTrack()
    {
        base.OnLeavingTrack();

        // Emptied on leaving the track so the list does not carry over; StartMatch builds a new
        // one.
        TargetPlayers.Clear();
    }

    protected override IComparer<IPlayer> GetPlayerSorter()
    {
        return new RacerByLapsSorter(this);
    }

    protected override List<IPlayer> FilterActivePlayers(List<IPlayer> source)
    {
        List<IPlayer> result = new List<IPlayer>();
        foreach (IPlayer player in source)
        {
            // Keeps only racers whose death component shows no final death (FinalDeathTime < 0);
            // racers without that component are dropped too.
            RacerDeathRespawnBehaviour deathBehaviour = player.Racer.UnityObject.GetComponent<RacerDeathRespawnBehaviour>();
            if (deathBehaviour != null && deathBehaviour.FinalDeathTime < 0)
            {
                result.Add(player);
            }
        }

        return result;
    }

    public override void RaceFinishedByPlayer(IPlayer player, bool prematurely)
    {
        bool killedAllTargets = false;
        float lastDeathTime = -1;
        // Only a finishing target triggers the all-dead check; other players go straight to the
        // base handling.
        if (TargetPlayers.Contains(player))
        {
            killedAllTargets = true;
            deadTargets = 0;
            foreach (IPlayer targetPlayer in TargetPlayers)
            {
                RacerDeathRespawnBehaviour targetDeathBehaviour = targetPlayer.Racer.UnityObject.GetComponent<RacerDeathRespawnBehaviour>();
                bool playerDead = targetDeathBehaviour != null && targetDeathBehaviour.FinalDeathTime >= 0;
                // Stays true only if every target has a final death time. Example: targets dying
                // at 40 and 55 give deadTargets 2 and lastDeathTime 55.
                killedAllTargets &= playerDead;
                if (playerDead)
                {
                    deadTargets++;
                    lastDeathTime = Mathf.Max(lastDeathTime, targetDeathBehaviour.FinalDeathTime);
                    Debug.Log("This DeathTime: " + targetDeathBehaviour.FinalDeathTime + ", deadTargets: " + deadTargets);
                }
            }
        }

        if (killedAllTargets)
        {
            // The latest death, not the first, is the time the user needed to clear all targets.
            killTime = lastDeathTime;
            //now end the game prematurely
            HasFinished = true;
            EndMatch();
        }
        else
        {
            base.RaceFinishedByPlayer(player, prematurely);
        }
    }

    protected override RewardMedals GetRewardMedalForPlayer(IPlayer player)
    {
        float playerResult = GetResultForPlayer(player);
        // Lower is better and negative means no result, so a user who never killed every target
        // gets no medal. Example: with gold 60, silver 90 and bronze 120, a result of 100 gives
        // bronze.
        if (playerResult >= 0.0f)
        {
            if (goldTarget >= playerResult)
                return RewardMedals.GOLD;
            if (silverTarget >= playerResult)
                return RewardMedals.SILVER;
            if (bronzeTarget >= playerResult)
                return RewardMedals.BRONZE;
        }
        return RewardMedals.NONE;
    }

    protected override float GetResultForPlayer(IPlayer player)
    {
        // The user is scored by killTime; other players are scored by their own final death time,
        // or -1 if they never died for good or lack the component.
        if (player == GetUserPlayer())
            return killTime;

        RacerDeathRespawnBehaviour targetDeathBehaviour = player.Racer.UnityObject.GetComponent<RacerDeathRespawnBehaviour>();
        return targetDeathBehaviour != null ? targetDeathBehaviour.FinalDeathTime : -1.0f;
    }

    protected override object[] GetResultDataForPlayer(IPlayer player)
    {
        // deadTargets is shared, so every player's data carries the same target-kill count beside
        // their own result.
        return new object[2] { deadTargets, GetResultForPlayer(player) };
    }

    protected override bool[] GetReverseResultSortingLogic()
    {
        return new bool[3] { true, true, true };
    }

    public override void SetupGuiController(int templateId, GameObject go, IGuiHelper guiHelper)
    {
        base.SetupGuiController(templateId, go, guiHelper);

        if (templateId == NametagsGuiID)
        {
            AbstractRacerGuiController controller = go.GetComponent<AbstractRacerGuiController>();
            Dictionary<GameObject, string> guiObjectName = new Dictionary<GameObject, string>();
            // The tags array is sized from TargetPlayers, so indexing it by target position
            // matches one tag to each target racer.
            string[] tags = GetTargetRacerTags(TargetPlayers);
            for (int i = 0; i < TargetPlayers.Count; ++i)
            {
                guiObjectName.Add(TargetPlayers[i].Racer.UnityObject, tags[i]);
            }
            Hashtable parameter = new Hashtable();
            parameter.Add("ObjectNames", guiObjectName);
            controller.SetParameter(parameter);
        }
    }

    protected override void UpdateStats(StatsUpdater updater)
    {
        // Basic
        updater.UpdateStatsValue("DefeatTheEnemy", "count", 1,
                StatsUpdater.StatsUpdateMode.Add);
        // deadTargets as last counted in RaceFinishedByPlayer; it stays 0 if no target ever
        // finished.
        updater.UpdateStatsValue("DefeatTheEnemy", "killsTarget", deadTargets,
                StatsUpdater.StatsUpdateMode.Add);

        // Advanced
        CountingRacerDeathRespawnBehaviour deathBehaviour = GetUserPlayer().Racer.UnityObject.GetComponent<CountingRacerDeathRespawnBehaviour>();
        updater.UpdateStatsValue("DefeatTheEnemy", "kills", deathBehaviour.Kills,
                StatsUpdater.StatsUpdateMode.Add);
        updater.UpdateStatsValue("DefeatTheEnemy", "deaths", deathBehaviour.Deaths,
                StatsUpdater.StatsUpdateMode.Add);

        // The racer body ID is written only when the Max update returns true, keeping it paired
        // with the best value as the meta's combined "bestKills:bestKillsRacer" key expects.
        if (updater.UpdateStatsValue("DefeatTheEnemy", "bestKills", deathBehaviour.Kills,
            StatsUpdater.StatsUpdateMode.Max))
        {
            updater.UpdateStatsValue("DefeatTheEnemy", "bestKillsRacer", GetUserPlayer().Racer.ShipInfo.BodyID,
                    StatsUpdater.StatsUpdateMode.Set);
        }

        // Only completed runs with a positive killTime take part, so -1 never enters the Min
        // comparison; the body ID is recorded only when the best time update returns true.
        if (HasFinished && killTime > 0 && updater.UpdateStatsValue("DefeatTheEnemy", "bestTime", killTime,
            StatsUpdater.StatsUpdateMode.Min))
        {
            updater.UpdateStatsValue("DefeatTheEnemy", "bestTimeRacer", GetUserPlayer().Racer.ShipInfo.BodyID,
                    StatsUpdater.StatsUpdateMode.Set);
        }

        base.UpdateStats(updater);
    }

    protected override MatchResult CreateResult()
    {
        return CreateResultForUser();
    }
}
