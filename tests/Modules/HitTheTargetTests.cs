using LORVOLIA.Tests.Game.Race;
using LORVOLIA.Tests.Game.Racing;
using QRCModuleInterface;
using UnityEngine;
using Xunit;

namespace LORVOLIA.Tests.Modules
{
    public class HitTheTargetTests
    {
        [Fact]
        public void ARestartLeavesEachRacerOneSetOfTheModesBehaviours()
        {
            RaceWorld.Start();
            RacingWorld.Record<TrackWaypointConfig_DataMap>(1209000, "TrackID", RaceWorld.TrackId, "WaypointIDs", new[] { 1, 2 });
            GameRaceState race = RaceWorld.StartRace("HitTheTarget", false, "TargetConfigID", 1209000);
            RaceWorld.Frames(320);

            race.RestartMatch();
            RaceWorld.Frames(320);

            GameObject user = RaceWorld.User.Racer.UnityObject;
            Assert.Single(user.GetComponents<CountingRacerDeathRespawnBehaviour>());
            Assert.Single(user.GetComponents<EndMatchByRoundsBehaviour>());
            Assert.Single(user.GetComponents<TargetHitBehaviour>());
        }
    }
}
