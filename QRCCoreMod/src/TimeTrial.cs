/*
 * Runs a time trial on top of ARace. Every life has its weapons blocked, players are ranked by
 * RacerByLapsSorter, and each player's result is their RacerTimer end time. Medals go to lower
 * times. Stats are kept separately for each tier, track and direction. ActivateRacer attaches the
 * death/respawn and end-by-rounds components and subscribes to respawns; EndMatch unsubscribes
 * every player before the base ends the match, and DeactivateRacer removes the two components.
 */
using System.Collections;
using System.Collections.Generic;
using LORVOLIA.GameIndependent.Shared.EventSystem;
using QRCModuleInterface;
using QRCModuleInterface.Racer;
using QRCModuleInterface.RacerModifiers;

public class TimeTrial : ARace
{

    public TimeTrial(IGameModeUtilities utils, IDictionary<string, object> info) : base(utils, info)
    {
        // Overrides the padConfig value after the base constructor has run.
        padConfig = -2;
    }

    protected override void ActivateRacer(IPlayer player)
    {
        base.ActivateRacer(player);

        RacerDeathRespawnBehaviour drb = player.Racer.UnityObject.AddComponent<RacerDeathRespawnBehaviour>();
        drb.Init(player, this);

        // The end-by-rounds component is given this race and its player.
        EndMatchByRoundsBehaviour em = player.Racer.UnityObject.AddComponent<EndMatchByRoundsBehaviour>();
        em.Init(this, player);

        player.Racer.SubscribeRacerEventHandler(RacerAttributesEventDispatcher.EventTypes.RACER_RESPAWNED, OnRacerRespawned);
        // Blocks the weapons the racer has at the start; later lives are handled by the respawn
        // subscription.
        OnRacerRespawned(player.Racer, new ActionEventArgs());
    }

    public override bool EndMatch()
    {
        // Unsubscribing every player first stops respawns after the end from adding more weapon
        // blocks.
        foreach (IPlayer player in Players)
        {
            player.Racer.UnsubscribeRacerEventHandler(RacerAttributesEventDispatcher.EventTypes.RACER_RESPAWNED, OnRacerRespawned);
        }

        return base.EndMatch();
    }

    protected override void DeactivateRacer(IPlayer player)
    {
        IRacerBase racer = player.Racer;
        if (racer != null)
        {
            RemoveComponentSafe<RacerDeathRespawnBehaviour>(racer);
            RemoveComponentSafe<EndMatchByRoundsBehaviour>(racer);
        }

        base.DeactivateRacer(player);
    }

    protected override IComparer<IPlayer> GetPlayerSorter()
    {
        return new RacerByLapsSorter(this);
    }

    protected override bool[] GetReverseResultSortingLogic()
    {
        return new bool[] { true, true, true };
    }

    protected override void SetupGui()
    {
        base.SetupGui();

        Hashtable dict = new Hashtable();
        dict.Add(RacerFullTimesGuiID, true);
        dict.Add(RacerPickupsGuiID, true);
        dict.Add(RacerLapsGuiID, true);
        dict.Add(RacerPlacementsGuiID, true);
        utilities.GetGUIEventDispatcher().TriggerEvent(this, GUIEventDispatcher.EventType.SETUP_GAMEMODE_GUI, new ActionEventArgs(dict));
    }

    private void OnRacerRespawned(object sender, ActionEventArgs args)
    {
        IRacerBase racer = sender as IRacerBase;

        if (racer != null)
        {
            foreach (IRacerWeapon w in racer.ExternalWeapons)
            {
                // Adds one block modifier per external weapon, each time the racer spawns.
                racer.ExternalModifiers.Add(new WeaponBlockModifier(w, -1f));
            }
        }
    }

    protected override float GetResultForPlayer(IPlayer player)
    {
        // The result is the timer's end time; GetRewardMedalForPlayer treats a negative value as
        // unfinished.
        return player.Racer.UnityObject.GetComponent<RacerTimer>().EndTime;
    }

    protected override object[] GetResultDataForPlayer(IPlayer player)
    {
        return new object[] { player.Racer.UnityObject.GetComponent<RacerTimer>().EndTime };
    }

    protected override RewardMedals GetRewardMedalForPlayer(IPlayer player)
    {
        // With gold 60, silver 75 and bronze 90, a time of 70 fails gold and passes silver, giving
        // SILVER.
        float time = GetResultForPlayer(player);
        // Lower times are better: a time at or under a target earns that medal, checked from gold
        // down. A race not finished has no time (-1) and earns none.
        if (time < 0)
            return RewardMedals.NONE;
        else if (goldTarget >= time)
            return RewardMedals.GOLD;
        else if (silverTarget >= time)
            return RewardMedals.SILVER;
        else if (bronzeTarget >= time)
            return RewardMedals.BRONZE;
        else return RewardMedals.NONE;
    }

    protected override bool IsPlayerTop3()
    {
        // Time trials never count as a top 3 placement.
        return false;
    }

    protected override void UpdateStats(StatsUpdater updater)
    {
        // A prefix such as "tier:track:direction:" keeps each stat separate for each combination.
        string tPrefix = tier + ":" + trackId + ":" + Direction + ":";
        updater.UpdateStatsValue("TimeTrial", tPrefix + "count", 1, StatsUpdater.StatsUpdateMode.Add);

        if (HasFinished)
        {
            IRacerBase ur = this.GetUserPlayer().Racer;
            // The float end time is widened to double for the stats call.
            double time = ur.UnityObject.GetComponent<RacerTimer>().EndTime;
            // When the Min update reports true, the user's ship body ID is recorded as the racer
            // for that best time.
            if (updater.UpdateStatsValue("TimeTrial", tPrefix + "bestTime", time, StatsUpdater.StatsUpdateMode.Min))
            {
                updater.UpdateStatsValue("TimeTrial", tPrefix + "bestRacer", ur.ShipInfo.BodyID, StatsUpdater.StatsUpdateMode.Set);
            }
        }

        base.UpdateStats(updater);
    }
}
