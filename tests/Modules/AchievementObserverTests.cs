using System.Collections;
using System.Collections.Generic;
using LORVOLIA.Tests.ModuleInterface;
using QRCCoreMod;
using QRCModuleInterface;
using QRCModuleInterface.Racer;
using UnityEngine;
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
            GameEventDispatcher events = new GameEventDispatcher();
            Hashtable written = null;
            events.SubscribeBroadcast(GameEventDispatcher.EventType.SET_PLAYER_STATS, (sender, args) => written = args.Data);
            Fake<IGameModeUtilities> utilities;
            IGameModeUtilities game = Fake<IGameModeUtilities>.Create(out utilities);
            utilities.Answers["GetGameEventDispatcher"] = events;
            Fake<IRacerBase> racer;
            IRacerBase userRacer = Fake<IRacerBase>.Create(out racer);
            racer.Answers["get_UnityObject"] = new GameObject("Racer");
            Fake<IPlayer> player;
            IPlayer user = Fake<IPlayer>.Create(out player);
            player.Answers["get_Racer"] = userRacer;
            // An arcade Courier as the arcade menu builds it; no boxes collected meets a gold target of 0.
            Dictionary<string, object> info = new Dictionary<string, object> {
                { "TrackID", 7 }, { "Players", new List<IPlayer> { user } }, { "Tier", 1 }, { "PadConfig", 0 }, { "Laps", 0 },
                { "Direction", TrackDirection.FORWARD }, { "Duration", 120f }, { "SpeedLossRate", 10f }, { "SteerLossRate", 10f },
                { "NumObjects", 5 }, { "ItemId", 1 }, { "Gold", 0f }, { "Silver", 0f }, { "Bronze", 0f },
                { "IsArcade", true }, { "AILevel", 300005 } };
            AGameMode match = new Courier(game, info);
            IAchievementObserver winsByTrack = new CoreModule().AchievementObservers[2];

            winsByTrack.Setup(match);
            match.HasFinished = true;
            winsByTrack.OnMatchEnd(new Hashtable());

            Assert.NotNull(written);
            Assert.Equal(1, ((IDictionary<string, object>)written["achievements"])["wins.tracks.total.7"]);
        }
    }
}
