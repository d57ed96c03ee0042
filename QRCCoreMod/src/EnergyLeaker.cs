/*
 * Runs a single race in which each racer other than the user gets a LeakBehavour, configured with
 * the "Range" and "EnergyAmount" values from the match info and pointed at the user's racer. The
 * component is added in ActivateRacer and removed in DeactivateRacer, so it exists only while its
 * racer is active. Placements are sorted with RacerByLapsSorter, and a medal goes only to the
 * first-placed player, graded by finish time.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using LORVOLIA.GameIndependent.Shared.EventSystem;

using QRCModuleInterface;
using QRCModuleInterface.Racer;


public class EnergyLeaker : SingleRace
{
    private float leakRange;
    private float leakAmount;

    public EnergyLeaker(IGameModeUtilities gameModeManager, IDictionary<string, object> info)
        : base(gameModeManager, info)
    {
        // Both casts unbox to float, so the info entries must be boxed floats; a missing key or
        // another boxed type throws here.
        this.leakRange = (float)info["Range"];
        this.leakAmount = (float)info["EnergyAmount"];
    }

    protected override void ActivateRacer(IPlayer player)
    {
        base.ActivateRacer(player);
        // Reference comparison: the user never leaks, and the user's racer is the one every other
        // racer's component feeds.
        if (player != GetUserPlayer())
        {
            LeakBehavour leak = player.Racer.UnityObject.AddComponent<LeakBehavour>();
            leak.Init(this.leakRange, this.leakAmount, player.Racer, GetUserPlayer().Racer);
        }
    }

    protected override void DeactivateRacer(IPlayer player)
    {
        IRacerBase racer = player.Racer;
        if (racer != null)
        {
            RemoveComponentSafe<LeakBehavour>(racer);
        }
        base.DeactivateRacer(player);
    }

    protected override void SetupGui()
    {
        base.SetupGui();

        Hashtable singleRaceParameters = new Hashtable();
        singleRaceParameters.Add(RacerPickupsGuiID, true);

        this.utilities.GetGUIEventDispatcher().TriggerEvent(this,
            GUIEventDispatcher.EventType.SETUP_GAMEMODE_GUI,
            new ActionEventArgs(singleRaceParameters));
    }

    protected override IComparer<IPlayer> GetPlayerSorter()
    {
        return new RacerByLapsSorter(this);
    }

    protected override bool[] GetReverseResultSortingLogic()
    {
        return new bool[] { true, true, true };
    }

    protected override RewardMedals GetRewardMedalForPlayer(IPlayer player)
    {
        RewardMedals medal = 0;
        // Only the first entry of the placement list can earn a medal; everyone else keeps the
        // zero value. Example: silverTarget 90 and goldTarget 60 give gold for EndTime 55, silver
        // for 75, and bronze for 120 or for a negative EndTime.
        if (GetPlayerPlacements(true, false)[0].Equals(player))
        {
            medal = RewardMedals.BRONZE;
            float time = player.Racer.UnityObject.GetComponent<RacerTimer>().EndTime;

            if (time >= 0 && time <= this.silverTarget)
            {
                if (time <= this.goldTarget)
                {
                    medal = RewardMedals.GOLD;
                }
                else
                {
                    medal = RewardMedals.SILVER;
                }
            }
        }
        return medal;
    }

    protected override MatchResult CreateResult()
    {
        return CreateResultForUser();
    }
}
