/*
 * Runs an elimination race in which laps are fixed at zero and, after the start, the lowest-placed
 * racer is killed and finished every LoseInterval seconds. This goes on until the user player is
 * the one removed or only the user remains. OnRaceStart schedules KickOneOutAndRestart, which
 * reschedules itself through utilities.RunLater and passes each removed racer to AddToResults.
 * AddToResults records the racer in kickedPlayers, stops it and finishes it. Kicked racers drop
 * out of FilterActivePlayers, and results are 1-based placements. EndMatch snapshots the kicked
 * count that IsPlayerTop3 and UpdateStats read afterwards.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.Collections;
using QRCModuleInterface;
using QRCModuleInterface.Racer;
using LORVOLIA.GameIndependent.Shared.EventSystem;

public class AgainstTheClock : ARace
{
    /// <summary>
    /// Seconds between kickouts, taken from the LoseInterval parameter.
    /// </summary>
    private float interval;
    /// <summary>
    /// Racers already removed, in removal order; EndMatch clears it.
    /// </summary>
    private List<IPlayer> kickedPlayers;

    /// <summary>
    /// Size of kickedPlayers captured in EndMatch, because the list itself is emptied there.
    /// </summary>
    private int kickedPlayersCount = 0;

    public readonly int AgainstTheClockGuiID = 152009;

    /// <summary>
    /// Game time of the next scheduled kickout, or -1 when none is scheduled; the GUI controller
    /// counts down to it.
    /// </summary>
    public float NextKickoutTime { get; private set; }

    public float KickoutInterval
    {
        get
        {
            return interval;
        }
    }

    public AgainstTheClock(IGameModeUtilities gameModeManager, IDictionary<string, object> info)
		: base(gameModeManager, info)
	{
        // The cast unboxes, so the stored value must be a float or this throws.
        interval = (float)info["LoseInterval"];
        NextKickoutTime = -1f;
        kickedPlayers = new List<IPlayer>();
    }

	protected override void ActivateRacer(IPlayer player)
	{
        base.ActivateRacer(player);

        // This component handles kickout deaths and records FinalDeathTime, which
        // GetResultDataForPlayer reads.
        AgainstTheClockRespawnBehaviour respawn = player.Racer.UnityObject.AddComponent<AgainstTheClockRespawnBehaviour>();
		respawn.Init(player, this);

		WeaponDelayedReleaseBehavior weaponWorkaround = player.Racer.UnityObject.AddComponent<WeaponDelayedReleaseBehavior>();
        weaponWorkaround.Init(player.Racer, utilities.GetGameEventDispatcher(), 5f, player.Equals(GetUserPlayer()));
    }

    protected override void DeactivateRacer(IPlayer player)
    {
        IRacerBase racer = player.Racer;
        if (racer != null)
        {
            // Removes both components added in ActivateRacer before the base deactivation runs.
            RemoveComponentSafe<AgainstTheClockRespawnBehaviour>(racer);
            RemoveComponentSafe<WeaponDelayedReleaseBehavior>(racer);
        }

        base.DeactivateRacer(player);
    }

    protected override void SetupGui()
    {
        base.SetupGui();

        // GUI template IDs to enable; AgainstTheClockGuiID gets its controller attached in
        // SetupGuiController.
        Hashtable hashtable = new Hashtable();
        hashtable.Add(AgainstTheClockGuiID, true);
        hashtable.Add(RacerPlacementsGuiID, true);
        hashtable.Add(RacerPickupsGuiID, true);
        hashtable.Add(RacerTotalTimeGuiID, true);

        utilities.GetGUIEventDispatcher().TriggerEvent(this, GUIEventDispatcher.EventType.SETUP_GAMEMODE_GUI, new ActionEventArgs(hashtable));
    }

    protected override void OnRaceStart()
    {
        base.OnRaceStart();

        // Example: with interval 30 and a race starting at time 10, the first kickout runs at 40
        // and NextKickoutTime reads 40.
        NextKickoutTime = Time.time + interval;
        utilities.RunLater(KickOneOutAndRestart, interval);
    }

    public override void RaceFinishedByPlayer(IPlayer player, bool prematurely)
    {
        // A premature finish counts as an elimination: AddToResults records it and calls back here
        // with prematurely false, which reaches the base handler.
        if (prematurely)
        {
            AddToResults(player);
        }
        else
        {
            base.RaceFinishedByPlayer(player, prematurely);
        }
    }

    private void KickOneOutAndRestart()
    {
        // A callback still pending from before the match stopped returns here without kicking or
        // rescheduling, ending the chain.
        if (!IsRunning)
        {
            Debug.Log("Match is not running anymore. Not kicking out another guy.");
            return;
        }

        List<IPlayer> racerPlacements = GetPlayerPlacements(true, true);
        // The last entry of the placement list is the racer removed; Last throws if the list is
        // empty.
        IPlayer lastPlayer = racerPlacements.Last();
        lastPlayer.Racer.Die(new ATCDamageSource());
        AddToResults(lastPlayer);

        // Once the user player has been kicked, no further kickout is scheduled.
        if (lastPlayer != GetUserPlayer())
        {
            NextKickoutTime = Time.time + interval;
            utilities.RunLater(KickOneOutAndRestart, interval);
        }
    }

    private void AddToResults(IPlayer player)
    {
        kickedPlayers.Add(player);

        // Example: with 8 players and 7 recorded, 1 is left, and if the racer just removed is not
        // the user, the user's race is finished as well.
        int playersLeft = Players.Count - kickedPlayers.Count;
        Debug.Log(playersLeft + " players left in race.");
        
        StopRacer(player);
        RaceFinishedByPlayer(player, false);

        if (playersLeft == 1 && player != GetUserPlayer())
        {
            Debug.Log("Ending match because only userplayer is left.");
            RaceFinishedByPlayer(GetUserPlayer(), false);
        }
    }

    protected override void StopRacer(IPlayer player)
    {
        // Each external weapon gets a blocking modifier and input is locked; the base StopRacer is
        // not called.
        foreach(IRacerWeapon weapon in player.Racer.ExternalWeapons)
        {
            WeaponBlockModifier newWeaponBlocker = new WeaponBlockModifier(weapon, -1);
            player.Racer.ExternalModifiers.Add(newWeaponBlocker);
        }

        player.LockControl();
    }

    protected override IComparer<IPlayer> GetPlayerSorter()
    {
        return new RacerByLapsSorter(this);
    }

    protected override bool[] GetReverseResultSortingLogic()
	{
        return new bool[] { true, true, true };
	}

    protected override float GetResultForPlayer(IPlayer player)
    {
        // The result is the 1-based position in this list, so lower is better; 9999 marks a player
        // missing from it.
        IList<IPlayer> racerPlacements = GetPlayerPlacements(true, false);

        for (int ii = 0; ii < racerPlacements.Count; ii++)
        {
            if (racerPlacements[ii] == player)
            {
                return ii + 1;
            }
        }

        Debug.LogWarning("Odd. We couldn't find the player in the ranking!");

        return 9999f;
    }

    protected override object[] GetResultDataForPlayer(IPlayer player)
    {
        object[] result = new object[1];

        AgainstTheClockRespawnBehaviour respawn = player.Racer.UnityObject.GetComponent<AgainstTheClockRespawnBehaviour>();
        // Kicked racers report the time elapsed at their kickout; everyone else reports the time
        // elapsed since the race start.
        result[0] = respawn.FinalDeathTime > 0f ? respawn.FinalDeathTime : Time.time - StartTime; // time

        return result;
    }

    protected override RewardMedals GetRewardMedalForPlayer(IPlayer player)
    {
        // Medals compare placements, so a target is met when the placement is at or below it;
        // example: gold target 1, silver target 3 and placement 2 give silver.
        int result = (int)GetResultForPlayer(player);

        if (goldTarget >= result)
			return RewardMedals.GOLD;
		if (silverTarget >= result)
			return RewardMedals.SILVER;
		if (bronzeTarget >= result) 
            return RewardMedals.BRONZE;

        return RewardMedals.NONE;
	}

	public override void SetupGuiController(int templateId, GameObject go, IGuiHelper guiHelper)
	{
		if (templateId == AgainstTheClockGuiID)
		{
			go.AddComponentIfNotAttached<AgainstTheClockGuiController>();
		}

		base.SetupGuiController(templateId, go, guiHelper);
	}

    protected override List<IPlayer> FilterActivePlayers(List<IPlayer> source)
    {
        // Leaves out every kicked player, so placements and kickouts consider only racers still in
        // the race.
        IEnumerable<IPlayer> rs1 = from element in source
                                   where !kickedPlayers.Contains(element)
                                   select element;

        return rs1.ToList();
    }

    public override bool EndMatch()
    {
        // The snapshot is taken before clearing so IsPlayerTop3 and UpdateStats can still tell how
        // many racers were removed.
        kickedPlayersCount = kickedPlayers.Count;

        kickedPlayers.Clear();
        NextKickoutTime = -1f;

        return base.EndMatch();
    }

	protected override bool IsPlayerTop3()
	{
		// Example: 8 players with 5 kicked gives 3 remaining and 7 opponents, so this is true
		// after a finish; with 4 or fewer players it is false.
		int playerCnt = Players.Count - kickedPlayersCount;
		int opponentCnt = Players.Count - 1;

		return HasFinished && opponentCnt > 3 && playerCnt < 4;
	}

    protected override void UpdateStats(StatsUpdater updater)
	{
        updater.UpdateStatsValue("AgainstTheClock", "count", 1, StatsUpdater.StatsUpdateMode.Add);

        if (HasFinished)
        {
            int playerCnt = Players.Count - kickedPlayersCount;
            int opponentCnt = Players.Count - 1;
            if (opponentCnt > 3 && playerCnt < 4)
            {
                updater.UpdateStatsValue("AgainstTheClock", "top3", 1, StatsUpdater.StatsUpdateMode.Add);
            }
        }

        // Kill, death and damage totals come from the user's CountingRacerDeathRespawnBehaviour,
        // which AgainstTheClockRespawnBehaviour extends.
        CountingRacerDeathRespawnBehaviour kills = this.GetUserPlayer().Racer.UnityObject.GetComponent<CountingRacerDeathRespawnBehaviour>();
        updater.UpdateStatsValue("AgainstTheClock", "kills", kills.Kills, StatsUpdater.StatsUpdateMode.Add);
        updater.UpdateStatsValue("AgainstTheClock", "deaths", kills.Deaths, StatsUpdater.StatsUpdateMode.Add);
        updater.UpdateStatsValue("AgainstTheClock", "damage", kills.DamageDealt, StatsUpdater.StatsUpdateMode.Add);

        if (kickedPlayersCount > 0)
        {
            Debug.Log("kicked players: " + kickedPlayersCount);
            updater.UpdateStatsValue("AgainstTheClock", "elim", kickedPlayersCount - 1, StatsUpdater.StatsUpdateMode.Add); // userplayer is not included
        }
        
        base.UpdateStats(updater);
    }
}
