/*
 * Checks how AgainstTheClock records a user who outlasts opponents. After the match, the stats
 * written through the dispatcher count one top-3 result in the mode's section and one under the
 * track's key.
 */
using System.Collections.Generic;
using QRCModuleInterface;
using UnityEngine.Hosting;
using Xunit;

namespace LORVOLIA.Tests.Modules
{
    public class AgainstTheClockTests
    {
        [Fact]
        public void OutlastingAllButTwoOfFourOpponentsIsATop3()
        {
            Engine.Reset();
            // MatchParts supplies utilities whose dispatcher keeps the stats written back.
            MatchParts game = new MatchParts();
            List<IPlayer> players = new List<IPlayer>();
            for (int i = 0; i < 5; i++)
            {
                // Player 0 is the user and players 1 to 4 are AI, five in all.
                players.Add(MatchParts.Player(i == 0 ? "User" : "AI" + i));
                // What ActivateRacer gives each racer.
                players[i].Racer.UnityObject.AddComponent<AgainstTheClockRespawnBehaviour>();
            }
            // Tier 1, track 7 and FORWARD make up the track stat key asserted at the end, and
            // RecordStats is on.
            Dictionary<string, object> info = new Dictionary<string, object> {
                { "TrackID", 7 }, { "Players", players }, { "Tier", 1 }, { "PadConfig", 0 }, { "Laps", 3 },
                { "Direction", TrackDirection.FORWARD }, { "LoseInterval", 30f }, { "RecordStats", true } };
            AgainstTheClock match = new AgainstTheClock(game.Utilities, info);
            match.StartMatch();

            // Three opponents leave the race; the user finishes with one opponent left.
            for (int i = 2; i < 5; i++) match.RaceFinishedByPlayer(players[i], true);
            // The user finishes with false, unlike the three opponents before, and AI1 is still
            // racing.
            match.RaceFinishedByPlayer(players[0], false);
            // Stat reads the results from the hashtable kept by the SET_PLAYER_STATS handler.
            match.UpdateStatsAndAchievements();

            Assert.Equal(1, game.Stat("AgainstTheClock", "top3"));
            // The key is tier:track:direction:top3, here 1:7:FORWARD:top3.
            Assert.Equal(1, game.Stat("track", "1:7:FORWARD:top3"));
        }
    }
}
