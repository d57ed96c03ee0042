/*
 * Runs a timed deathmatch on top of ARace. Each activated racer gets a kill and death counter, a
 * delayed weapon release component and an incoming damage modifier that is re-added on every
 * respawn. The match ends when the Duration timer set at race start fires, or earlier when every
 * AI racer has used up its respawn limit. Players are ranked by DeathMatchRacerSorter, and
 * results, medals and stats all read the counter component attached in ActivateRacer, so it must
 * be attached before any of them run.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using LORVOLIA.GameIndependent.Shared.EventSystem;
using UnityEngine;
using QRCModuleInterface;
using QRCModuleInterface.Racer;

public class DeathMatchRace : ARace
{
    private float _duration;
    public float Duration
    {
        get { return _duration; }
        private set { _duration = value; }
    }

    /// <summary>
    /// GUI template ID that SetupGui enables and that SetupGuiController uses to attach
    /// DeathMatchGuiController.
    /// </summary>
    public readonly int DeathMatchGuiID = 152011;

    /// <summary>
    /// Scale applied to incoming damage through IncomingDamageModifier; 1 leaves damage unchanged.
    /// </summary>
    protected float playerDamageFactor = 1f;

    public DeathMatchRace(IGameModeUtilities gameModeManager, IDictionary<string, object> info)
        : base(gameModeManager, info)
    {
        // "Duration" is a required key: a missing key throws, and the unboxing cast throws unless
        // the stored value is a float.
        Duration = (float)info["Duration"];
        // DamageFactor is given as a percent, so 50 becomes 0.5; without the key the factor stays
        // 1. The stored value must be a boxed float.
        playerDamageFactor = info.ContainsKey("DamageFactor") ? (float)info["DamageFactor"] / 100.0f : 1f;
    }

    protected override void ActivateRacer(IPlayer player)
    {
        base.ActivateRacer(player);

        // This counter supplies Kills, Deaths, LastKillTime and DamageDealt to the sorter, the
        // results, the medals and the stats.
        CountingRacerDeathRespawnBehaviour drb = player.Racer.UnityObject.AddComponent<CountingRacerDeathRespawnBehaviour>();
        drb.Init(player, this);

        WeaponDelayedReleaseBehavior wp = player.Racer.UnityObject.AddComponent<WeaponDelayedReleaseBehavior>();
        // The last argument is true only for the local user's player.
        wp.Init(player.Racer, utilities.GetGameEventDispatcher(), 5.0f, player.Equals(GetUserPlayer()));

        player.Racer.SubscribeRacerEventHandler(RacerAttributesEventDispatcher.EventTypes.RACER_RESPAWNED, OnRacerRespawned);
        // Calling the handler directly gives the first life the damage modifier too, not just the
        // lives after a respawn. The null args are fine because the handler never reads them.
        OnRacerRespawned(player.Racer, null);
    }

    protected override void DeactivateRacer(IPlayer player)
    {
        IRacerBase racer = player.Racer;
        // The components and the respawn subscription are removed before base deactivation, and
        // only when the player still has a racer.
        if (racer != null)
        {
            RemoveComponentSafe<CountingRacerDeathRespawnBehaviour>(racer);
            RemoveComponentSafe<WeaponDelayedReleaseBehavior>(racer);
            racer.UnsubscribeRacerEventHandler(RacerAttributesEventDispatcher.EventTypes.RACER_RESPAWNED, OnRacerRespawned);
        }

        base.DeactivateRacer(player);
    }

    protected override void OnRaceStart()
    {
        base.OnRaceStart();

        // Schedules the timed end. RaceFinishedByPlayer can end the match before this fires.
        utilities.RunLater(EndMatchbyTime, Duration, false);
    }

    protected override void SetupGui()
    {
        base.SetupGui();

        // Keys are GUI template IDs to enable for this mode.
        Hashtable dict = new Hashtable();
        dict.Add(DeathMatchGuiID, true);
        dict.Add(RacerTotalTimeGuiID, true);
        dict.Add(RacerPickupsGuiID, true);
        utilities.GetGUIEventDispatcher().TriggerEvent(this, GUIEventDispatcher.EventType.SETUP_GAMEMODE_GUI, new ActionEventArgs(dict));
    }

    private void OnRacerRespawned(object sender, ActionEventArgs args)
    {
        IRacerBase racer = sender as IRacerBase;

        if (racer != null)
        {
            // A new modifier is built from the racer's current armor and shield and added on every
            // respawn.
            IncomingDamageModifier playerAtt = new IncomingDamageModifier(racer.ExternalArmor, racer.ExternalShield, playerDamageFactor, 1f, -1f);
            racer.ExternalModifiers.Add(playerAtt);
        }
    }

    protected override IComparer<IPlayer> GetPlayerSorter()
    {
        return new DeathMatchRacerSorter(this);
    }

    protected override bool[] GetReverseResultSortingLogic()
    {
        // Three entries, one for each of the three values GetResultDataForPlayer returns.
        return new bool[] { false, false, false };
    }

    protected override float GetResultForPlayer(IPlayer player)
    {
        // The placement list is only used to check that the player is ranked. A ranked player's
        // result is their kill count, and anyone else's is 0.
        List<IPlayer> placement = GetPlayerPlacements(true, false);

        for (int i = 0; i < placement.Count; i++)
        {
            if (placement[i] == player)
            {
                CountingRacerDeathRespawnBehaviour timer = player.Racer.UnityObject.GetComponent<CountingRacerDeathRespawnBehaviour>();
                return timer.Kills;
            }
        }

        return 0f;
    }

    protected override object[] GetResultDataForPlayer(IPlayer player)
    {
        object[] results = new object[3];
        CountingRacerDeathRespawnBehaviour drb = player.Racer.UnityObject.GetComponent<CountingRacerDeathRespawnBehaviour>();
        results[0] = drb.Kills;
        results[1] = drb.Deaths;
        results[2] = drb.LastKillTime;
        return results;
    }

    protected override RewardMedals GetRewardMedalForPlayer(IPlayer player)
    {
        // Zero means no medal. Thresholds are tested from gold down: with gold 10, silver 5,
        // bronze 2 and 7 kills, the result is SILVER.
        RewardMedals rewardMedal = 0;
        CountingRacerDeathRespawnBehaviour drb = player.Racer.UnityObject.GetComponent<CountingRacerDeathRespawnBehaviour>();

        if (drb.Kills >= goldTarget)
            rewardMedal = RewardMedals.GOLD;
        else if (drb.Kills >= silverTarget)
            rewardMedal = RewardMedals.SILVER;
        else if (drb.Kills >= bronzeTarget)
            rewardMedal = RewardMedals.BRONZE;

        return rewardMedal;
    }

    private int GetRankingForUserPlayer()
    {
        // Returns the user's 1-based position in the placements, or 0 if the user is absent.
        List<IPlayer> placement = GetPlayerPlacements(true, false);
        for (int i = 0; i < placement.Count; i++)
        {
            if (placement[i] == GetUserPlayer())
            {
                return i + 1;
            }
        }

        return 0;
    }

    public override void SetupGuiController(int templateId, GameObject go, IGuiHelper guiHelper)
    {
        if (templateId == DeathMatchGuiID)
        {
            // Attaches the controller only if it isn't already there, so repeated setup doesn't
            // stack components.
            go.AddComponentIfNotAttached<DeathMatchGuiController>();
        }

        base.SetupGuiController(templateId, go, guiHelper);
    }
    public override void RaceFinishedByPlayer(IPlayer player, bool prematurely)
    {
        // Whenever any player finishes, the match ends as finished if all AI racers are out;
        // otherwise the base handling applies.
        if (IsAllAiDead())
        {
            HasFinished = true;
            EndMatch();
        }
        else
        {
            base.RaceFinishedByPlayer(player, prematurely);
        }
    }

    private bool IsAllAiDead()
    {
        foreach (IPlayer p in Players)
        {
            // The local user is skipped; only AI racers decide whether the match ends early.
            if (p == GetUserPlayer()) continue;

            CountingRacerDeathRespawnBehaviour drb = p.Racer.UnityObject.GetComponent<CountingRacerDeathRespawnBehaviour>();

            // An AI still counts as alive if it has no counter, has a negative (unlimited) respawn
            // limit, or has not exceeded its limit. With a limit of 2, 2 deaths is still alive and
            // 3 is out.
            if (drb == null || drb.respawnLimit < 0 || drb.deaths <= drb.respawnLimit)
            {
                return false;
            }
        }

        return true;
    }

    private void EndMatchbyTime()
    {
        HasFinished = true;
        EndMatch();
    }

    protected override bool IsPlayerTop3()
    {
        int placement = GetRankingForUserPlayer();
        // All players except the user, so more than 3 means at least four AI opponents.
        int numPlayers = Players.Count - 1; // AIs to compare
        // Top 3 needs a finished match, at least four AIs and a rank from 1 to 3.
        return HasFinished && numPlayers > 3 && placement < 4;
    }

    protected override void UpdateStats(StatsUpdater updater)
    {
        updater.UpdateStatsValue("DeathMatch", "count", 1, StatsUpdater.StatsUpdateMode.Add);

        if (HasFinished)
        {
            int rank = this.GetRankingForUserPlayer();
            int numPlayers = Players.Count - 1;
            Debug.Log("player ranking: " + rank);

            if (numPlayers > 3)
            {
                // Running average of the user's rank over matches with at least four AIs. The
                // formula treats count as including this match: a stored average of 2.0, count 3
                // and rank 5 give (2.0 × 2 + 5) / 3 = 3.0.
                double avg = (double)rank;
                object ovar = null;
                updater.UpdateStatsValue("DeathMatch", "3npcs", 1, StatsUpdater.StatsUpdateMode.Add, out ovar);
                // ovar carries the "3npcs" counter back from the update and must unbox as an int.
                int count = (int)ovar;
                if (count > 1)
                {
                    // Adding 0.0 leaves avgRank as it is and only reads its stored value through
                    // ovar.
                    updater.UpdateStatsValue("DeathMatch", "avgRank", 0.0, StatsUpdater.StatsUpdateMode.Add, out ovar);
                    avg = (((double)ovar) * (count - 1) + avg) / count;
                }

                updater.UpdateStatsValue("DeathMatch", "avgRank", avg, StatsUpdater.StatsUpdateMode.Set, out ovar);
            }
        }

        if (IsPlayerTop3()) updater.UpdateStatsValue("DeathMatch", "top3", 1, StatsUpdater.StatsUpdateMode.Add);

        CountingRacerDeathRespawnBehaviour drb = GetUserPlayer().Racer.UnityObject.GetComponent<CountingRacerDeathRespawnBehaviour>();
        updater.UpdateStatsValue("DeathMatch", "kills", drb.Kills, StatsUpdater.StatsUpdateMode.Add);
        updater.UpdateStatsValue("DeathMatch", "deaths", drb.Deaths, StatsUpdater.StatsUpdateMode.Add);
        updater.UpdateStatsValue("DeathMatch", "damage", drb.DamageDealt, StatsUpdater.StatsUpdateMode.Add);

        // When the Max update reports true, the user's ship body ID is recorded as the racer for
        // that best kill count.
        if (updater.UpdateStatsValue("DeathMatch", "best", drb.Kills, StatsUpdater.StatsUpdateMode.Max))
        {
            updater.UpdateStatsValue("DeathMatch", "bestRacer", GetUserPlayer().Racer.ShipInfo.BodyID, StatsUpdater.StatsUpdateMode.Set);
        }

        // Mode-specific stats are written before the base stats.
        base.UpdateStats(updater);
    }
}
