/*
 * Adds one win to a per-track stats key when a finished match gives the user any medal. Arcade
 * matches also need an AILevel parameter of at least 300005, higher than the manufacturer win
 * observer's threshold.
 */
using QRCModuleInterface;

class WinsByTrackObserver : IAchievementObserver
{
    bool active = false;
    AGameMode match;
    string key;

    public void Setup(AGameMode match)
    {
        // TrackID is read without a check and unboxed as an int; once it succeeds, the observer is
        // always active.
        int trackId = (int)match.Parameters["TrackID"];

        active = true;
        key = "wins.tracks.total." + trackId;
        this.match = match;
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

        RewardMedals medal = match.GetRewardMedalForUserPlayer();
        if (medal == RewardMedals.NONE)
            return;

        if (match.IsArcade)
        {
            // In arcade, a missing AILevel means no credit.
            if (!match.Parameters.ContainsKey("AILevel"))
                return;

            int iLevel = (int)match.Parameters["AILevel"];

            if (iLevel < 300005)
                return;
        }

        StatsUpdater updater = new StatsUpdater(match.Utilities);
        updater.UpdateStatsValue("achievements", key, 1, StatsUpdater.StatsUpdateMode.Add);
        updater.Commit();
    }
}
