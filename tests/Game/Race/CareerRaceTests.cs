/*
 * Runs a career time trial and checks that the medal is reported both in the race's end data and
 * in the profile. ProfileMedal puts the campaign, tier and challenge IDs into a Hashtable and
 * sends it with REQUEST_MEDAL. It then reads the "Medal" entry back from that same table.
 */
using System.Collections;
using LORVOLIA.GameIndependent.Shared.EventSystem;
using LORVOLIA.Tests.Game.Racing;
using QRCModuleInterface;
using Xunit;

namespace LORVOLIA.Tests.Game.Race
{
    public class CareerRaceTests
    {
        /// <summary>
        /// These IDs are used both for the career records and for the medal query, so the two must
        /// match.
        /// </summary>
        const int Campaign = 2500, Tier = 2400, Challenge = 2300;

        static RewardMedals ProfileMedal()
        {
            Hashtable ask = new Hashtable { { "Campaign", Campaign }, { "Tier", Tier }, { "Challenge", Challenge } };
            global::EventSystem.Profiles.TriggerEvent(null, ProfileEventDispatcher.EventType.REQUEST_MEDAL, new ActionEventArgs(ask));
            return (RewardMedals)ask["Medal"];
        }

        [Fact]
        public void ACareerTimeTrialWonInTimeGivesTheProfileTheChallengesGoldAndTheBestTime()
        {
            RaceWorld.Start();
            // The career page's details: the challenge's row, its tier and campaign.
            RaceWorld.CareerData = new Hashtable {
                { "Challenge", RacingWorld.Record<TimeTrial_DataMap>(Challenge, "TrackID", RaceWorld.TrackId, "Gold", 60f, "Silver", 90f, "Bronze", 120f) },
                { "CampaignTier", RacingWorld.Record<CampaignTier_DataMap>(Tier) },
                { "Campaign", RacingWorld.Record<Campaign_DataMap>(Campaign) } };
            // "IsArcade" false replaces the true that Info sets by default.
            Assert.NotNull(RaceWorld.StartRace("TimeTrial", false, "IsArcade", false, "Gold", 60f, "Silver", 90f, "Bronze", 120f));
            RaceWorld.Frames(220);
            // No medal may be recorded before the laps are driven.
            Assert.Equal(RewardMedals.NONE, ProfileMedal());

            RaceWorld.DriveLaps(RaceWorld.User, 3);

            Assert.Equal(RewardMedals.GOLD, RaceWorld.End["RewardMedal"]);
            Assert.Equal(RewardMedals.GOLD, ProfileMedal());
            // 2000 in the key is RaceWorld.TrackId, and FORWARD is the direction Info sets.
            Assert.True(System.Convert.ToDouble(RaceWorld.Stat("TimeTrial", "1:2000:FORWARD:bestTime")) > 0);
        }
    }
}
