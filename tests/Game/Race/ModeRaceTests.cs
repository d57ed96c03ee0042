using System.Collections;
using QRCModuleInterface;
using QRCModuleInterface.Ai;
using UnityEngine;
using UnityEngine.Hosting;
using LORVOLIA.Tests.Game.Gui;
using Xunit;

namespace LORVOLIA.Tests.Game.Race
{
    public class ModeRaceTests
    {
        [Fact]
        public void SingleRaceRunsToItsResultInTheProfileAndLeavesForTheGarage()
        {
            RaceWorld.Start();
            Assert.NotNull(RaceWorld.StartRace("SingleRace", false, "Gold", 1f, "Silver", 2f, "Bronze", 3f));
            IPlayer ai = RaceWorld.Players[1];
            RaceWorld.Frames(320);

            // After the countdown the AI drives by itself (the stand-in's physics moves no body); the user drives the lap.
            Assert.NotNull(ai.Racer.UnityObject.GetComponent<BasicAi>());
            Assert.True(ai.Racer.ExternalEngine.CurrentSpeed > 0f, "AI speed " + ai.Racer.ExternalEngine.CurrentSpeed);
            RaceWorld.DriveLaps(RaceWorld.User, 1);

            Assert.True((bool)RaceWorld.End["HasFinished"]);
            MatchResult result = (MatchResult)RaceWorld.End["Results"];
            Assert.Same(RaceWorld.User, result[1].Player);
            Assert.Equal(RewardMedals.GOLD, RaceWorld.End["RewardMedal"]);
            // The profile holds the race: the mode's stats, the best lap and the observers' track and manufacturer wins.
            Assert.Equal(1, RaceWorld.Stat("SingleRace", "count"));
            Assert.True((double)RaceWorld.Stat("track", "1:2000:FORWARD:bestLap") > 0);
            Assert.Equal(1, RaceWorld.Stat("achievements", "wins.tracks.total.2000"));
            Assert.Equal(1, RaceWorld.Stat("achievements", "wins.manu.total.0"));

            // Leaving from the results window: back in the garage.
            GuiWorld.Click(RaceWorld.Results.leaveButton.GetComponent<UIButton>());
            RaceWorld.Frames(5);
            Assert.IsType<GameGarageState>(RaceWorld.Game.GameFSM.CurrentState);
        }
    }
}
