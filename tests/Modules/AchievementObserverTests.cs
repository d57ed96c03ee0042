using System.Collections;
using System.Collections.Generic;
using QRCCoreMod;
using QRCModuleInterface;
using UnityEngine.Hosting;
using Xunit;

namespace LORVOLIA.Tests.Modules
{
    public class AchievementObserverTests
    {
        [Fact]
        public void AnArcadeWinAgainstStrongAiCountsForTheTrack()
        {
            Engine.Reset();
            MatchParts game = new MatchParts();
            // An arcade Courier as the arcade menu builds it; no boxes collected meets a gold target of 0.
            Dictionary<string, object> info = new Dictionary<string, object> {
                { "TrackID", 7 }, { "Players", new List<IPlayer> { MatchParts.Player("User") } }, { "Tier", 1 }, { "PadConfig", 0 },
                { "Laps", 0 }, { "Direction", TrackDirection.FORWARD }, { "Duration", 120f }, { "SpeedLossRate", 10f },
                { "SteerLossRate", 10f }, { "NumObjects", 5 }, { "ItemId", 1 }, { "Gold", 0f }, { "Silver", 0f }, { "Bronze", 0f },
                { "IsArcade", true }, { "AILevel", 300005 } };
            AGameMode match = new Courier(game.Utilities, info);
            IAchievementObserver winsByTrack = new CoreModule().AchievementObservers[2];

            winsByTrack.Setup(match);
            match.HasFinished = true;
            winsByTrack.OnMatchEnd(new Hashtable());

            Assert.Equal(1, game.Stat("achievements", "wins.tracks.total.7"));
        }
    }
}
