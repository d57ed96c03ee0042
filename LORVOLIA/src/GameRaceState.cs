using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using LORVOLIA.GameIndependent.Shared.Assets;
using LORVOLIA.GameIndependent.Shared.DataMapping;
using LORVOLIA.GameIndependent.Shared.DebugLog;
using LORVOLIA.GameIndependent.Shared.EventSystem;
using LORVOLIA.GameIndependent.Shared.StateMachine;
using LORVOLIA.GameIndependent.Shared.Utility;
using QRCModuleInterface;
using QRCModuleInterface.Ai;
using QRCModuleInterface.Ai.BehaviourData;
using QRCModuleInterface.Racer;
using UnityEngine;

/// <summary>
/// GameState of the race. The Track is loaded and the GameMode set up and started.
/// Race GUI and race results are shown.
/// </summary>
public class GameRaceState : AbstractWindowLoadingGUIState, IGameModeUtilities {

    //Parameters received from init
    private bool devMode = false;
    private AGameModeMeta metaInf;
    private IDictionary<string, object> matchInfo;
    private IDictionary<string, IShipConfigInfo> pendingPlayers;

    //Stuff created here
    private AGameMode matchMode;
    private MatchServices matchServices;
    private Tracks_DataMap trackDataMap;
    private int trackId;
    private GameRaceGuiSystem raceGuiSystem;

    private Hashtable careerData;
    private float prevTimeScale = 1f;
    private bool[] prevInputStates = new bool[0];

    public GameRaceState() : base("GameRaceState") {
        raceGuiSystem = new GameRaceGuiSystem(this);
    }

    private MatchServices CreateMatchServices() {
        // Any previous services object is destroyed first so that only one MatchServices object
        // exists at a time; a restart calls this again through StartRace.
        if (matchServices != null) DestroyMatchServices();
        GameObject serviceObject = new GameObject("MatchServices");
        matchServices = serviceObject.AddComponent<MatchServices>();  // Make a coroutine behaviour so we can start  the game mode
        // Kept across scene loads so coroutines started for the match are not stopped when the
        // track scene replaces the current one.
        DontDestroyOnLoad(serviceObject);
        return matchServices;
    }

    private void DestroyMatchServices() {
        if (matchServices != null) {
            Destroy(matchServices.gameObject);
            matchServices = null;
        }
    }

    #region State Handling
    /// <summary>
    /// Standard state Activate method
    /// </summary>
    protected override void OnActivate() {
        DebugLog.Info("Entering GameRaceState");

        EventSystem.GameEvents.SubscribeBroadcast(GameEventDispatcher.EventType.LOAD_COMPLETED, OnTrackLoaded);
        EventSystem.GameEvents.SubscribeBroadcast(GameEventDispatcher.EventType.END_MATCH, OnMatchEnd);
        EventSystem.GameEvents.SubscribeBroadcast(GameEventDispatcher.EventType.RESTART_MATCH, OnRestartMatch);
        EventSystem.GameEvents.SubscribeBroadcast(GameEventDispatcher.EventType.END_GAME_MODE, OnEndGameMode);
        EventSystem.GameEvents.SubscribeBroadcast(GameEventDispatcher.EventType.MATCH_PAUSE_CHANGED, OnMatchPause);
    }

    /// <summary>
    /// Standard state deactivate method
    /// </summary>
    protected override void OnDeactivate() {
        raceGuiSystem.Disable();

        EventSystem.GameEvents.UnsubscribeBroadcast(GameEventDispatcher.EventType.LOAD_COMPLETED, OnTrackLoaded);
        EventSystem.GameEvents.UnsubscribeBroadcast(GameEventDispatcher.EventType.END_MATCH, OnMatchEnd);
        EventSystem.GameEvents.UnsubscribeBroadcast(GameEventDispatcher.EventType.RESTART_MATCH, OnRestartMatch);
        EventSystem.GameEvents.UnsubscribeBroadcast(GameEventDispatcher.EventType.END_GAME_MODE, OnEndGameMode);
        EventSystem.GameEvents.UnsubscribeBroadcast(GameEventDispatcher.EventType.MATCH_PAUSE_CHANGED, OnMatchPause);
    }

    /// <summary>
    /// Standard state enter method. Creates the Match.
    /// </summary>
    /// <param name="details">parameters GameMetaInfo and GameMatchInfo</param>
    protected override void OnEnter(Hashtable details) {
        // Only a boxed true under "DEV" turns on dev mode; a missing table or key leaves it off.
        // Any other value type under "DEV" throws an invalid cast here, before the try block.
        devMode = details != null && details.ContainsKey("DEV") && (bool)details["DEV"] == true;

        try {
            if(devMode) {
                careerData = null;
            } else {
                // Outside dev mode the "CareerData" key must exist in the table; a missing key or
                // a null table throws, which the catch turns into leaving the game mode.
                careerData = details["CareerData"] as Hashtable;
            }
            AGameModeMeta newMetaInf = (AGameModeMeta) details["GMMetaInf"];
            IDictionary<string, object> eventInfo = (IDictionary<string, object>) details["GMMatchInfo"];

            // Pending players are always passed as null here, so CreateMatch never reaches its
            // unsupported pending-player branch from this path.
            SetGameModeData(newMetaInf, eventInfo, null);
            CreateMatch();
        } 
        catch (Exception e) {
            DebugLog.Error("Cannot start game mode, no or wrong meta or matchinfo! " + e.Message + "\n" + e.StackTrace);
            LeaveGameMode();
        }
    }

    /// <summary>
    /// Creates the match with meta and match info. When all players are set up, OnAllPlayersCreated is invoked
    /// </summary>
    private void CreateMatch() {
        if (metaInf != null && matchInfo != null) {
            // pending players are not supported
            if (pendingPlayers != null && pendingPlayers.Count > 0) {
                throw new NotImplementedException("TODO");
            } else {
                // if there are no pending players, just immediately invoke OnAllPlayersCreated
                OnAllPlayersCreated();
            }
        } else {
            DebugLog.Error("Can't load Level because game mode info is not available.");
        }
    }

    /// <summary>
    /// Ends the match, clears the asset pools, destroys the AI racers and the match services and detaches the camera.
    /// </summary>
    protected override void OnLeave() {
        if (matchMode != null) {
            matchMode.EndMatch();
            matchMode.OnLeavingTrack();
            
            // Destroy asset pools
            GetAssetPoolFarm().Clear();
            
            // Gamemode currently does not owns every race-created object right now.
            // It cannot decide a rejoin of a player, so we leave it destroy's the AI ships.
            foreach (IPlayer player in matchMode.Players) {
                // Only non-user players are destroyed here; the user's racer is handed on to the
                // next state by LeaveGameMode, which destroys it itself.
                if (!player.Equals(matchMode.GetUserPlayer())) {    // AI case. Destroy race object.
                    if (player.Racer != null && player.Racer.UnityObject != null) {
                        Destroy(player.Racer.UnityObject);
                    }
                }
            }
        }
        matchMode = null;
        // Resets a pause that set the time scale to 0, so the next state does not start frozen.
        Time.timeScale = 1;
        
        DestroyMatchServices();
        
        // Detach the camera
        if(Camera.mainCamera != null) {
            Camera.mainCamera.transform.parent = null;
        }
    }

    protected override void DoDuringState() {
        if (matchMode != null) {
            matchMode.Update();
        }
        if (raceGuiSystem != null) {
            raceGuiSystem.Update();
        }
    }

    /// <summary>
    /// Set up game mode data for next activation of this state 
    /// </summary>
    /// <param name="metaInf"></param>
    /// <param name="matchInfo"></param>
    /// <param name="pendingPlayers"></param>
    private void SetGameModeData(AGameModeMeta metaInf, IDictionary<string, object> matchInfo, IDictionary<string, IShipConfigInfo> pendingPlayers) {
        // Data may only change while the state is inactive; OnEnter calls this before the state
        // counts as active, and once it is active the call is only logged and ignored.
        if (!IsActive) {
            this.metaInf = metaInf;
            this.matchInfo = matchInfo;
            this.pendingPlayers = pendingPlayers;
        } else {
            DebugLog.Error("GameMode data can only be set when the race state is not active. Set data first and then enter race state");
        }
    }

    /// <summary>
    /// After the players are setup, this method is used to create the gamemode, and start the match.
    /// </summary>
    private void OnAllPlayersCreated() {
        Debug.Log("Trying to create GameMode from Meta '" + metaInf + "'. Parameters are:");
        foreach(string key in matchInfo.Keys) {
            Debug.Log(key+": "+matchInfo[key]);
        }
        // Create a gamemode instance from the meta and info
        matchMode = metaInf.CreateGameModeInstance(this, matchInfo);

        Debug.Log("Successfully created GameMode '" + matchMode + "'.");

        // inform the GUI system which ship should use the cockpit, this also takes care of possible late updates to the ship upgrades
        raceGuiSystem.Observe(matchMode, matchMode.Players[0]);
        
        // Start match
        StartRace();
    }
    #endregion

    #region Data Methods

    /// <summary>
    /// Helper method to get a data object from the datamap
    /// </summary>
    /// <typeparam name="T">The type of the object which should be returned</typeparam>
    /// <param name="templateId">the templateId of the datamapped object</param>
    /// <param name="entry">the name of the property which should be  returned</param>
    /// <returns>the value specified by templateId, entry and T</returns>
    public T GetFromDatamap<T>(int templateId, string entry) {
        try {
            // A missing mapping, a wrong type or a failed conversion all end in the catch, and the
            // caller gets default(T). A key that is absent returns default(T) without any log.
            IDataMap dataAsset = DataMapping.Instance.GetAssetDataMappingForID(templateId);
            if (dataAsset.Data.ContainsKey(entry)) {
                return (T)dataAsset.Data[entry].ConvertTo(typeof(T));
            }
        }
        catch (Exception) {
            Debug.LogError("Tried to get datamap property of type " + typeof(T) + " keyed under " + entry +
                           " with TID " + templateId + ". Guess what does not exist.");
        }
        return default(T);
    }
    #endregion

    #region IGameModeUtilities methods
    public void LoadTrack(int trackId) {
        this.trackId = trackId;

        string trackName = null;
        trackDataMap = DataMapping.Instance.GetAssetDataMappingForID(trackId) as Tracks_DataMap;
        if(trackDataMap != null) {
            trackName = trackDataMap.GetObjectName();
        }
        if (!string.IsNullOrEmpty(trackName)) {
            raceGuiSystem.Disable();
            SessionLogRequest.LogEvent(SessionLogRequest.EventType.INFO, "START LOADING SCENE " + trackName);
            // -1 means no event is sent before loading; LOAD_COMPLETED after loading runs
            // OnTrackLoaded, which finishes the race setup.
            Game.Instance.Levelloader.EventTypeToTriggerBeforeLoad = -1;
            Game.Instance.Levelloader.EventTypeToTriggerAfterLoad = (int)GameEventDispatcher.EventType.LOAD_COMPLETED;
            Game.Instance.Levelloader.StartLoadScene("Track_Loading", trackName, true, false);
        } else {
            DebugLog.Error("Can't load Level, empty track name.");
        }
    }

    public GameEventDispatcher GetGameEventDispatcher() {
        return Game.Instance.CentralDispatcher.GameEventDispatcher;
    }

    public GUIEventDispatcher GetGUIEventDispatcher() {
        return Game.Instance.CentralDispatcher.GuiEventDispatcher;
    }

    public IAssetPoolFarm<AssetControlledGameObject> GetAssetPoolFarm() {
        return AssetPoolManager.AssetPoolFarm;
    }

    public bool SetupAutopilot(IRacerBase rBase, AAutopilot pilot, int templateId) {
        AITypes_DataMap dm = DataMapping.Instance.GetAssetDataMappingForID(templateId) as AITypes_DataMap;
        if (dm != null) {
            AiType aiType = new AiType(templateId, dm.GetBoostBehaviour(), dm.GetDefensiveBehaviour(), dm.GetEnergyBehaviour(),
                                       dm.GetOffensiveBehaviour(), dm.GetPathfindingBehaviour(), dm.GetPickupBehaviour());

            pilot.Init(rBase, aiType, FuzzySteeringFactory.INSTANCE);

            // The racer object must carry a RacerInputs component, or this line throws on null
            // after the pilot has already been set up.
            var ai = rBase.UnityObject.GetComponent<RacerInputs>();
            ai.InputAdapter = pilot;
            pilot.TurnOn();

            return true;
        } else {
            Debug.LogWarning("No AI datamap found for id " + templateId);
        }
        return false;
    }

    public void RunLater(Action callback, float waitSeconds, bool persistent)
    {
        // Persistent work runs on Game.Instance and lives past the match. Non-persistent work runs
        // on MatchServices and stops when those services are destroyed at match end, restart or
        // leave.
        if (persistent) {
            Game.Instance.RunLater(callback, waitSeconds);
        } else if (matchServices != null) {
            matchServices.RunLater(callback, waitSeconds);
        } else {
            Debug.LogError("Non-persistent coroutine should be started but there is no active GameMode match!");
        }
    }

    public void StartCoroutine(IEnumerator coroutine, bool persistent) {
        if (persistent) {
            Game.Instance.StartCoroutine(coroutine);
        } else if (matchServices != null) {
            matchServices.StartCoroutine(coroutine);
        } else {
            Debug.LogError("Non-persistent coroutine should be started but there is no active GameMode match!");
        }
    }
    public void CreatePickupPool(int id, int capacity) {
        AssetPoolManager.CreatePickupPool(id, capacity);
    }

    public IPickup CreatePickup(int id, int tier) {
        return PickupGenerator.GetItem(id, tier);
    }
    #endregion

    #region Normal event handling
    private void OnTrackLoaded(object sender, ActionEventArgs args) {
        SessionLogRequest.LogEventSuccess(SessionLogRequest.EventType.INFO, "FINISH LOADING SCENE");
        foreach(IPlayer player in matchMode.Players) {
            AssetPoolManager.SetupRacerProjectilePool(player.Racer);
        }

        // setup all additional pickup pools requested by the gamemode
        foreach(KeyValuePair<int, int> pickupId in matchMode.GetAdditionalPickupPools()) {
            Pickups_DataMap pickup = DataMapping.Instance.GetAssetDataMappingForID(pickupId.Key) as Pickups_DataMap;
            if(pickup != null) {
                // The tier defaults to 1 when match info gives none. It must be stored as a boxed
                // int, or the cast throws.
                int tier = matchInfo.ContainsKey("Tier") ? (int) matchInfo["Tier"] : 1;
                // The pool is sized from the shot delay, the lifetime and a worst-case number of
                // shooters, so that spawning never runs out of instances.
                int bufferSize = WeaponCreator.CalculatePoolSize(
                    WeaponCreator.Cadence2Delay(AbstractPickup.GetPickupShotFrequencyForTier(pickup, tier)),
                    AbstractPickup.GetPickupLifeTimeForTier(pickup, tier),
                    99,     //More like a worst-case-guess. Might jump between >44< and 99!
                    pickupId.Value);

                AssetPoolManager.CreatePickupPool(pickupId.Key, bufferSize);
            }
        }

        // setup options menu
        Hashtable data = new Hashtable();
        var states = GUIOptionsRaceState.CreateStateStructure();
        data.Add("States", states);
        EventSystem.Popups.TriggerEvent(this, GUIPopupEventDispatcher.EventType.SETUP_OPTIONS_POPUP, new ActionEventArgs(data));

        #region Race GUI and cockpit
        // find and setup race GUI
        FindWindow(raceGuiSystem.ONTRACK_GUI);
        FindWindow(raceGuiSystem.RACERESULT_GUI);
        FindWindow(raceGuiSystem.RACERESULT_SMALL_GUI);
        FindWindow(raceGuiSystem.SAVING_GUI);
        
        raceGuiSystem.Enable();
        #endregion

        #region Track Setup

        ITrack track = SetupTrack(trackDataMap);
        // The map is only needed for this one setup; clearing it makes the next race load its
        // track data again.
        trackDataMap = null;

        // In forward directions, disable backward stuff, and vice versa. Both is fine if no direction is specified, since some effects have individual setting (like oil and wind)
        if(matchInfo.ContainsKey("Direction")) {
            TrackDirection dir = (TrackDirection) matchInfo["Direction"];
            if (dir == TrackDirection.BACKWARD) {
                LORVOLIAGameObject.SetObjectsInLayerEnabled(LayerMask.NameToLayer("TrackBackward"), false);
                LORVOLIAGameObject.SetObjectsInLayerEnabled(LayerMask.NameToLayer("TrackWallBackward"), false);
            } else {
                LORVOLIAGameObject.SetObjectsInLayerEnabled(LayerMask.NameToLayer("TrackForward"), false);
                LORVOLIAGameObject.SetObjectsInLayerEnabled(LayerMask.NameToLayer("TrackWallForward"), false);
            }
        }

        matchMode.OnTrackLoaded(track);

        foreach(IAchievementObserver achievementObserver in Game.Instance.ModuleManager.FoundAchievementObservers) {
            achievementObserver.Setup(matchMode);
        }
        #endregion

        // Ready for background music
        EventSystem.GameEvents.TriggerEvent(this, GameEventDispatcher.EventType.SET_RACE_BACKGROUND_MUSIC, new ActionEventArgs());
    }

    private void OnMatchPause(object sender, ActionEventArgs args) {
        if(matchMode != null && args.Data.ContainsKey("Enabled")) {
            bool enabled = (bool) args.Data["Enabled"];

            // Pausing only acts when not already paused, and resuming only when paused, so
            // repeated events cannot overwrite the saved time scale or input states.
            if(enabled && Time.timeScale > 0) {
                // pause game
                prevTimeScale = Time.timeScale;
                Time.timeScale = 0;
                
                // save and disable inputs
                prevInputStates = new bool[matchMode.Players.Count];
                for(int i = 0; i < prevInputStates.Length; ++i) {
                    var ri = matchMode.Players[i].Racer.UnityObject.GetComponent<RacerInputs>();
                    // The enabled flags are saved in player order so that resume can restore them
                    // by index. This assumes the player list does not change while paused.
                    prevInputStates[i] = ri != null ? ri.enabled : false;
                    if(ri != null) {
                        ri.enabled = false;
                    }
                }
            } else if(!enabled && Time.timeScale <= 0) {
                // resume game
                Time.timeScale = (prevTimeScale > 0) ? prevTimeScale : 1;
                
                // reactivate inputs (only if they were enabled in the first place)
                for(int i = 0; i < prevInputStates.Length; ++i) {
                    var ri = matchMode.Players[i].Racer.UnityObject.GetComponent<RacerInputs>();
                    if(ri != null) {
                        ri.enabled = prevInputStates[i];
                    }
                }
            }
        }
    }

    private void OnMatchEnd(object sender, ActionEventArgs args) {
        SessionLogRequest.LogEventSuccess(SessionLogRequest.EventType.INFO, "RACE GAME ENDED");

        // notify modules
        foreach(IAchievementObserver achievementObserver in Game.Instance.ModuleManager.FoundAchievementObservers) {
            achievementObserver.OnMatchEnd(args.Data);
        }
        
        // Non-persistent coroutines of the finished match stop here, before the results are shown.
        DestroyMatchServices();
        
        // The game mode must always set "HasFinished"; a missing key throws here.
        bool hasFinished = (bool)args.Data["HasFinished"];
        if(hasFinished && args.Data.ContainsKey("Results") && args.Data.ContainsKey("ResultsAnalysis")) {
            // this service is shared across all other GUIStates and resets it's visibility status to false, 
            // so it has to be reset while GameRaceState is blocking all other GUIStates
            MatchResult results = (MatchResult) args.Data["Results"];
            MatchResultAnalysis resultsAnalysis = (MatchResultAnalysis) args.Data["ResultsAnalysis"];
            RewardMedals rewardMedal = args.Data.ContainsKey("RewardMedal") ? (RewardMedals) args.Data["RewardMedal"] : RewardMedals.NONE;

            // Challenge progress is only recorded for career races; the three career entries are
            // assumed present, or a null reference follows.
            if(!devMode && careerData != null) {
                IChallenges_DataMap challenge = careerData["Challenge"] as IChallenges_DataMap;
                CampaignTier_DataMap currentTier = careerData["CampaignTier"] as CampaignTier_DataMap;
                Campaign_DataMap currentCampaign = careerData["Campaign"] as Campaign_DataMap;

                Hashtable newData = new Hashtable();
                newData["Campaign"] = currentCampaign.GetTemplateID();
                newData["Tier"] = currentTier.GetTemplateID();
                newData["Challenge"] = challenge.GetTemplateID();
                newData["Medal"] = (int) rewardMedal;
                newData["ResultAnalysis"] = resultsAnalysis;

                EventSystem.Profiles.TriggerEvent(this, ProfileEventDispatcher.EventType.COMPLETE_CHALLENGE, new ActionEventArgs(newData));
            }

            raceGuiSystem.ShowRaceResult(results, resultsAnalysis, metaInf);

            foreach(var kvp in results) {
                string debugPositionInfo = string.Empty;
                foreach(var obj in kvp.Value.Data) {
                    debugPositionInfo += ", " + obj;
                }
                Debug.Log("Place " + kvp.Key + ": " + kvp.Value.Player.Name + debugPositionInfo);
            }

            matchMode.UpdateStatsAndAchievements();
        } else {
            Debug.Log("Match ended but GameMode says it didn't finish. Probably cancelled race or GameMode forgot to set HasFinished flag.");
            raceGuiSystem.SetRacerGuiVisible(false);   
        }
        // The profile is saved whether the race finished or not.
        EventSystem.Profiles.TriggerEvent(this, ProfileEventDispatcher.EventType.SAVE);
    }

    private void OnRestartMatch(object sender, ActionEventArgs args) {
        RestartMatch();
    }

    private void OnEndGameMode(object sender, ActionEventArgs args) {
        LeaveGameMode();
    }

    public bool RestartMatch() {
        bool canRestart = matchMode != null && IsActive;
        if(canRestart) {
            matchMode.EndMatch();
            // Pending detonations are cancelled before the projectiles despawn, so none can fire
            // into the restarted race.
            foreach (var projectileObject in FindObjectsOfType(typeof(AbstractProjectile))) {
                var projectile = (AbstractProjectile)projectileObject;
                projectile.CancelInvoke("Detonate");
                projectile.DespawnProjectile();
            }
            matchMode.OnLeavingTrack();
            // The start is deferred through the persistent runner, because StartRace destroys and
            // rebuilds the match services that a non-persistent call would run on.
            RunLater(StartRace, 0, true);
        }
        return canRestart;
    }

    private void StartRace() {
        CreateMatchServices();
        matchMode.StartMatch();
    }

    /// <returns>false, if invalid call</returns>
    public bool LeaveGameMode() {
        // Leaving only works while the state is active; otherwise nothing happens and false is
        // returned.
        bool leaveable = IsActive;
        
        if (leaveable) {
            foreach(IAchievementObserver achievementObserver in Game.Instance.ModuleManager.FoundAchievementObservers) {
                achievementObserver.Teardown();
            }

            IRacerBase mainPlayerRacer = null;
            if (matchMode != null) {
                IPlayer mainPlayer = matchMode.GetUserPlayer();
                if (mainPlayer != null) { 
                    mainPlayerRacer = mainPlayer.Racer;
                }
            }

            Hashtable data = new Hashtable();
            data.Add("LoadScene", true);
            data.Add("MainplayerRacer", mainPlayerRacer);
            data.Add("CareerData", careerData);
            string transition = "leaveRace";

            if(devMode) {
                devMode = false;
                // Dev races leave through the "leaveRaceDEV" transition, and the flag is cleared
                // so the next entry starts without it.
                transition += "DEV";
            }

            // destroy racer
            if(mainPlayerRacer != null && mainPlayerRacer.UnityObject != null) {
                // The racer object is destroyed before the request, but the racer reference is
                // still passed on in the data.
                Destroy(mainPlayerRacer.UnityObject);
            }

            base.RequestLeave(transition, data);
        }
        return leaveable;
    }
    #endregion

    #region Helper methods
    private ITrack SetupTrack(Tracks_DataMap trackDm) {
        //Contains all Colliders, Listners and Sectors this a Track is made of. (Single 'Goal' object for example)
        AbstractTrackBehaviour trackBehaviour = (AbstractTrackBehaviour) FindObjectOfType(typeof(AbstractTrackBehaviour));

        // Assumes the loaded scene has an AbstractTrackBehaviour; otherwise null is passed to the
        // track.
        return new Track(trackBehaviour, trackDm);
    }
    #endregion

    #region Window handling
    public override void WindowFound(int assetKey, AbstractGUIWindow window) {
        raceGuiSystem.HandleWindow(assetKey, window);
    }
    #endregion
}
