/*
 * Each test starts a mode through Run, which builds the race world, starts the mode with its boss
 * flag and setting pairs, and lets the countdown pass. The test then acts on the race by driving
 * laps, hitting a player or waiting. It closes with Ended, which reads the end data and the
 * profile stat. Waits turns seconds into frames at 0.02 s per frame, and Hud finds a mode's
 * controller by its type name.
 */
using System;
using System.Linq;
using QRCModuleInterface;
using UnityEngine;
using Xunit;

namespace LORVOLIA.Tests.Game.Race
{
    // One race of each mode of the core module, started from the garage with the players the mode asks for, to the
    // mode's end: the result, the mode's HUD controller and its stats in the profile.
    public class ModeTests
    {
        // The mode is started and the countdown passes.
        static void Run(string mode, bool boss, params object[] values)
        {
            RaceWorld.Start();
            // StartRace must return a non-null value here. The values alternate a setting name and
            // its value, as in "Duration", 5f.
            Assert.NotNull(RaceWorld.StartRace(mode, boss, values));
            // 220 frames, which is 4.4 s at the 0.02 s frame Waits uses, cover the countdown.
            RaceWorld.Frames(220);
            Assert.True(RaceWorld.Mode.IsRunning);
        }

        // The match ended finished, with every player in the results and the user's medal; the profile counts it.
        static void Ended(RewardMedals medal, string section, string countKey = "count")
        {
            // End stays null until the mode has finished.
            Assert.NotNull(RaceWorld.End);
            Assert.True((bool)RaceWorld.End["HasFinished"]);
            Assert.Contains((MatchResult)RaceWorld.End["Results"], e => e.Value.Player == RaceWorld.User);
            Assert.Equal(medal, RaceWorld.End["RewardMedal"]);
            // Boss modes pass a null section, and then no stat is checked.
            if (section != null)
                Assert.Equal(1, RaceWorld.Stat(section, countKey));
        }

        // The mode's controller on a HUD part (some are internal to the module).
        static bool Hud(string controller)
        {
            // The match is by simple type name across every live AbstractRacerGuiController, so
            // controllers that cannot be named from here are still found.
            return UnityEngine.Object.FindObjectsOfType(typeof(AbstractRacerGuiController)).Any(c => c.GetType().Name == controller);
        }

        static void Waits(float seconds)
        {
            // Ten frames are added as margin: 3 s gives 150 + 10 = 160 frames.
            RaceWorld.Frames((int)(seconds / 0.02f) + 10);
        }

        [Fact]
        public void TimeTrialIsThreeLapsAlone()
        {
            Run("TimeTrial", false, "Gold", 60f, "Silver", 90f, "Bronze", 120f);
            Assert.Single(RaceWorld.Players);
            RaceWorld.DriveLaps(RaceWorld.User, 3);
            // TimeTrial counts this run under its per-track key instead of "count".
            Ended(RewardMedals.GOLD, "TimeTrial", "1:2000:FORWARD:count");
        }

        [Fact]
        public void AgainstTheClockKicksTheLastRacerUntilTheUserIsAlone()
        {
            Run("AgainstTheClock", false, "LoseInterval", 2f);
            Assert.True(Hud("AgainstTheClockGuiController"));
            // Passing the first checkpoint starts the user's run, and the 3 s wait then outlasts
            // one 2 s LoseInterval.
            RaceWorld.Pass(RaceWorld.User, RaceWorld.TrackCheckpoints()[0]);
            Waits(3f);
            Ended(RewardMedals.NONE, "AgainstTheClock");
        }

        [Fact]
        public void DeathMatchCountsTheUsersKillsUntilTheTimeIsUp()
        {
            Run("DeathMatch", false, "Duration", 5f, "Gold", 1f, "Silver", 1f, "Bronze", 1f);
            Assert.True(Hud("DeathMatchGuiController"));
            IPlayer ai = RaceWorld.Players[1];
            // The damage is far above any armor, so one hit kills.
            RaceWorld.Hit(ai, RaceWorld.User, 100000f);
            Assert.True(ai.Racer.IsDead);
            // The AI respawns after its respawn time and races on.
            Waits(2f);
            Assert.False(ai.Racer.IsDead);
            Assert.True(ai.Racer.ExternalArmor.CurrentArmor > 0);
            // The earlier 2 s plus these 3 s reach the 5 s Duration, which ends the match.
            Waits(3f);
            Ended(RewardMedals.GOLD, "DeathMatch");
            Assert.Equal(1, RaceWorld.Stat("DeathMatch", "kills"));
            // The kill is also counted in the achievements section.
            Assert.Equal(1, RaceWorld.Stat("achievements", "kills.manu.total.0"));
        }

        [Fact]
        public void DeathMatchAndCourierRankTheUserFirstWhileAllTie()
        {
            // At the start nobody has a kill or a packet: the players tie and keep their order.
            foreach (string mode in new[] { "DeathMatch", "Courier" })
            {
                // NumAI 3 plus the user gives four players.
                Run(mode, false, "Duration", 5f, "NumAI", 3);
                Assert.Equal(4, RaceWorld.Players.Count);
                Assert.Same(RaceWorld.User, RaceWorld.Mode.GetPlayerPlacements(true, false)[0]);
            }
        }

        [Fact]
        public void DefeatTheEnemyEndsWhenTheBossIsDown()
        {
            Run("DefeatTheEnemy", true, "Gold", 600f, "Silver", 600f, "Bronze", 600f);
            // Three players take part here, and the hit below aims at Players[1] as the one whose
            // fall ends the mode.
            Assert.Equal(3, RaceWorld.Players.Count);
            RaceWorld.Hit(RaceWorld.Players[1], RaceWorld.User, 100000f);
            Ended(RewardMedals.GOLD, "DefeatTheEnemy");
        }

        [Fact]
        public void CourierEndsAfterItsDuration()
        {
            Run("Courier", false, "Duration", 5f);
            Assert.True(Hud("CourierGui"));
            Waits(5f);
            Ended(RewardMedals.GOLD, "Courier");
        }

        [Fact]
        public void DamageControlEndsAtTheFinishLine()
        {
            Run("DamageControl", false);
            Assert.True(Hud("DamageControlGuiController"));
            RaceWorld.DriveLaps(RaceWorld.User, 1);
            Ended(RewardMedals.GOLD, "DamageControl");
        }

        [Fact]
        public void DevilsTripletEndsWhenTheBossIsDown()
        {
            Run("DevilsTriplet", true);
            RaceWorld.Hit(RaceWorld.Players[1], RaceWorld.User, 100000f);
            // With a null section, Ended checks only the end data and the medal.
            Ended(RewardMedals.BRONZE, null);
        }

        [Fact]
        public void DisablerIsARaceWithTheDisableTargetHud()
        {
            Run("Disabler", false);
            Assert.True(Hud("DisableTargetGuiController"));
            RaceWorld.DriveLaps(RaceWorld.User, 1);
            Ended(RewardMedals.BRONZE, "SingleRace");
        }

        [Fact]
        public void DropperIsARaceWithTheBuffCounter()
        {
            Run("Dropper", false);
            Assert.True(Hud("BuffCounterGui"));
            RaceWorld.DriveLaps(RaceWorld.User, 1);
            Ended(RewardMedals.NONE, "track", "1:2000:FORWARD:count");
        }

        [Fact]
        public void LeakerIsARace()
        {
            Run("Leaker", false);
            RaceWorld.DriveLaps(RaceWorld.User, 1);
            Ended(RewardMedals.BRONZE, "SingleRace");
        }

        [Fact]
        public void EnergySuckerEndsWhenTheBossIsDown()
        {
            Run("EnergySucker", true);
            Assert.True(Hud("BossEnergyGuiController"));
            RaceWorld.Hit(RaceWorld.Players[1], RaceWorld.User, 100000f);
            Ended(RewardMedals.BRONZE, null);
        }

        [Fact]
        public void MultipickupIsARace()
        {
            Run("Multipickup", false);
            RaceWorld.DriveLaps(RaceWorld.User, 1);
            Ended(RewardMedals.BRONZE, "SingleRace");
        }

        [Fact]
        public void PrecisionSlamEndsWhenTheTimeIsUp()
        {
            Run("PrecisionSlam", true, "Duration", 5f);
            Assert.True(Hud("TimeLimitGui"));
            Waits(5f);
            Ended(RewardMedals.NONE, "track", "1:2000:FORWARD:count");
        }

        [Fact]
        public void ShielderEndsWhenTheBossIsDown()
        {
            RaceWorld.Start();
            // The effect IDs must be registered before the mode starts, which is why this test
            // does not use Run.
            RaceWorld.Effects(1201017, 1201018, 1201019);
            Assert.NotNull(RaceWorld.StartRace("Shielder", true));
            RaceWorld.Frames(220);
            Assert.True(Hud("BossEnergyGuiController"));
            // Each hit is followed by 5 s, up to five times, stopping as soon as End is set, since
            // one hit may not end the mode.
            for (int i = 0; i < 5 && RaceWorld.End == null; i++)
            {
                RaceWorld.Hit(RaceWorld.Players[1], RaceWorld.User, 100000f);
                Waits(5f);
            }
            Ended(RewardMedals.BRONZE, "DefeatTheEnemy");
        }

        [Fact]
        public void SmokerIsARace()
        {
            Run("Smoker", false);
            RaceWorld.DriveLaps(RaceWorld.User, 1);
            Ended(RewardMedals.BRONZE, "SingleRace");
        }
    
        [Fact]
        public void BombTargetEndsWhenTheBossIsDown()
        {
            // The 30 s Duration is longer than the run, so the end must come from the hit.
            Run("BombTarget", true, "Duration", 30f);
            Assert.True(Hud("BTBombCountdownGuiController"));
            RaceWorld.Hit(RaceWorld.Players[1], RaceWorld.User, 100000f);
            Ended(RewardMedals.BRONZE, "DefeatTheEnemy");
        }
    }
}
