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
            Engine.Reset();
            Engine.FrameTime = 1f;
            Fake<ICheckpointRecorder> recorder;
            ICheckpointRecorder checkpoints = Fake<ICheckpointRecorder>.Create(out recorder);
            Fake<ICheckpoint> line;
            ICheckpoint startFinish = Fake<ICheckpoint>.Create(out line);
            line.Answers["get_IsStartFinish"] = true;
            line.Answers["IsPredecessorOf"] = true;
            RacerTimer timer = new GameObject("Racer").AddComponent<RacerTimer>();
            List<string> laps = new List<string>();
            timer.LapChanged += (racer, lap, finalLap) => laps.Add(lap + (finalLap ? " final" : ""));
            timer.Init(null, null, checkpoints, 2, TrackDirection.FORWARD);
            CheckpointEventHandler pass = (CheckpointEventHandler)recorder.Events["CheckpointChanged"];

            pass(checkpoints, startFinish);
            Engine.Run(3);
            pass(checkpoints, startFinish);
            Engine.Run(2);
            Assert.False(timer.HasFinishedRace);
            pass(checkpoints, startFinish);

            Assert.Equal(new[] { "1", "2", "2 final" }, laps);
            Assert.Equal(2f, timer.BestLapTime);
            Assert.True(timer.HasFinishedRace);
        }

        [Fact]
        public void WithoutALapLimitNoCrossingIsTheFinalLap()
        {
            Engine.Reset();
            Fake<ICheckpointRecorder> recorder;
            ICheckpointRecorder checkpoints = Fake<ICheckpointRecorder>.Create(out recorder);
            Fake<ICheckpoint> line;
            ICheckpoint startFinish = Fake<ICheckpoint>.Create(out line);
            line.Answers["get_IsStartFinish"] = true;
            line.Answers["IsPredecessorOf"] = true;
            RacerTimer timer = new GameObject("Racer").AddComponent<RacerTimer>();
            List<string> laps = new List<string>();
            timer.LapChanged += (racer, lap, finalLap) => laps.Add(lap + (finalLap ? " final" : ""));
            // MaxLaps 0: unlimited laps, as DeathMatch and AgainstTheClock race.
            timer.Init(null, null, checkpoints, 0, TrackDirection.FORWARD);
            CheckpointEventHandler pass = (CheckpointEventHandler)recorder.Events["CheckpointChanged"];

            pass(checkpoints, startFinish);
            pass(checkpoints, startFinish);

            Assert.Equal(new[] { "1", "2" }, laps);
            Assert.False(timer.HasFinishedRace);
        }
    }
}
