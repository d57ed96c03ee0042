/*
 * Once a match has finished, adds the user's kill count to a stats key tied to the manufacturer of
 * the user's ship body.
 */
using QRCModuleInterface;

class KillsByManufacturerObserver : IAchievementObserver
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

        // The observer stays inactive unless the user's racer has the counting respawn component
        // and the body's data mapping has a Manufacturer entry, so OnMatchEnd never reaches
        // missing data.
        if(respawn != null && bodyMapping != null && bodyMapping.Data.ContainsKey("Manufacturer"))
        {
            active = true;
            // The cast unboxes, so Manufacturer must be stored as an int; the key ends in that
            // number.
            key = "kills.manu.total." + (int)bodyMapping.Data["Manufacturer"];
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

        // A new updater is made for each match, and its single update is committed immediately.
        StatsUpdater updater = new StatsUpdater(match.Utilities);
        updater.UpdateStatsValue("achievements", key, respawn.Kills, StatsUpdater.StatsUpdateMode.Add);
        updater.Commit();
    }
}
