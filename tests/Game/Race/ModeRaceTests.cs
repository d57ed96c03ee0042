using System.Collections;
using QRCModuleInterface;
using QRCModuleInterface.Ai;
using QRCModuleInterface.Racer;
using UnityEngine;
using UnityEngine.Hosting;
using LORVOLIA.Tests.Game.Gui;
using LORVOLIA.Tests.Game.Racing;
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
            // Its guide point runs ahead along the waypoints' path, and on as the AI comes along the track.
            Transform guide = ((Tractor)Object.FindObjectOfType(typeof(Tractor))).transform;
            Vector3 ahead = guide.position;
            Assert.InRange(ahead.magnitude, 0.9f * RaceWorld.Radius, 1.1f * RaceWorld.Radius);
            RaceWorld.DriveLaps(ai, 0);
            RaceWorld.Pass(ai, RaceWorld.TrackCheckpoints()[1]);
            Assert.InRange(guide.position.magnitude, 0.9f * RaceWorld.Radius, 1.1f * RaceWorld.Radius);
            Assert.True(Vector3.Distance(ahead, guide.position) > 10f, "guide at " + guide.position);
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

        [Fact]
        public void AnAiBoostsByItsBoostBehaviourOnceTheCountdownIsOver()
        {
            RaceWorld.Start();
            Assert.NotNull(RaceWorld.StartRace("SingleRace", false));
            IRacerBase ai = RaceWorld.Players[1].Racer;
            RaceWorld.Frames(230);

            // Its boost behaviour asks for the boost through the racer's inputs; the booster runs, speeding it up and heating it.
            Assert.True(ai.ExternalBooster.IsBoosting);
            Assert.True(ai.ExternalModifiers.Contains(typeof(BoosterModifier)));
            Assert.True(ai.ExternalCooler.CurrentTemperature > 0f);
        }
    
        [Fact]
        public void AnAiDrivingOverAPickupPadFiresThePickupByItsBehaviour()
        {
            RaceWorld.Start();
            Assert.NotNull(RaceWorld.StartRace("SingleRace", false));
            // The countdown, and the five seconds after it in which SingleRace holds back the weapons.
            RaceWorld.Frames(220 + 260);
            IPlayer ai = RaceWorld.Players[1];
            AssetPoolManager.CreatePickupPool(RacingWorld.Rocket, 12);
            GameObject pad = new GameObject("PickupPad");
            new GameObject("PickupIcon").transform.parent = pad.transform;
            GameObject trigger = new GameObject("Trigger");
            trigger.transform.parent = pad.transform;
            trigger.AddComponent<PickupTrigger>().FillWith(new[] { RacingWorld.Rocket }, new[] { 1 }, 1, false);
            RaceWorld.Frames(5);

            // Physics reports the AI's hull on the pad.
            trigger.SendMessage("OnTriggerEnter", ((RacerBase)ai.Racer).BodyCollider);
            Assert.NotNull(ai.Racer.ExternalPickups.SelectedPickup);
            RaceWorld.Frames(50);
            Assert.Single(Object.FindObjectsOfType(typeof(Projectile_Bullet)));
        }
    }
}
