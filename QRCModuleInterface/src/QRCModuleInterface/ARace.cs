/*
 * Runs the shared lifecycle of single-player race modes. The constructor reads the settings from
 * the info dictionary. StartMatch either reuses the loaded track or requests a load that later
 * resumes through OnTrackLoaded. PrepareRace equips and places every racer, asks the GUI for its
 * components and starts a preview camera flight. When that flight ends, or cannot start, the race
 * camera is set and a countdown object calls OnRaceStart, which records StartTime and unlocks
 * control. EndMatch tears the countdown and subscriptions down and hands every racer to an AI, and
 * UpdateStats writes per-track counters keyed by tier, track and direction.
 */
using LORVOLIA.GameIndependent.Shared.DebugLog;
using LORVOLIA.GameIndependent.Shared.EventSystem;
using LORVOLIA.GameIndependent.Shared.Utility;
using QRCModuleInterface.Ai;
using QRCModuleInterface.Racer;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace QRCModuleInterface
{
    /// <summary>
    /// Base class for single-player race-like game modes. Defines
    /// the general setup common to all single player race modes.
    /// </summary>
    public abstract class ARace : AGameMode
    {
        /// <summary>
        /// Both are passed to the track in SetupTrack, and tier also begins every stats key in
        /// UpdateStats.
        /// </summary>
        protected int padConfig;
        protected int tier;
        /// <summary>
        /// When true, SetupRaceAi gives each AI only the user's racer as an enemy instead of every
        /// other player.
        /// </summary>
        protected bool alliedNpcs;

        /// <summary>
        /// Holds the one countdown object; SetupCountdown and EndMatch destroy it so no older
        /// StartSignalBehaviour can still fire Go.
        /// </summary>
        private GameObject countdownGo;

        /// <summary>
        /// The track direction to be used ("backward" or "forward").
        /// </summary>
        public TrackDirection Direction { get; protected set; }

        /// <summary>
        /// The number of laps the players will race.
        /// </summary>
        public int LapCount { get; protected set; }

        /// <summary>
        /// The time the race started, or -1 if it has not yet been started.
        /// </summary>
        public float StartTime { get; protected set; }

        /// <summary>
        /// The current race time, in seconds.
        /// </summary>
        public float RaceTime { get { return StartTime < 0 ? 0 : Time.time - StartTime; } }

        /// <summary>
        /// [0, 1, 3] The times a player can respawn during the race ("infinite" for <see cref="F:int.MaxValue"/>).
        /// </summary>
        public int PlayerRespawnLimit { get; private set; }

        /// <summary>
        /// The times a non-player racer can respawn during the race, or -1 if not set.
        /// </summary>
        public int NpcRespawnLimit { get; private set; }

        /// <summary>
        /// GUI template IDs: SetupGui puts some into its request table, and SetupGuiController
        /// matches templateId against others to attach controllers.
        /// </summary>
        public readonly int RacerLapsGuiID = 152003;
        public readonly int RacerTotalTimeGuiID = 152007;
        public readonly int RacerFullTimesGuiID = 152008;
        public readonly int RacerStatsGuiID = 152006;
        public readonly int RacerPickupsGuiID = 152004;
        public readonly int MatchEventsGuiID = 152001;
        public readonly int NametagsGuiID = 152002;
        public readonly int RacerPlacementsGuiID = 152005;
        public readonly int RacerRespawnLimitGuiID = 152019;
        public readonly int TimeLimitGuiID = 153017;
        public readonly int BufferCounterGuiID = 153018;
        public readonly int CountdownGuiID = 152020;
        public readonly int BossEnergyGuiID = 152014;

        /// <summary>
        /// Tier, PadConfig, Laps and Direction must be present and of the cast types. Optional keys
        /// default to -1 or false. For example, info without RespawnLimit gives -1, so SetupGui
        /// never requests the respawn-limit widget.
        /// </summary>
        public ARace(IGameModeUtilities gameModeManager, IDictionary<string, object> info) : base(gameModeManager, info)
        {
            DebugLog.Info("creating " + GetType() + " match");
            tier = (int)info["Tier"];
            padConfig = (int)info["PadConfig"];
            LapCount = (int)info["Laps"];
            Direction = (TrackDirection)info["Direction"];
            PlayerRespawnLimit = info.ContainsKey("RespawnLimit") ? (int)info["RespawnLimit"] : -1;
            NpcRespawnLimit = info.ContainsKey("NpcRespawnLimit") ? (int)info["NpcRespawnLimit"] : -1;
            alliedNpcs = info.ContainsKey("AlliedNpcs") && (bool)info["AlliedNpcs"];
            HideRanking = info.ContainsKey("HideRanking") && (bool)info["HideRanking"];
        }

        /// <summary>
        /// StartTime goes back to -1 so RaceTime reads 0 until the countdown fires. A matching
        /// loaded track is prepared at once; otherwise the track is cleared and loaded, and
        /// preparation continues in OnTrackLoaded. True is returned even while the load is still
        /// pending.
        /// </summary>
        public override bool StartMatch()
        {
            if (base.StartMatch())
            {
                StartTime = -1;

                if (track != null && track.ID == trackId)
                {
                    PrepareRace();
                }
                else
                {
                    track = null;
                    utilities.LoadTrack(trackId);
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// SetupTrack runs before PrepareRace so trigger pads and layers match the direction before
        /// SetupRaceAi reads track.TriggerPads. A reused track in StartMatch skips this step.
        /// </summary>
        public override void OnTrackLoaded(ITrack track)
        {
            base.OnTrackLoaded(track);
            SetupTrack();
            PrepareRace();
        }

        /// <summary>
        /// Prepares the race so it can be started when all players
        /// are ready (eg. after a camera fart, to rebuffer... etc).
        /// </summary>
        protected virtual void PrepareRace()
        {
            // Racers are activated before positioning because SetPlayersToStartPositions skips any
            // player whose Racer is null.
            foreach (IPlayer player in Players)
            {
                ActivateRacer(player);
            }
            SetPlayersToStartPositions();
            SetupGui();
            SetupPreviewCamera();
        }

        private void SetPlayersToStartPositions()
        {
            for (int i = 0; i < Players.Count; i++)
            {
                if (Players[i].Racer != null)
                {
                    // Spawn positions are one-based, so the player at index 0 uses position 1.
                    Transform spawn = GetSpawnPoint(i + 1);
                    Players[i].Racer.MoveTo(spawn.position, spawn.rotation);
                }
            }
        }

        /// <summary>
        /// Starts the countdown for the race.
        /// </summary>
        protected virtual void StartCountdown()
        {
            // A delay of 4 seconds exceeds the three 1-second steps set in SetupCountdown, which
            // total 3, as SetupCountdown's delay parameter requires.
            SetupCountdown(4);
        }

        /// <summary>
        /// Creates a new countdown to start the race with a delay (in seconds).
        /// </summary>
        /// <param name="delay">The delay in seconds, must be greater than the total
        /// countdown delay (ie. the sum of all delays in the <see cref="P:StartSignalBehaviour.countdownDelays"/>).</param>
        protected void SetupCountdown(float delay)
        {
            // A repeated setup replaces the earlier countdown instead of running two.
            if (countdownGo != null)
            {
                Object.Destroy(countdownGo);
            }

            countdownGo = new GameObject("RacePreparation");
            StartSignalBehaviour startSignal = countdownGo.AddComponent<StartSignalBehaviour>();
            startSignal.countdownDelays = new float[] { 1f, 1f, 1f };
            // The handler is attached before the countdown is scheduled, so Go cannot be raised
            // unobserved.
            startSignal.Go += OnRaceStart;
            // The target is an absolute time: Time.time plus the delay.
            startSignal.SetupCountdownFor(Time.time + delay, false, utilities.GetGameEventDispatcher());
        }

        /// <summary>
        /// Builds a two-digit, direction-suffixed object name. For example, position 3 backward
        /// gives "SpawnPoint03_B", and position 12 forward gives "SpawnPoint12_F". A scene object
        /// with exactly that name must exist.
        /// </summary>
        protected virtual Transform GetSpawnPoint(int position)
        {
            string name = "SpawnPoint";
            if (position < 10)
            {
                name += "0" + position;
            }
            else
            {
                name += position;
            }

            if (Direction == TrackDirection.BACKWARD)
            {
                name += "_B";
            }
            else
            {
                name += "_F";
            }

            GameObject go = GameObject.Find(name);
            return go.transform;
        }

        /// <summary>
        /// Send a custom hashtable to the racer GUI for activating certain elements.
        /// </summary>
        protected virtual void SetupGui()
        {
            // Match events and racer stats are always requested.
            Hashtable reqComponentIDs = new Hashtable();
            reqComponentIDs.Add(MatchEventsGuiID, true);
            reqComponentIDs.Add(RacerStatsGuiID, true);

            // The respawn-limit widget is requested only when a limit was configured, since -1
            // means none.
            if (PlayerRespawnLimit > -1) reqComponentIDs.Add(RacerRespawnLimitGuiID, true);

            utilities.GetGUIEventDispatcher()
                .TriggerEvent(this, GUIEventDispatcher.EventType.SETUP_GAMEMODE_GUI,
                    new ActionEventArgs(reqComponentIDs));
        }

        /// <summary>
        /// The base runs first. The respawn controller is added only if missing, while the
        /// time-limit and buffer-counter components are added on every call.
        /// </summary>
        public override void SetupGuiController(int templateId, GameObject go, IGuiHelper guiHelper)
        {
            base.SetupGuiController(templateId, go, guiHelper);
            if (templateId == RacerRespawnLimitGuiID)
            {
                go.AddComponentIfNotAttached<RespawnLimitGuiController>();
            }
            else if (templateId == TimeLimitGuiID)
            {
                go.AddComponent<TimeLimitGui>();
            }
            else if (templateId == BufferCounterGuiID)
            {
                go.AddComponent<BuffCounterGui>();
            }
        }

        protected void SendToggleRacerGui(bool visible)
        {
            Hashtable data = new Hashtable();
            data.Add("RacerGUIVisible", visible);
            utilities.GetGUIEventDispatcher()
                .TriggerEvent(this, GUIEventDispatcher.EventType.TOGGLE_RACER_GUI_DISPLAY,
                    new ActionEventArgs(data));
        }

        /// <summary>
        /// Only the user's RacerTimer is subscribed to this, in ActivateRacer, so warnings reflect
        /// only the user's racer.
        /// </summary>
        private void HandleWrongDirectionChanged(IRacerBase sender, bool wrongDir)
        {
            Hashtable data = new Hashtable();
            data.Add("State", wrongDir);
            utilities.GetGUIEventDispatcher()
                .TriggerEvent(this, GUIEventDispatcher.EventType.TOGGLE_WRONG_DIR_WARNING,
                    new ActionEventArgs(data));
        }

        /// <summary>
        /// Adjust some track layer settings
        /// </summary>
        private void SetupTrack()
        {
            // Objects on the layer of the chosen direction are enabled and the opposite layer's
            // objects are disabled.
            Debug.Log("setting up track for " + Direction);
            track.SetupTriggerPads(tier, Direction);
            track.SetPickupConfiguration(tier, padConfig);
            LORVOLIAGameObject.SetObjectsInLayerEnabled(LayerMask.NameToLayer("TrackForward"), Direction == TrackDirection.FORWARD);
            LORVOLIAGameObject.SetObjectsInLayerEnabled(LayerMask.NameToLayer("TrackBackward"), Direction == TrackDirection.BACKWARD);
        }

        /// <summary>
        /// The racer GUI stays hidden during the flight. The end event is subscribed before the
        /// flight is triggered so its end cannot be missed. Any exception, such as a missing marker
        /// object, falls back to the race camera and countdown at once, so the race still starts.
        /// </summary>
        protected virtual void SetupPreviewCamera()
        {
            SendToggleRacerGui(false);
            Vector3 fartStartPos = Vector3.zero, fartEndPos = Vector3.zero;
            try
            {
                if (Direction == TrackDirection.BACKWARD)
                {
                    fartStartPos = GameObject.Find("CameraFartStart_Backward").transform.position;
                    fartEndPos = GameObject.Find("CameraFartEnd_Backward").transform.position;
                }
                else
                {
                    fartStartPos = GameObject.Find("CameraFartStart_Forward").transform.position;
                    fartEndPos = GameObject.Find("CameraFartEnd_Forward").transform.position;
                }

                utilities.GetGameEventDispatcher()
                    .SubscribeBroadcast(GameEventDispatcher.EventType.CAMERA_FAHRT_ENDED, HandleCameraFartEnded);
                Hashtable data = new Hashtable();
                data.Add("StartPos", fartStartPos);
                data.Add("EndPos", fartEndPos);
                data.Add("NumPlayers", Players.Count);
                utilities.GetGameEventDispatcher()
                    .TriggerEvent(this, GameEventDispatcher.EventType.START_CAMERA_FAHRT, new ActionEventArgs(data));
            }
            catch
            {
                Debug.LogError("Could not start camera fahrt");
                SetupRaceCamera();
                StartCountdown();
            }
        }

        /// <summary>
        /// The handler unsubscribes itself so a later flight end cannot start a second countdown.
        /// </summary>
        private void HandleCameraFartEnded(object sender, ActionEventArgs args)
        {
            utilities.GetGameEventDispatcher()
                .UnsubscribeBroadcast(GameEventDispatcher.EventType.CAMERA_FAHRT_ENDED, HandleCameraFartEnded);
            SetupRaceCamera();
            StartCountdown();
        }

        /// <summary>
        /// Switches to follow mode and shows the racer GUI. The camera target is set only when a
        /// user player exists.
        /// </summary>
        protected virtual void SetupRaceCamera()
        {
            Hashtable data = new Hashtable();
            data.Add("CameraMode", CameraModes.FOLLOW);
            utilities.GetGameEventDispatcher()
                .TriggerEvent(this, GameEventDispatcher.EventType.CAMERA_MODE_CHANGE, new ActionEventArgs(data));

            SendToggleRacerGui(true);

            IPlayer player = GetUserPlayer();
            if (player != null)
            {
                data = new Hashtable();
                data.Add("Target", player.Racer.UnityObject.transform);
                utilities.GetGameEventDispatcher()
                    .TriggerEvent(this, GameEventDispatcher.EventType.SET_CAMERA_TARGET, new ActionEventArgs(data));
            }
        }

        /// <summary>
        /// StartTime is set before racers are unlocked, so RaceTime counts from the Go signal.
        /// </summary>
        protected virtual void OnRaceStart()
        {
            StartTime = Time.time;
            foreach (IPlayer player in Players)
            {
                StartRacer(player);
            }
        }

        /// <summary>
        /// Removes the flight-end subscription so the handler cannot fire after the track is left.
        /// </summary>
        public override void OnLeavingTrack()
        {
            base.OnLeavingTrack();
            utilities.GetGameEventDispatcher()
                .UnsubscribeBroadcast(GameEventDispatcher.EventType.CAMERA_FAHRT_ENDED, HandleCameraFartEnded);
        }

        /// <summary>
        /// Only the user player's finish ends the match; other racers finishing are ignored here.
        /// </summary>
        public virtual void RaceFinishedByPlayer(IPlayer player, bool prematurely)
        {
            if (player == GetUserPlayer())
            {
                HasFinished = true;
                EndMatch();
            }
        }

        /// <summary>
        /// Cleanup runs only when the base accepted the end. It triggers START_CAMERA_FAHRT with
        /// NumPlayers 0 and stops every racer whose Unity object still exists.
        /// </summary>
        public override bool EndMatch()
        {
            bool success = base.EndMatch();
            if (success)
            {
                if (countdownGo != null)
                {
                    Object.Destroy(countdownGo);
                }
                utilities.GetGameEventDispatcher()
                    .UnsubscribeBroadcast(GameEventDispatcher.EventType.CAMERA_FAHRT_ENDED, HandleCameraFartEnded);

                Hashtable data = new Hashtable();
                data.Add("NumPlayers", 0);
                utilities.GetGameEventDispatcher()
                    .TriggerEvent(this, GameEventDispatcher.EventType.START_CAMERA_FAHRT, new ActionEventArgs(data));

                foreach (IPlayer player in Players)
                {
                    if (player.Racer.UnityObject == null) continue;
                    StopRacer(player);
                }
            }
            return success;
        }

        protected virtual void StartRacer(IPlayer player)
        {
            player.UnlockControl();
        }

        /// <summary>
        /// Each external weapon gets a WeaponBlockModifier with -1f. AddAi reuses or creates a
        /// BasicAi, and the autopilot is set up only when that AI is not already Working, which
        /// covers the user's racer.
        /// </summary>
        protected virtual void StopRacer(IPlayer player)
        {
            foreach (IRacerWeapon weapon in player.Racer.ExternalWeapons)
            {
                WeaponBlockModifier block = new WeaponBlockModifier(weapon, -1f);
                player.Racer.ExternalModifiers.Add(block);
            }

            RaceAi ai = AddAi(player);
            if (!ai.Working) utilities.SetupAutopilot(player.Racer, ai, 300000);
        }

        /// <summary>
        /// Control stays locked until StartRacer. The checkpoint recorder starts from the last
        /// checkpoint for the chosen direction, and the timer counts LapCount laps. The user's
        /// timer drives the wrong-direction warning, and every other player gets an AI. Both
        /// respawn behaviours are attached to all racers.
        /// </summary>
        protected override void ActivateRacer(IPlayer player)
        {
            base.ActivateRacer(player);

            player.LockControl();
            player.Racer.SetupDirection(Direction);
            player.Racer.CheckpointRecorder.Init(track.GetCheckointManager().Last(Direction));

            RacerTimer timer = player.Racer.UnityObject.AddComponent<RacerTimer>();
            timer.Init(this, player.Racer, player.Racer.CheckpointRecorder, LapCount, Direction);

            if (player.Equals(GetUserPlayer()))
            {
                timer.WrongDirectionChanged += HandleWrongDirectionChanged;
            }
            else
            {
                AddAi(player);
            }

            TrackShellHitRespawnBehaviour respawn = player.Racer.UnityObject.AddComponent<TrackShellHitRespawnBehaviour>();
            respawn.Init(player.Racer, Direction);

            RacerWrongCpRespawnBehaviour shieldRespawn = player.Racer.UnityObject.AddComponent<RacerWrongCpRespawnBehaviour>();
            shieldRespawn.Init(player.Racer, timer);
        }

        /// <summary>
        /// The racer is respawned at the origin, and the components that ActivateRacer and AddAi
        /// attached are removed before the base deactivates the player.
        /// </summary>
        protected override void DeactivateRacer(IPlayer player)
        {
            IRacerBase racer = player.Racer;
            if (racer != null)
            {
                racer.Respawn(Vector3.zero, Quaternion.identity, true, 0);
                this.RemoveComponentSafe<RacerTimer>(racer);
                this.RemoveComponentSafe<TrackShellHitRespawnBehaviour>(racer);
                this.RemoveComponentSafe<RacerWrongCpRespawnBehaviour>(racer);
                this.RemoveComponentSafe<BasicAi>(racer);
            }

            base.DeactivateRacer(player);
        }

        /// <summary>
        /// An existing BasicAi is reused, so calls from both ActivateRacer and StopRacer never
        /// stack components; it is reconfigured on each call.
        /// </summary>
        protected virtual RaceAi AddAi(IPlayer player)
        {
            BasicAi ai = player.Racer.UnityObject.GetComponent<BasicAi>();
            if (ai == null)
            {
                ai = player.Racer.UnityObject.AddComponent<BasicAi>();
            }
            SetupRaceAi(player, ai);
            return ai;
        }

        protected void SetupRaceAi(IPlayer player, RaceAi ai)
        {
            ai.SetTrackDirection(Direction);
            // Trigger pads are split by interface into booster, energy and pickup targets.
            ai.SetBoosterTriggers(track.TriggerPads.Where(pad => pad is ISpeedboostTrigger).Select(pad => pad.UnityObject));
            ai.SetEnergyTriggers(track.TriggerPads.Where(pad => pad is IPitTrigger).Select(pad => pad.UnityObject));
            ai.SetPickupTriggers(track.TriggerPads.Where(pad => pad is IPickupTrigger).Select(pad => pad.UnityObject));

            // Without allies, every other player is an enemy; with four players, each AI gets
            // three enemies.
            if (!alliedNpcs)
            {
                ai.SetEnemyRacers(Players.Where(p => p != player)
                    .Select(p => p.Racer).ToList());
            }
            else
            {
                ai.SetEnemyRacers(new List<IRacerBase> { GetUserPlayer().Racer });
            }
        }

        /// <summary>
        /// Determines if the player finished the race in the top3
        /// </summary>
        /// <returns></returns>
        protected virtual bool IsPlayerTop3()
        {
            return false;
        }

        /// <summary>
        /// Override this to record general mission statistics.
        /// </summary>
        protected override void UpdateStats(StatsUpdater updater)
        {
            // For example, tier 2, track 5 and FORWARD give the prefix "2:5:FORWARD:".
            string prefix = tier.ToString() + ":" + trackId.ToString() + ":" + Direction + ":";
            updater.UpdateStatsValue("track", prefix + "count", 1, StatsUpdater.StatsUpdateMode.Add);
            updater.UpdateStatsValue("track", prefix + "time", GetModeTime(), StatsUpdater.StatsUpdateMode.Add);
            if (IsPlayerTop3())
                updater.UpdateStatsValue("track", prefix + "top3", 1, StatsUpdater.StatsUpdateMode.Add);

            IRacerBase racer = GetUserPlayer().Racer;
            updater.UpdateStatsValue("racerCounts", racer.ShipInfo.BodyID.ToString(), 1, StatsUpdater.StatsUpdateMode.Add);

            CountingRacerDeathRespawnBehaviour deathRespawn = racer.UnityObject.GetComponent<CountingRacerDeathRespawnBehaviour>();
            if (deathRespawn != null)
            {
                updater.UpdateStatsValue("track", prefix + "kills", deathRespawn.Kills, StatsUpdater.StatsUpdateMode.Add);
                updater.UpdateStatsValue("track", prefix + "deaths", deathRespawn.Deaths, StatsUpdater.StatsUpdateMode.Add);
                updater.UpdateStatsValue("track", prefix + "damage", deathRespawn.DamageDealt, StatsUpdater.StatsUpdateMode.Add);
            }

            RacerTimer racerTimer = racer.UnityObject.GetComponent<RacerTimer>();
            if (racerTimer != null)
            {
                double bestLap = racerTimer.BestLapTime;
                DebugLog.Info("Best lap this time: " + bestLap);
                // Min mode keeps the lowest lap time. Only when the update reports a change,
                // treated here as a record, is the ship body ID stored. A zero or negative lap is
                // skipped.
                if (bestLap > 0 && updater.UpdateStatsValue("track", prefix + "bestLap", bestLap, StatsUpdater.StatsUpdateMode.Min))
                {
                    DebugLog.Info("A new record!");
                    updater.UpdateStatsValue("track", prefix + "bestLapRacer", GetUserPlayer().Racer.ShipInfo.BodyID, StatsUpdater.StatsUpdateMode.Set);
                }
            }
            else
            {
                DebugLog.Info("Racer has no RacerTimer, not recording best lap");
            }

            // The base runs last, after the track-specific values are written.
            base.UpdateStats(updater);
        }
    }
}
