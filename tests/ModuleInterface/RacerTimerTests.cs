/*
 * Tests RacerTimer's lap counting using fake checkpoints. The Timer helper resets the engine and
 * builds a fake recorder and a single checkpoint that is both the start/finish line and the
 * predecessor of anything. It then initialises the timer and takes the CheckpointChanged handler
 * the timer attached to the recorder. Each call to pass invokes that handler, as a racer crossing
 * the line.
 */
using System.Collections.Generic;
using QRCModuleInterface;
using QRCModuleInterface.Racer;
using UnityEngine;
using UnityEngine.Hosting;
using Xunit;

namespace LORVOLIA.Tests.ModuleInterface
{
    public class RacerTimerTests
    {
        [Fact]
        public void CountsLapsAtTheStartFinishLineAndFinishesAfterTheLast()
        {
            List<string> laps = new List<string>();
            System.Action pass;
            RacerTimer timer = Timer(2, laps, out pass);
            // With one second per frame, lap times follow directly from frame counts.
            Engine.FrameTime = 1f;

            // The crossings happen at 0, 3 and 5 seconds, giving laps of 3 and 2 seconds, so the
            // best lap is 2. Only the third crossing finishes the race.
            pass();
            Engine.Run(3);
            pass();
            Engine.Run(2);
            Assert.False(timer.HasFinishedRace);
            pass();

            Assert.Equal(new[] { "1", "2", "2 final" }, laps);
            Assert.Equal(2f, timer.BestLapTime);
            Assert.True(timer.HasFinishedRace);
        }

        [Fact]
        public void WithoutALapLimitNoCrossingIsTheFinalLap()
        {
            List<string> laps = new List<string>();
            System.Action pass;
            // MaxLaps 0: unlimited laps, as DeathMatch and AgainstTheClock race.
            RacerTimer timer = Timer(0, laps, out pass);

            pass();
            // With no limit, each crossing only raises the lap number, and finalLap stays false.
            pass();

            Assert.Equal(new[] { "1", "2" }, laps);
            Assert.False(timer.HasFinishedRace);
        }

        // A racer's timer on a track whose one checkpoint is the start/finish line; pass crosses it.
        static RacerTimer Timer(int maxLaps, List<string> laps, out System.Action pass)
        {
            Engine.Reset();
            Fake<ICheckpointRecorder> recorder;
            ICheckpointRecorder checkpoints = Fake<ICheckpointRecorder>.Create(out recorder);
            Fake<ICheckpoint> line;
            ICheckpoint startFinish = Fake<ICheckpoint>.Create(out line);
            // Answers are keyed by member name, with getters prefixed get_. This lets every
            // crossing of the one line count as a valid lap.
            line.Answers["get_IsStartFinish"] = true;
            line.Answers["IsPredecessorOf"] = true;
            RacerTimer timer = new GameObject("Racer").AddComponent<RacerTimer>();
            timer.LapChanged += (racer, lap, finalLap) => laps.Add(lap + (finalLap ? " final" : ""));
            timer.Init(null, null, checkpoints, maxLaps, TrackDirection.FORWARD);
            // The handler exists only once Init has subscribed it, so pass must be built after
            // Init.
            CheckpointEventHandler changed = (CheckpointEventHandler)recorder.Events["CheckpointChanged"];
            // Each pass reports startFinish as the racer's new checkpoint.
            pass = () => changed(checkpoints, startFinish);
            return timer;
        }
    }
}
