/*
 * Counts a win for the manufacturer of the user's ship body. After a finished match in which the
 * user earned any medal, it adds 1 to a manufacturer-specific stats key. Arcade matches also
 * require a minimum AILevel.
 */
using QRCModuleInterface;

class WinsByManufacturerObserver : IAchievementObserver
{
    bool active = false;
    AGameMode match;
    string key;
    CountingRacerDeathRespawnBehaviour respawn;

    public void Setup(AGameMode match)
    {
        int bodyId = match.GetUserPlayer().Racer.ShipInfo.BodyID;
        var bodyMapping = LORVOLIA.GameIndependent.Shared.DataMapping.DataMapping.Instance.GetAssetDataMappingForID(bodyId);
        respawn = match.GetUserPlayer().Racer.UnityObject.GetComponent<CountingRacerDeathRespawnBehaviour>();

        // Without a Manufacturer entry or the respawn component, the observer stays inactive and
        // OnMatchEnd returns at once.
        if (respawn != null && bodyMapping != null && bodyMapping.Data.ContainsKey("Manufacturer"))
        {
            active = true;
            key = "wins.manu.total." + (int)bodyMapping.Data["Manufacturer"];
            this.match = match;
        }
        else
        {
            active = false;
        }
    }

    public void Teardown()
    {
        active = false;
    }

    public void OnMatchEnd(System.Collections.Hashtable data)
    {
        if (!active)
            return;

        if (!match.HasFinished)
            return;

        // Any medal, bronze or better, counts as a win.
        RewardMedals medal = match.GetRewardMedalForUserPlayer();
        if (medal == RewardMedals.NONE)
            return;

        // In arcade, a win only counts with an AILevel parameter of at least 300003. A missing
        // parameter means no credit.
        if (match.IsArcade)
        {
            if (!match.Parameters.ContainsKey("AILevel"))
                return;

            // The cast unboxes, so AILevel must be stored as an int.
            int iLevel = (int)match.Parameters["AILevel"];

            if (iLevel < 300003)
                return;
        }
        
        StatsUpdater updater = new StatsUpdater(match.Utilities);
        updater.UpdateStatsValue("achievements", key, 1, StatsUpdater.StatsUpdateMode.Add);
        updater.Commit();
    }
}
