/*
 * Runs a lap race in which every racer counts deaths and respawns and gets a delayed weapon
 * release. The user also gets the behaviour that ends the match by rounds. Placements come from a
 * lap-based sorter, and a player's result is their 1-based place, which drives both the medals and
 * the top-3 stat. At the end, UpdateStats adds the user's race count, any top-3 finish, kills,
 * deaths and damage to the SingleRace stats before the base update runs.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using QRCModuleInterface;
using Racer = QRCModuleInterface.Racer;

using LORVOLIA.GameIndependent.Shared.EventSystem;

using UnityEngine;

public class SingleRace : ARace {
	public SingleRace(IGameModeUtilities utils, IDictionary<string, object> info) : base(utils, info) {}


	protected override void ActivateRacer(IPlayer player) {
		base.ActivateRacer(player);

		bool isUser = player.Equals(GetUserPlayer());

		CountingRacerDeathRespawnBehaviour crb = player.Racer.UnityObject.AddComponent<CountingRacerDeathRespawnBehaviour>();
        crb.Init(player, this);

        WeaponDelayedReleaseBehavior rl =
            player.Racer.UnityObject.AddComponent<WeaponDelayedReleaseBehavior>();
        rl.Init(player.Racer, utilities.GetGameEventDispatcher(), 5.0f, isUser);

		if (isUser) {
		    EndMatchByRoundsBehaviour end = player.Racer.UnityObject.AddComponent<EndMatchByRoundsBehaviour>();
            end.Init(this, player);
		}
	}

	protected override void DeactivateRacer(IPlayer player) {
		Racer.IRacerBase rBase = player.Racer;
		if (rBase != null) {
            // Removes the three components that ActivateRacer added, before the base class
            // deactivates the racer.
            RemoveComponentSafe<CountingRacerDeathRespawnBehaviour>(rBase);
            RemoveComponentSafe<WeaponDelayedReleaseBehavior>(rBase);
            RemoveComponentSafe<EndMatchByRoundsBehaviour>(rBase);
		}

		base.DeactivateRacer(player);
	}
	
	
	protected override IComparer<IPlayer> GetPlayerSorter() {
		return new RacerByLapsSorter(this);
	}

	protected override bool[] GetReverseResultSortingLogic() {
		return new bool[] { true, true, true };
	}

	protected override void SetupGui() {
		base.SetupGui();

		Hashtable initialization = new Hashtable();
		initialization.Add(RacerFullTimesGuiID, true);
		initialization.Add(RacerPickupsGuiID, true);
		initialization.Add(RacerLapsGuiID, true);
		initialization.Add(RacerPlacementsGuiID, true);

		utilities.GetGUIEventDispatcher().TriggerEvent(
			this,
			GUIEventDispatcher.EventType.SETUP_GAMEMODE_GUI,
			new ActionEventArgs(initialization)
		);
	}

    protected override float GetResultForPlayer(IPlayer player) {
		// List index i maps to place i+1, so the leader gets 1. A player missing from the list
		// gets 9999, which fails every medal check unless a target is that high.
		IList<IPlayer> results = GetPlayerPlacements(true, false);

		for (int i = 0; i < results.Count; ++i) {
			if (results[i] == player) return (float)(i+1);
		}

		Debug.LogWarning("Odd. We couldn't find the player in the ranking!");
		return 9999f;
	}

    protected override object[] GetResultDataForPlayer(IPlayer player)
    {
        return new object[] {player.Racer.UnityObject.GetComponent<RacerTimer>().EndTime};
    }

    protected override RewardMedals GetRewardMedalForPlayer(IPlayer player)
    {
		// A lower place is better. With targets gold 1, silver 2 and bronze 3, place 2 gives
		// silver and place 4 gives none.
		int place = (int)GetResultForPlayer(player);
		if      (this.goldTarget   >= place) return RewardMedals.GOLD;
        else if (this.silverTarget >= place) return RewardMedals.SILVER;
        else if (this.bronzeTarget >= place) return RewardMedals.BRONZE;
        else return RewardMedals.NONE;
    }

	protected override bool IsPlayerTop3() {
		int rank = (int)GetResultForPlayer(GetUserPlayer());
		// Counts as top 3 only if the match has finished, the player count minus one is above 3,
		// and the user placed 1st to 3rd. With 5 players total is 4, so place 3 counts; with 4
		// players nothing counts.
		int total = this.Players.Count - 1;
		return HasFinished && total > 3 && rank < 4;
	}

	protected override void UpdateStats(StatsUpdater updater) {
		updater.UpdateStatsValue("SingleRace", "count", 1, StatsUpdater.StatsUpdateMode.Add);
		if (IsPlayerTop3()) 
			updater.UpdateStatsValue("SingleRace", "top3", 1, StatsUpdater.StatsUpdateMode.Add);

		// Reads kills, deaths and damage from the user's counting behaviour, so this must run
		// while that component is still attached.
		CountingRacerDeathRespawnBehaviour crb = GetUserPlayer().Racer.UnityObject.GetComponent<CountingRacerDeathRespawnBehaviour>();
        updater.UpdateStatsValue("SingleRace", "kills" , crb.Kills, StatsUpdater.StatsUpdateMode.Add);
		updater.UpdateStatsValue("SingleRace", "deaths", crb.Deaths,StatsUpdater.StatsUpdateMode.Add);
        updater.UpdateStatsValue("SingleRace", "damage", crb.DamageDealt,StatsUpdater.StatsUpdateMode.Add);

	    base.UpdateStats(updater);
	}

}
