/*
 * Checks that restarting a Hit the Target match by its restart event rebuilds the race without
 * stacking racer behaviours, and that scoring still works afterwards. Frames run before and after
 * the restart so each stage has settled before its assertions.
 */
using QRCModuleInterface;
using UnityEngine;
using Xunit;

namespace LORVOLIA.Tests.Game.Race
{
    public class RestartTests
    {
        /// <summary>
        /// Counts the components of type T on the racer's game object; after a restart, a count
        /// above one means the setup ran again without removing the earlier copies.
        /// </summary>
        static int Count<T>(IPlayer player) where T : Component
        {
            return player.Racer.UnityObject.GetComponents<T>().Length;
        }

        [Fact]
        public void HitTheTargetCountsTheTargetsFlownThroughAndRestartsWithOneSetOfBehaviours()
        {
            RaceWorld.Start();
            RaceWorld.TriggerAsset(HitTheTarget.TargetAssetId);
            Assert.NotNull(RaceWorld.StartRace("HitTheTarget", false));
            RaceWorld.Frames(220);
            Assert.Single(RaceWorld.Players);

            // The pause menu restarts the match: the same track, the racers set up once more.
            RaceWorld.InFrame(() => RaceWorld.Game.CentralDispatcher.GameEventDispatcher.TriggerEvent(this, GameEventDispatcher.EventType.RESTART_MATCH));
            RaceWorld.Frames(230);
            Assert.True(RaceWorld.Mode.IsRunning);
            Assert.Equal(1, Count<EndMatchByRoundsBehaviour>(RaceWorld.User));
            Assert.Equal(1, Count<CountingRacerDeathRespawnBehaviour>(RaceWorld.User));
            Assert.Equal(1, Count<TargetHitBehaviour>(RaceWorld.User));

            // FindObjectsOfType returns only active objects, so these are the targets live in the
            // restarted race.
            Object[] targets = Object.FindObjectsOfType(typeof(HitTheTargetTargetBehaviour));
            Assert.Equal(2, targets.Length);
            ((Component)targets[0]).SendMessage("OnTriggerEnter", RaceWorld.User.Racer.UnityObject.collider);
            RaceWorld.DriveLaps(RaceWorld.User, 1);

            Assert.True((bool)RaceWorld.End["HasFinished"]);
            Assert.Equal(1, ((HitTheTarget)RaceWorld.Mode).TargetsHit);
            Assert.Equal(1, RaceWorld.Stat("HitTheTarget", "1:2000:FORWARD:count"));
        }
    }
}
