using QRCModuleInterface;
using UnityEngine;
using Xunit;

namespace LORVOLIA.Tests.Game.Race
{
    // The rules the modes rest on, in a running race: wrong-way checkpoints, respawn limits, placements and medals.
    public class RaceRuleTests
    {
        static void Run(string mode, params object[] values)
        {
            RaceWorld.Start();
            Assert.NotNull(RaceWorld.StartRace(mode, false, values));
            RaceWorld.Frames(220);
        }

        [Fact]
        public void ACheckpointPassedOutOfOrderDoesNotCountAndPutsTheRacerBackAtTheLastValidOne()
        {
            Run("SingleRace");
            ICheckpoint[] cps = RaceWorld.TrackCheckpoints();
            RaceWorld.Pass(RaceWorld.User, cps[0]);
            RaceWorld.Pass(RaceWorld.User, cps[1]);
            RaceWorld.Pass(RaceWorld.User, cps[3]);

            RacerTimer timer = RaceWorld.User.Racer.UnityObject.GetComponent<RacerTimer>();
            Assert.Same(cps[1], timer.LastValidCheckpoint);
            Assert.Equal(cps[1].RespawnPoint, RaceWorld.User.Racer.UnityObject.transform.position);
            // Back through the checkpoints skipped: the lap counts from there.
            RaceWorld.Pass(RaceWorld.User, cps[2]);
            RaceWorld.Pass(RaceWorld.User, cps[3]);
            RaceWorld.Pass(RaceWorld.User, cps[0]);
            Assert.True((bool)RaceWorld.End["HasFinished"]);
        }

        [Fact]
        public void ARacerAheadByCheckpointsIsPlacedFirstAndTheUserGetsTheMedalForSecondPlace()
        {
            Run("SingleRace", "RespawnLimit", 0, "Gold", 1f, "Silver", 2f, "Bronze", 3f);
            ICheckpoint[] cps = RaceWorld.TrackCheckpoints();
            IPlayer ai = RaceWorld.Players[1];
            RaceWorld.Pass(ai, cps[0]);
            RaceWorld.Pass(ai, cps[1]);
            RaceWorld.Pass(ai, cps[2]);
            RaceWorld.Pass(RaceWorld.User, cps[0]);
            RaceWorld.Pass(RaceWorld.User, cps[1]);
            Assert.Same(ai, RaceWorld.Mode.GetPlayerPlacements(true, false)[0]);

            // The user is destroyed once more than the respawn limit allows: the race is over for the user.
            RaceWorld.Hit(RaceWorld.User, ai, 100000f);
            Assert.True((bool)RaceWorld.End["HasFinished"]);
            Assert.Equal(RewardMedals.SILVER, RaceWorld.End["RewardMedal"]);
        }

        [Theory]
        [InlineData("TimeTrial")]
        [InlineData("Dropper")]
        [InlineData("HitTheTarget")]
        public void ATimedRaceEndedByTheRespawnLimitEarnsNoMedal(string mode)
        {
            // HitTheTarget's targets (its time is the end time plus a penalty for each missed one).
            RaceWorld.Start();
            RaceWorld.TriggerAsset(HitTheTarget.TargetAssetId);
            Assert.NotNull(RaceWorld.StartRace(mode, false, "RespawnLimit", 0, "Gold", 60f, "Silver", 90f, "Bronze", 120f));
            RaceWorld.Frames(220);
            RaceWorld.Pass(RaceWorld.User, RaceWorld.TrackCheckpoints()[0]);
            RaceWorld.Hit(RaceWorld.User, RaceWorld.User, 100000f);
            Assert.True((bool)RaceWorld.End["HasFinished"]);
            Assert.Equal(RewardMedals.NONE, RaceWorld.End["RewardMedal"]);
        }
    }
}
