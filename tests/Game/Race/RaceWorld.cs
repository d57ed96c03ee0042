using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LORVOLIA.GameIndependent.Shared.DataMapping;
using LORVOLIA.Tests.Game.Gui;
using LORVOLIA.Tests.Game.Racing;
using QRCModuleInterface;
using UnityEngine;
using UnityEngine.Hosting;

namespace LORVOLIA.Tests.Game.Race
{
    // A race as the program runs it: the game started by its own Start with the shipped parameter tables and the
    // built modules in its data folder, in the garage with a new profile; a match built by the game's MatchBuilder
    // enters GameRaceState through "startRace". What scenes and bundles would hold is built here and no more:
    // the racer assets (RacingWorld), the AI and track records, and on loading the track the scene's objects:
    // TrackBehaviour, a ring of waypoints and checkpoints, the trigger pad group and the spawn points.
    static class RaceWorld
    {
        public const int TrackId = 2000, AiLevel = 300005, Boss = 300001, Checkpoints = 4, TargetConfig = 2100;
        public const float Radius = 100f;
        public static global::Game Game;
        public static IList<IPlayer> Players;
        static GameObject HudBundle;
        // The mode the racers were activated for.
        public static AGameMode Mode { get { return (AGameMode)Players[0].Racer.GameModeInfo; } }
        public static IPlayer User { get { return Players[0]; } }

        static string Repo([System.Runtime.CompilerServices.CallerFilePath] string here = "")
        {
            return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(here), "..", "..", ".."));
        }

        public static global::Game Start()
        {
            Track.DataMaps.Clear(); Track.TrackNames.Clear(); Track.TrackObjectNames.Clear();
            Game = RacingWorld.NewGame();
            CareerData = null;
            // The data folder as the build fills it: the parameter tables and the modules.
            string modules = Path.Combine(Repo(), "out", "Data", "Modules");
            foreach (string d in Directory.GetDirectories(modules, "*", SearchOption.AllDirectories))
                Directory.CreateDirectory(Path.Combine(Application.dataPath, "Modules", d.Substring(modules.Length + 1)));
            foreach (string f in Directory.GetFiles(modules, "*", SearchOption.AllDirectories))
                File.Copy(f, Path.Combine(Application.dataPath, "Modules", f.Substring(modules.Length + 1)));
            File.WriteAllBytes(Path.Combine(Application.dataPath, "Modules", "QRCCoreMod", "SceneBundles", "TestTrack.scenebundle"), new byte[0]);
            File.WriteAllBytes(Path.Combine(Application.dataPath, "Modules", "QRCCoreMod", "AssetBundles", "hudparts.assetbundle"), new byte[0]);
            DataMapping.Instance.AppendFromDirectory(Path.Combine(Repo(), "LORVOLIA", "Data", "Datamaps") + "/");

            foreach (int id in new[] { 300000, AiLevel, Boss })
                RacingWorld.Record<AITypes_DataMap>(id, "ObjectName", "AI" + id, "SteeringAbility", "GOOD", "SpeedMod", 1f,
                    "TurnMod", 1f, "UpdateTime", 0.1f, "ProhibitTemperatureRise", 20, "PathfindingBehaviour", 301000, "BoostBehaviour", 302000,
                    "EnergyBehaviour", 303000, "OffensiveBehaviour", 304000, "DefensiveBehaviour", 305000, "PickupBehaviour", 306000);
            RacingWorld.Record<PathfindingBehaviour_DataMap>(301000, "UseShortestPath", 100);
            // The AI boosts whenever it may (probability 100): below a fifth of full heat (ProhibitTemperatureRise above),
            // so a boost of a second (UsageTime) never overheats it.
            RacingWorld.Record<BoostBehaviour_DataMap>(302000, "FrontDistance", 10, "UsageProbability", 100, "UsageTime", 1);
            RacingWorld.Record<EnergyBehaviour_DataMap>(303000);
            RacingWorld.Record<OffensiveBehaviour_DataMap>(304000, "AttackAngle", 30, "AttackRange", 100);
            RacingWorld.Record<DefensiveBehaviour_DataMap>(305000);
            // The AI fires a rocket it holds at once (any temperature is over -1, always).
            RacingWorld.Record<PickupBehaviour_DataMap>(306000, "ExpireAfterSeconds", 60, "IndividualPickupBehaviours", new[] { 310000 });
            RacingWorld.Record<PickupBehaviourToIndividualPickupBehaviour_DataMap>(310000, "PickupID", RacingWorld.Rocket, "IndividualPickupBehaviourID", 309000);
            RacingWorld.Record<IndividualPickupBehaviour_DataMap>(309000, "PickupUsage", 308000, "ChangeBoostBehaviour", 302000,
                "ChangeDefensiveBehaviour", 305000, "ChangeEnergyBehaviour", 303000, "ChangeOffensiveBehaviour", 304000, "ChangePathfindingBehaviour", 301000);
            RacingWorld.Record<PickupUsage_DataMap>(308000, "Probability", 100, "TemperatureOver", -1, "TargetsInRange", -1);
            RacingWorld.Record<Names_DataMap>(307000, "LV", "Anna");
            RacingWorld.Record<Names_DataMap>(307001, "LV", "Bert");
            RacingWorld.Record<Names_DataMap>(307002, "LV", "Carl");
            // The bundle of the HUD parts, as empty objects: the mode adds its controller to its own. The name tags
            // part (152002) is left out: its controller, which the bundle's part would hold, is not among the sources.
            HudBundle = new GameObject("hudparts");
            UnityEngine.Object.DontDestroyOnLoad(HudBundle);
            foreach (int id in Enumerable.Range(152001, 20).Concat(new[] { 153017, 153018 }).Where(id => id != 152002))
            {
                RacingWorld.Record<Standard_DataMap>(id, "ObjectName", "HudPart" + id, "BundleName", "hudparts");
                new GameObject("HudPart" + id).transform.parent = HudBundle.transform;
            }
            // The target placements of the track (HitTheTarget, BombTarget): checkpoints 1 and 2.
            RacingWorld.Record<TrackWaypointConfig_DataMap>(TargetConfig, "TrackID", TrackId, "WaypointIDs", new[] { 1, 2 });
            // Once a process: Game.Start lists every track record it finds.
            if (DataMapping.Instance.GetAssetDataMappingForID(TrackId) == null)
                RacingWorld.Record<Tracks_DataMap>(TrackId, "ObjectName", "TestTrack", "Backward", 1, "NumPickupPadConf", 1);
            // The racer prefabs: the own player's (RacingWorld's) and the one for the other racers, with their checkpoint recorder.
            GameObject skeleton = (GameObject)AssetManager.Instance.IdToGameObject[RacingWorld.Skeleton];
            skeleton.AddComponent<CheckpointSystem>().enabled = false;
            RacingWorld.Record<Standard_DataMap>(4, "ObjectName", "RacerNetwork");
            GameObject network = (GameObject)UnityEngine.Object.Instantiate(skeleton);
            UnityEngine.Object.DestroyImmediate(network.GetComponent<PickupWeapon>());
            AssetManager.Instance.IdToGameObject[4] = network;
            // Bundle assets are no scene objects: loading a level leaves them.
            foreach (UnityEngine.Object asset in AssetManager.Instance.IdToGameObject.Values)
                UnityEngine.Object.DontDestroyOnLoad(asset);

            GameObject client = new GameObject("LorvoliaGame");
            client.AddComponent<QRLevelLoader>().preloadBundles = new string[0];
            client.AddComponent<GUIManager>();
            client.AddComponent<FeedbackSystem>();
            client.AddComponent<QRCustomInputs>();
            Engine.LevelLoading -= BuildScene;
            Engine.LevelLoading += BuildScene;
            Game.enabled = true;
            Frames(10);
            // A new profile: the main menu leaves for the garage.
            Game.ProfileManager.CreateProfile("Tester");
            Frames(5);
            return Game;
        }

        public static void Frames(int n)
        {
            for (int i = 0; i < n; i++)
                Engine.Frame();
        }

        public static AGameModeMeta Meta(string mode)
        {
            return Game.ModuleManager.FoundGameModeMetaInfo.First(m => m.InternalName == mode);
        }

        // The match info as the arcade menu builds it (defaults of the mode's parameters), with the given values.
        public static Dictionary<string, object> Info(AGameModeMeta meta, params object[] values)
        {
            Dictionary<string, object> info = new Dictionary<string, object>();
            info["IsArcade"] = true;
            info["PadConfig"] = 0;
            info["Tier"] = 1;
            foreach (KeyValuePair<string, GameModeParameter> p in meta.ParameterInfo)
                if (!info.ContainsKey(p.Key) && p.Value.DefaultValue != null)
                    info[p.Key] = p.Value.DefaultValue;
            info["TrackID"] = TrackId;
            info["Direction"] = TrackDirection.FORWARD;
            info["AILevel"] = AiLevel;
            info["TargetConfigID"] = TargetConfig;
            // One lap and one opponent where the mode lets the player choose.
            foreach (string key in new[] { "Laps", "NumAI" })
                if (meta.ParameterInfo.ContainsKey(key) && !meta.ParameterInfo[key].IsFixed)
                    info[key] = 1;
            for (int i = 0; i < values.Length; i += 2)
                info[(string)values[i]] = values[i + 1];
            return info;
        }

        // The garage starts the race: MatchBuilder with the user, a boss if asked and the AIs, then "startRace".
        public static GameRaceState StartRace(string mode, bool boss, params object[] values)
        {
            AGameModeMeta meta = Meta(mode);
            Dictionary<string, object> info = Info(meta, values);
            RacerHolder user = new RacerHolder(RacerUsage.CLIENT_OWN_PLAYER);
            user.SetRacer(RacingWorld.Config());
            RacerHolder bossHolder = new RacerHolder(RacerUsage.CLIENT_NETWORKPLAYER);
            Type builderType = typeof(global::Game).Assembly.GetType("MatchBuilder");
            object builder = Activator.CreateInstance(builderType, meta, info, user, bossHolder);
            builderType.GetMethod("AddUserPlayerFromProfile").Invoke(builder, null);
            if (boss)
            {
                bossHolder.SetRacer(RacingWorld.Config());
                builderType.GetMethod("AddBoss").Invoke(builder, new object[] { Boss, "Boss" });
            }
            builderType.GetMethod("AddAi", Type.EmptyTypes).Invoke(builder, null);
            Delegate launch = Delegate.CreateDelegate(builderType.GetNestedType("ReadyToLaunch"),
                typeof(RaceWorld).GetMethod("Launch", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static));
            builderType.GetMethod("StartRace").Invoke(builder, new object[] { launch, true });
            Players = (IList<IPlayer>)info["Players"];
            End = null;
            Game.CentralDispatcher.GameEventDispatcher.SubscribeBroadcast(GameEventDispatcher.EventType.END_MATCH, (s, a) => End = a.Data);
            // Until the track is loaded and the mode has activated the racers.
            for (int i = 0; i < 100 && Players != null && Players[0].Racer.GameModeInfo == null; i++)
                Frames(1);
            HudLoaded();
            return Game.GameFSM.CurrentState as GameRaceState;
        }

        // The HUD bundle the race GUI asked for arrives (the stand-in's bundles hold no objects): its root is handed
        // to the asset manager as a loaded bundle's root is.
        public static void HudLoaded()
        {
            AssetManager.Instance.OnResourceAssetBundleLoad(HudBundle);
            Frames(1);
        }

        // The match's END_MATCH data, once the mode sent it.
        public static Hashtable End;
        // The results window of a race with more than one racer.
        public static GUI_RaceResultsWindowController Results;

        // The active profile's statistics, asked for as the game asks (GET_PLAYER_STATS).
        public static object Stat(string section, string key)
        {
            Hashtable stats = new Hashtable();
            Game.CentralDispatcher.GameEventDispatcher.TriggerEvent(Game, GameEventDispatcher.EventType.GET_PLAYER_STATS, new LORVOLIA.GameIndependent.Shared.EventSystem.ActionEventArgs(stats));
            IDictionary<string, object> values = stats[section] as IDictionary<string, object>;
            return values != null && values.ContainsKey(key) ? values[key] : null;
        }

        // The career page's details the next race starts with (null: an arcade race).
        public static Hashtable CareerData;

        static void Launch(Hashtable data)
        {
            if (CareerData != null)
                data.Add("CareerData", CareerData);
            Game.GameFSM.PerformTransition("startRace", data);
        }

        // The track scene: what the level would hold when the game loads the track's scene.
        static void BuildScene(string level)
        {
            if (level == "GUI_Main_Menu_Stage")
                new GameObject("CellManager").AddComponent<CellManager>();
            if (level != "TestTrack")
                return;
            GameObject track = new GameObject("TestTrack");
            track.SetActive(false);
            track.AddComponent<TrackBehaviour>();
            new GameObject("TriggerPads").transform.parent = track.transform;

            GameObject wpRoot = new GameObject("Waypoints");
            wpRoot.transform.parent = track.transform;
            WaypointsRoot root = wpRoot.AddComponent<WaypointsRoot>();
            Waypoint[] wps = new Waypoint[2 * Checkpoints];
            wps[0] = root;
            for (int i = 1; i < wps.Length; i++)
            {
                GameObject go = new GameObject("WP " + i);
                go.transform.parent = wpRoot.transform;
                wps[i] = go.AddComponent<Waypoint>();
            }
            for (int i = 0; i < wps.Length; i++)
            {
                wps[i].transform.position = Ring(i, wps.Length);
                wps[i].forwardID = i; wps[i].backwardID = (wps.Length - i) % wps.Length;
                wps[i].forwardSuccessors = new[] { wps[(i + 1) % wps.Length] };
                wps[i].forwardPredecessors = new[] { wps[(i + wps.Length - 1) % wps.Length] };
                wps[i].backwardSuccessors = wps[i].forwardPredecessors;
                wps[i].backwardPredecessors = wps[i].forwardSuccessors;
                foreach (TrackDirection dir in new[] { TrackDirection.FORWARD, TrackDirection.BACKWARD })
                {
                    int step = dir == TrackDirection.FORWARD ? 1 : wps.Length - 1;
                    PathSegment segment = wps[i].gameObject.AddComponent<PathSegment>();
                    segment.direction = dir;
                    segment.prevPoint = wps[(i + wps.Length - step) % wps.Length];
                    segment.nextPoint = wps[(i + step) % wps.Length];
                    segment.nextnextPoint = wps[(i + 2 * step) % wps.Length];
                }
            }

            GameObject cpRoot = new GameObject("Checkpoints");
            cpRoot.transform.parent = track.transform;
            cpRoot.AddComponent<CheckpointManager>();
            CheckpointTrigger2[] cps = new CheckpointTrigger2[Checkpoints];
            for (int i = 0; i < cps.Length; i++)
            {
                GameObject go = new GameObject("CP " + i);
                go.transform.parent = cpRoot.transform;
                go.transform.position = Ring(2 * i, 2 * Checkpoints);
                go.transform.rotation = Quaternion.LookRotation(Ring(2 * i + 1, 2 * Checkpoints) - go.transform.position);
                go.AddComponent<BoxCollider>().isTrigger = true;
                cps[i] = go.AddComponent<CheckpointTrigger2>();
                cps[i].padId = i;
                cps[i].IsStageStartEnd = i % 2 == 0;
            }
            for (int i = 0; i < cps.Length; i++)
            {
                cps[i].successors = new[] { cps[(i + 1) % cps.Length] };
                cps[i].predecessors = new[] { cps[(i + cps.Length - 1) % cps.Length] };
            }

            for (int i = 1; i <= 8; i++)
                foreach (string dir in new[] { "_F", "_B" })
                {
                    GameObject spawn = new GameObject("SpawnPoint0" + i + dir);
                    spawn.transform.parent = track.transform;
                    spawn.transform.position = Ring(0, 2 * Checkpoints) + new Vector3(0f, 2f, -5f * i);
                }
            track.SetActive(true);

            // The race windows: the HUD and the two result windows with their buttons and the saving spinner.
            GUI_OnTrackRacer hud = GuiWorld.Window<GUI_OnTrackRacer>(150016, "OnTrackRacer");
            hud.gameCam = GuiWorld.Child<Camera>(hud, "GameCam");
            hud.guiCam = GuiWorld.Child<Camera>(hud, "GuiCam");
            foreach (int id in new[] { 150018, 150080 })
            {
                GUI_RaceResultsWindowController result = GuiWorld.Window<GUI_RaceResultsWindowController>(id, "Result" + id);
                result.restartButton = GuiWorld.Child<UIButton>(result, "Restart").gameObject;
                result.leaveButton = GuiWorld.Child<UIButton>(result, "Leave").gameObject;
                result.Ranking = GuiWorld.Child<GUI_Ranking>(result, "Ranking");
                result.Ranking.gameObject.AddComponent<UIGrid>();
                result.RankingAnalysis = GuiWorld.Child<GUI_RankingAnalysis>(result, "Analysis");
                result.RankingAnalysis.MotivationalText = GuiWorld.Child<UILabel>(result.RankingAnalysis, "Motivation");
                result.RankingAnalysis.BetterMedalRequirement = GuiWorld.Child<UILabel>(result.RankingAnalysis, "Requirement");
                result.RankingAnalysis.MedalDisplay = GuiWorld.Child<UITexture>(result.RankingAnalysis, "Medal");
                if (id == 150018)
                    Results = result;
            }
            GuiWorld.Window<GUI_SavingSpinner>(150077, "Saving");
        }

        // Points on the ring, counter-clockwise from (Radius, 0, 0).
        public static Vector3 Ring(int i, int of)
        {
            float a = 2f * Mathf.PI * i / of;
            return new Vector3(Radius * Mathf.Cos(a), 0f, Radius * Mathf.Sin(a));
        }

        public static ICheckpoint[] TrackCheckpoints()
        {
            return ((CheckpointManager)UnityEngine.Object.FindObjectOfType(typeof(CheckpointManager))).Checkpoints;
        }

        // The racer drives through the next checkpoint: it is there, and the physics engine sends the trigger message.
        public static void Pass(IPlayer player, ICheckpoint cp)
        {
            player.Racer.UnityObject.transform.position = cp.Position;
            player.Racer.UnityObject.SendMessage("OnTriggerEnter", cp.UnityObject.GetComponent<Collider>());
            Frames(30);
        }

        // Does what a click or key does: inside a frame's Update (a Destroy it causes takes effect at that frame's end).
        public static void InFrame(Action action)
        {
            GameObject go = new GameObject("Input");
            go.AddComponent<FrameAction>().Action = action;
            Frames(2);
            UnityEngine.Object.Destroy(go);
        }

        class FrameAction : MonoBehaviour
        {
            public Action Action;
            void Update()
            {
                if (Action != null) { Action(); Action = null; }
            }
        }

        // Effect prefabs a mode loads from its bundle: an object with a particle system.
        public static void Effects(params int[] ids)
        {
            foreach (int id in ids)
            {
                RacingWorld.Record<Standard_DataMap>(id, "ObjectName", "Fx" + id);
                GameObject fx = new GameObject("Fx" + id);
                new GameObject("Particles").AddComponent<ParticleSystem>().transform.parent = fx.transform;
                RacingWorld.Asset(id, fx);
                UnityEngine.Object.DontDestroyOnLoad(fx);
            }
        }

        // A prefab a mode loads from its bundle that racers fly through: a trigger sphere.
        public static void TriggerAsset(int id)
        {
            Effects(id);
            ((GameObject)AssetManager.Instance.IdToGameObject[id]).AddComponent<SphereCollider>().isTrigger = true;
        }

        // A hit that the weapon of the other racer deals, through shield then armor, as a projectile's impact would.
        public static void Hit(IPlayer victim, IPlayer by, float damage)
        {
            ((ARacerBase)victim.Racer).ApplyDamage(damage, 1f, new DamageSource(by.Racer, RacingWorld.Gun));
            Frames(10);
        }

        // The racer crosses the start line and drives the given number of laps, through every checkpoint in order.
        public static void DriveLaps(IPlayer player, int laps)
        {
            ICheckpoint[] cps = TrackCheckpoints();
            Pass(player, cps[0]);
            for (int lap = 0; lap < laps; lap++)
                for (int i = 1; i <= cps.Length; i++)
                    Pass(player, cps[i % cps.Length]);
        }
    }
}
