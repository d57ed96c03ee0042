/*
 * Runs a single race in which every non-user racer is restocked with the tripleMinePickupId and
 * tripleOrbPickupId pickups when it starts and each time it respawns. GetAdditionalPickupPools
 * reserves pools for both ids, and ActivateRacer subscribes OnRacerRespawned to each non-user
 * racer's respawn event. DeactivateRacer unsubscribes it before the base teardown, and StartRacer
 * calls the handler directly for the first stock. Medals go only to the first-placed player,
 * graded by end time against the silver and gold targets.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using LORVOLIA.GameIndependent.Shared.EventSystem;

using QRCModuleInterface;
using QRCModuleInterface.Racer;

public class Multipickup : SingleRace
{
    private readonly int tripleMinePickupId = 120050;
    private readonly int tripleOrbPickupId = 120051;

    public Multipickup(IGameModeUtilities gameModeManager, IDictionary<string, object> info)
        : base(gameModeManager, info)
    {
    }

    public override Dictionary<int, int> GetAdditionalPickupPools()
    {
        Dictionary<int, int> additional = base.GetAdditionalPickupPools();
        // Checked first because Dictionary.Add throws on a duplicate key; an entry already
        // supplied by the base keeps its own count instead of 3.
        if (!additional.ContainsKey(tripleMinePickupId))
        {
            additional.Add(tripleMinePickupId, 3);
        }
        if (!additional.ContainsKey(tripleOrbPickupId))
        {
            additional.Add(tripleOrbPickupId, 3);
        }
        return additional;
    }

    protected override void ActivateRacer(QRCModuleInterface.IPlayer player)
    {
        base.ActivateRacer(player);
        if (!player.Equals(GetUserPlayer()))
        {
            // Only non-user racers are restocked; the user's racer never gets this handler.
            player.Racer.SubscribeRacerEventHandler(RacerAttributesEventDispatcher.EventTypes.RACER_RESPAWNED, OnRacerRespawned);
        }
    }

    protected override void DeactivateRacer(QRCModuleInterface.IPlayer player)
    {
        IRacerBase racer = player.Racer;
        if (racer != null)
        {
            racer.UnsubscribeRacerEventHandler(RacerAttributesEventDispatcher.EventTypes.RACER_RESPAWNED, OnRacerRespawned);
        }
        base.DeactivateRacer(player);
    }

    protected override void StartRacer(QRCModuleInterface.IPlayer player)
    {
        base.StartRacer(player);
        if (!player.Equals(GetUserPlayer()))
        {
            // Calls the handler by hand so non-user racers are stocked at the start as well as
            // after respawns; the handler reads only the sender, so empty args suffice.
            OnRacerRespawned(player.Racer, new ActionEventArgs());
        }
    }

    private void OnRacerRespawned(object sender, ActionEventArgs args)
    {
        // Cast with as, so a sender that is not an IRacerBase is ignored rather than throwing.
        IRacerBase racer = sender as IRacerBase;
        if (racer != null)
        {
            // Adds 99 of each pickup on every call, at start and after every respawn.
            racer.ExternalPickups.AddPickup(tripleMinePickupId, 99);
            racer.ExternalPickups.AddPickup(tripleOrbPickupId, 99);
        }
    }

    protected override RewardMedals GetRewardMedalForPlayer(QRCModuleInterface.IPlayer player)
    {
        RewardMedals medal = 0;
        // A negative EndTime or one above silverTarget leaves the first-placed player with bronze.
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

    protected override bool[] GetReverseResultSortingLogic()
    {
        return new bool[] { true, true, true };
    }

    protected override MatchResult CreateResult()
    {
        return CreateResultForUser();
    }
}
