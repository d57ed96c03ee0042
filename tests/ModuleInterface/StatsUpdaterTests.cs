/*
 * Checks that StatsUpdater reads a player's stats by raising GET_PLAYER_STATS on the dispatcher
 * the game utilities return. It changes single values by mode, and on Commit writes the sections
 * back through SET_PLAYER_STATS.
 */
using System.Collections;
using System.Collections.Generic;
using QRCModuleInterface;
using Xunit;
using Mode = QRCModuleInterface.StatsUpdater.StatsUpdateMode;

namespace LORVOLIA.Tests.ModuleInterface
{
    public class StatsUpdaterTests
    {
        [Fact]
        public void UpdatesTheStatsAnsweredByTheGameAndWritesThemBack()
        {
            GameEventDispatcher events = new GameEventDispatcher();
            Dictionary<string, object> stored = new Dictionary<string, object> { { "Kills", 3 }, { "BestLap", 61.5f }, { "Longest", 10.0 } };
            // The handler answers the request by putting the stored Race section into the event's
            // data.
            events.SubscribeBroadcast(GameEventDispatcher.EventType.GET_PLAYER_STATS, (sender, args) => args.Data["Race"] = stored);
            Hashtable written = null;
            // Keeps the hashtable sent on commit so its Race section can be checked.
            events.SubscribeBroadcast(GameEventDispatcher.EventType.SET_PLAYER_STATS, (sender, args) => written = args.Data);
            Fake<IGameModeUtilities> fake;
            IGameModeUtilities utilities = Fake<IGameModeUtilities>.Create(out fake);
            fake.Answers["GetGameEventDispatcher"] = events;
            StatsUpdater updater = new StatsUpdater(utilities);

            // Add gives 3 + 2 = 5, a change, so the call returns true.
            Assert.True(updater.UpdateStatsValue("Race", "Kills", 2, Mode.Add));
            // Min keeps the smaller value: 70 is not below 61.5, so nothing changes; 59 on the
            // next line is.
            Assert.False(updater.UpdateStatsValue("Race", "BestLap", 70f, Mode.Min));
            Assert.True(updater.UpdateStatsValue("Race", "BestLap", 59f, Mode.Min));
            // Max keeps 10.0 over 5.0 and reports no change.
            Assert.False(updater.UpdateStatsValue("Race", "Longest", 5.0, Mode.Max));
            // Set on a key missing from the section adds it and counts as a change.
            Assert.True(updater.UpdateStatsValue("Race", "Track", "Canyon", Mode.Set));
            updater.Commit();

            // The written data carries the Race section under its name, holding both the changed
            // and the unchanged values.
            IDictionary<string, object> race = (IDictionary<string, object>)written["Race"];
            Assert.Equal(5, race["Kills"]);
            Assert.Equal(59f, race["BestLap"]);
            Assert.Equal(10.0, race["Longest"]);
            Assert.Equal("Canyon", race["Track"]);
        }
    }
}
