using System.Collections;
using LORVOLIA.Tests.ModuleInterface;
using QRCModuleInterface;
using QRCModuleInterface.Racer;
using UnityEngine;

namespace LORVOLIA.Tests.Modules
{
    // What the game hands a game mode: its utilities (only the game event dispatcher answers, and the stats it
    // writes back are kept) and players whose racers are plain GameObjects without weapons.
    public class MatchParts
    {
        public readonly GameEventDispatcher Events = new GameEventDispatcher();
        public readonly IGameModeUtilities Utilities;
        public Hashtable WrittenStats;

        public MatchParts()
        {
            Fake<IGameModeUtilities> utilities;
            Utilities = Fake<IGameModeUtilities>.Create(out utilities);
            utilities.Answers["GetGameEventDispatcher"] = Events;
            Events.SubscribeBroadcast(GameEventDispatcher.EventType.SET_PLAYER_STATS, (sender, args) => WrittenStats = args.Data);
        }

        public static IPlayer Player(string name)
        {
            Fake<IRacerBase> racer;
            IRacerBase racerBase = Fake<IRacerBase>.Create(out racer);
            racer.Answers["get_UnityObject"] = new GameObject(name);
            racer.Answers["get_ExternalWeapons"] = new IRacerWeapon[0];
            racer.Answers["get_ShipInfo"] = Fake<IShipConfigInfo>.Create(out _);
            Fake<IPlayer> player;
            IPlayer result = Fake<IPlayer>.Create(out player);
            player.Answers["get_Name"] = name;
            player.Answers["get_Racer"] = racerBase;
            return result;
        }

        public object Stat(string section, string key)
        {
            return ((System.Collections.Generic.IDictionary<string, object>)WrittenStats[section])[key];
        }
    }
}
