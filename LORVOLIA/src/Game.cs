/*
 * Acts as the single persistent game controller. Awake claims a static instance, destroys any
 * later copy, sets up language, logging, the central event dispatcher and command-line options,
 * and keeps the object alive across scene loads. Start then finds or creates the client game
 * object, wires its loader, GUI, feedback and input components, loads shared data and builds a
 * four-state machine that Update ticks every frame. States leave through OnStateRequestedLeave,
 * which turns the requested reason into a transition, while each level-loaded broadcast is
 * forwarded to whichever state is current.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Serialization.Formatters.Binary;
using LORVOLIA.GameIndependent.Shared;
using LORVOLIA.GameIndependent.Shared.DebugLog;
using LORVOLIA.GameIndependent.Shared.DebugLog.Unity;
using LORVOLIA.GameIndependent.Shared.EventLog;
using LORVOLIA.GameIndependent.Shared.EventSystem;
using LORVOLIA.GameIndependent.Shared.StateMachine;
using LORVOLIA.GameIndependent.Shared.LevelLoading;
using LORVOLIA.GameIndependent.Shared.Utility;
using LORVOLIA.GameIndependent.Shared.DataMapping;

public class Game : MonoBehaviour, IStateMachineEventHandler {

	#region Fields

	/// <summary>
	/// Set by the first Awake and never cleared; any later Game component finds it non-null and
	/// destroys its own object.
	/// </summary>
	static Game instance=null;

	ModuleManager moduleManager;
	private string language = "en";

	public string DatamappingFolder; // editor variable

	public GameObject lorvoliaToolsPrefab;
	public GameObject matchPrefab;
	public GameObject testRacerPrefab; // editor variable
	public GameObject clientGamePrefab;

	public int rounds = 5;

	public TrackDirection trackDirection = TrackDirection.FORWARD;
	public int LogFrequency = 1;

	bool loadTestRacerPrefab=false;
	int trackId = -1;
	bool serverMode = false;
	bool clientMode = false;
	/// <summary>
	/// The defaults describe a standalone run; SetSceneStart is the only shown code that changes
	/// standaloneMode, scenestartMode or clientMode, and serverMode is never assigned here.
	/// </summary>
	bool standaloneMode = true;
	bool scenestartMode = false;
	bool batchMode = false;

	Player mainPlayer = null;
	List<Player> AIs = new List<Player>();

	QRCustomInputs customInput;

	bool backward=false;

	bool trainingMode = false;
	bool developmentMode = false;

	bool startMatch = true;

	// binary base state machine
	CentralEventDispatcher centralDispatcher;
	GUIManager guiManager;
	FeedbackSystem feedbackSys;
	ProfileManager profileManager;
	GameStartupState startupState;
	GameMainMenuState mainmenuState;
	GameGarageState garageState;
	GameRaceState raceState;
	FiniteStateMachineSystem gameFSM;

	// level loader reference to instance of method in fsm
	LevelLoader levelLoader;

	// level loader requires this data
	ShipConfigInfo shipInfo;
	Track track;

	public int fillWithPickup = -1;

	SoundEffectManager soundEffectManager;

	GameObject clientGameObject; // defined in MainGameObject

	// client object parts. better be private, handle them only through the referenced objects above!
	bool usePooling=false;

	/// <summary>
	/// True only on a duplicate instance, so that its OnDestroy leaves the shared debug log running
	/// for the surviving instance.
	/// </summary>
	bool markedForDeath = false;
	#endregion

	#region Public access properties

	public string Language {
		get { return language; }
		// Assigning a language stores it under the "language" preference and asks LvSetup to apply
		// the change right away; the getter only reads the field.
		set {
			language = value;
			PlayerPrefs.SetString("language", language);
			LvSetup.InitLanguageChange();
		}
	}

	public bool LoadTestRacerPrefab {
		get {
		return this.loadTestRacerPrefab;
	}
		set {
			loadTestRacerPrefab = value;
	}
	}

	/// <summary>
	/// Null until the first Game has run Awake.
	/// </summary>
	public static Game Instance {
		get {
			return instance;
		}
	}

	public ModuleManager ModuleManager {
		get {
			return moduleManager;
		}
	}

	public int TrackId {
		get {
			return trackId;
		}
	}

	public bool IsServer {
		get {
			return serverMode;
		}
	}
	
	public bool IsClient {
		get {
			return clientMode;
		}
	}
	
	public bool IsStandalone {
		get {
			return standaloneMode;
		}
	}


	public bool IsScenestart {
		get {
			return scenestartMode;
		}
	}

	public bool IsBatchmode {
		get {
			return batchMode;
		}
	}	

	public Player MainPlayer {
		get {
			return mainPlayer;
		}
	}

	public QRCModuleInterface.IPlayer ExternalMainPlayer {
		get {
			return mainPlayer;
		}
	}

	public QRCustomInputs CustomInput {
		get {
			return customInput;
		}
	}

	public bool IsBackward {
		get {
			return backward;
		}
	}

	public bool IsTraining {
		get {
			return trainingMode;
		}
		set {
			trainingMode = value;
		}
	}

	public bool StartMatch {
		get {
			return startMatch;
		}
	}

	[Obsolete("A Match is not what you're looking for *makes hand gesture* You're looking for AGameMode!")]
	public Match LocalMatch {
		get {
			throw new NotImplementedException("Unsupported. You're looking for AGameMode.");
		}
	}

	public bool IsDevelopment {
		get {
			return developmentMode;
		}
	}

	public CentralEventDispatcher CentralDispatcher {
		get {
			return centralDispatcher;
		}
	}

	// hyper lazy bastard implementation ================================================
	public GUIManager GuiManager {
		get {
			return guiManager;
		}
	}

	public FeedbackSystem FeedBackSys {
		get {
			return feedbackSys;
		}
	}
	
	public ProfileManager ProfileManager {
		get {
			return profileManager;
		}
	}
	// ==================================================================================
		
	public FiniteStateMachineSystem GameFSM {
		get {
			return gameFSM;
		}
	}

	public LevelLoader Levelloader {
		get {
			return levelLoader;
		}
	}

	// needed for custom event "newShipConfigDataLoaded"
	public ShipConfigInfo ShipInfo {
		get {
			return this.shipInfo;
		}
	}

	// needed for custom event "newTrackdataLoaded"
	public Track TrackDef {
		get {
			return track;
		}
	}

	public SoundEffectManager SoundEffectManager
	{
	    get
	    {
            // The scene search runs on the first read and its result is cached; if no
            // SoundEffectManager exists yet, null is returned and the search repeats on the next
            // read. The setter replaces the cached reference without searching.
            if (this.soundEffectManager == null)
            {
                this.soundEffectManager = FindObjectOfType(typeof(SoundEffectManager)) as SoundEffectManager;
            }
            return this.soundEffectManager;
	    }
        set { this.soundEffectManager = value; }
	}

	public GameObject ClientGameObject {
		get {
			return clientGameObject;
		}
	}

	public bool UsePooling {
		get {
			return usePooling;
		}
	}

	#endregion


	#region Private Methods
	
	private void HandleException(string condition, string stackTrace, LogType type)
	{
		// Registered in Awake, this receives every Unity log message, but only exceptions are
		// copied to DebugLog; warnings, errors and plain logs are ignored here.
		if (type == LogType.Exception)
			DebugLog.Error("#### Unhandled exception: " + condition + " ####\n" + stackTrace);
	}
	
	void Awake()
	{
		// A second Game, for example from reloading the startup scene, must not replace the
		// singleton: it schedules its own object for destruction and returns before any setup, so
		// nothing below runs twice.
		if (instance!=null)
		{
			DebugLog.Warn("someone is trying to instantiate another MainGameObject (ignore this warning when you start the server from startup scene)");
			Destroy(this.gameObject);
			markedForDeath = true;
			return;
		}
		
		Debug.Log("Game instantiated for build version QR_Champions_V0.1.475.0-g773862d");
		
		instance = this;
		
		if (gameObject.GetComponent<SteamManager>() == null)
		{
			gameObject.AddComponent<SteamManager>();
		}

		PlayerPrefs.SetString("language", LangHelper.GetIsoCodeFromLanguage(Steamworks.SteamApps.GetCurrentGameLanguage()));
		if(PlayerPrefs.HasKey("language")){
			language = PlayerPrefs.GetString("language");
		}else{
			language = System.Globalization.CultureInfo.InstalledUICulture.TwoLetterISOLanguageName.ToLower();
		}
			
		SetDebugLevel();
		
		DataMapping.DatamapsPath = DatamappingFolder;
		WeaponCreator.UseImplementation<WeaponCreatorImpl>();
		
		// Must exist before Start, because InstantiateClientGameObject subscribes
		// HandleLevelLoaded through this dispatcher's GameEventDispatcher.
		centralDispatcher = new CentralEventDispatcher();

		string debugLogFilename = "DebugLog.txt";
		// Example: -logdir logs -debuglog run.txt writes the file to logs/run.txt and points
		// LoggerManager at logs; with neither option the file is the relative path DebugLog.txt.
		if (LORVOLIACommandLine.IsOption("debuglog")) {
            debugLogFilename = LORVOLIACommandLine.GetOption("debuglog");
		}
		
		if (LORVOLIACommandLine.IsOption("logdir")) {
            LoggerManager.Instance.LogDirectory = LORVOLIACommandLine.GetOption("logdir");
			DebugLog.Appenders.Add(new FileAppender(LORVOLIACommandLine.GetOption("logdir") + "/" + debugLogFilename));
		}
		else {
			DebugLog.Appenders.Add(new FileAppender(debugLogFilename));
		}
		
		DebugLog.Info("BuildDate: 12/4/2014 3:29:13 PM");
		DebugLog.Debug("BuildName: QR_Champions_V0.1.475.0-g773862d");
		DebugLog.Debug("Defines: CLIENT; STANDALONE; STEAMWORKS");
		
		trackId = Track.FirstId;			// init with defaults

		// Set handler for unhandled Unity exceptions
		Application.RegisterLogCallback(HandleException);
		
		// Keeps this controller, and through the static instance every service it holds, alive
		// when scenes change.
		DontDestroyOnLoad(this.gameObject);

		// Command line handling is only necessary in standalone/server
		AnalyseCommandLine();
	}
	
	private void SetDebugLevel()
	{
		// Later checks override earlier ones: a release build starts at INFO, -v raises it to
		// DEBUG and -vv to VERBOSE, so passing both -v and -vv ends at VERBOSE.
		if (Debug.isDebugBuild)
			DebugLog.DebugLevel = Level.DEBUG;
		else
			DebugLog.DebugLevel = Level.INFO;

		if (LORVOLIACommandLine.IsOption("v"))
			DebugLog.DebugLevel = Level.DEBUG;

		if (LORVOLIACommandLine.IsOption("vv"))
				DebugLog.DebugLevel = Level.VERBOSE;
		
		// Release builds also mirror DebugLog output into Unity's own log through a UnityAppender.
		if (!Debug.isDebugBuild)
			DebugLog.Appenders.Add(new UnityAppender());
	}

	// Use this for initialization
	void Start () 
	{
		// this is the standalone branch.
		InstantiateClientGameObject();

		// init singletons
        moduleManager = new ModuleManager("Modules");
		// Start runs after Awake, so centralDispatcher already exists when
		// InstantiateClientGameObject above connects its handler; profiles are kept in a saves
		// folder under the persistent data path.
		profileManager = new ProfileManager(Application.persistentDataPath+"/saves/");
		AiDatamapsReader.ReadEm();

		Track.LoadTrackData();
		
		// The language files are listed by the module manager, so this call needs moduleManager to
		// be constructed first.
		LvSetup.Init(moduleManager.GetLangFilePaths().ToArray());
		
		// binary base state machine
		gameFSM = new FiniteStateMachineSystem(this, false);

		// The states are created only after InstantiateClientGameObject has subscribed
		// HandleLevelLoaded, which is why that handler checks them for null.
		startupState  = new GameStartupState();
		mainmenuState = new GameMainMenuState();
		garageState   = new GameGarageState();
		raceState     = new GameRaceState();

		// Each AddTransition maps a reason string to a target state: startup goes to the main menu
		// or straight into a race, the main menu reaches the garage once a profile is loaded, the
		// garage returns to the menu or starts a race, and a race leaves to the garage or, with
		// leaveRaceDEV, back to startup.
		mainmenuState.AddTransition("profileLoaded", garageState);

		garageState.AddTransition("mainMenuClicked", mainmenuState);
		garageState.AddTransition("startRace", raceState);

		raceState.AddTransition("leaveRace", garageState);
		raceState.AddTransition("leaveRaceDEV", startupState);

		startupState.AddTransition("gotoMainMenu", mainmenuState);
		startupState.AddTransition("startRace", raceState);

		// the states must be added in the intended order
		gameFSM.AddState(startupState);
		gameFSM.AddState(mainmenuState);
		gameFSM.AddState(garageState);
		gameFSM.AddState(raceState);

		DebugLog.Debug("Entering " + gameFSM.CurrentState.ID);

		gameFSM.IsActive = true;
	}
	
	// Update is called once per frame
	void Update () 
	{
        // gameFSM stays null until Start has built it, so frames before that do nothing.
        if (gameFSM != null)
            gameFSM.Update();
	}


	void OnDestroy()
	{
		if (!markedForDeath)
		{
			DebugLog.Shutdown();
		}
	}


	void AnalyseCommandLine()
	{
		try {

            // A missing -track keeps the current value, Track.FirstId from Awake; a non-numeric
            // -track makes int.Parse throw, which lands in the catch below and quits the
            // application.
            trackId = int.Parse(LORVOLIACommandLine.GetOption("track", trackId.ToString()));
			startMatch = LORVOLIACommandLine.IsOption("training");
			batchMode = LORVOLIACommandLine.IsOption("batchmode");
            string frequency = LORVOLIACommandLine.GetOption("logf", "1");
            // On failure TryParse sets LogFrequency to 0, so an invalid -logf value replaces the
            // default of 1 with 0 and only logs an error.
            if (!int.TryParse(frequency, out this.LogFrequency))
            {
                    DebugLog.Error("invalid parameter for logFrequecy detected");
            }
        }
		catch (Exception e)
		{
			DebugLog.Error("There where errors while parsing command line ... quit", e);
			Application.Quit();
		}
	}

	#endregion


	#region Public Methods
	public void PlaceRacerInGarageScene(GameObject racer)
	{
		throw new NotImplementedException();
	}
	
	public void InitTrackForDevLoad(Hashtable data)
	{
		throw new NotImplementedException("Kept for compatibility");
	}

	public void SetSceneStart(){
		// Marks a run started directly from a scene: it stays standalone but is no longer treated
		// as a client.
		scenestartMode = true;
		standaloneMode  = true;
		clientMode      = false;
	}
	
	public void InstantiateClientGameObject() {
		// An existing "LorvoliaGame" object in the scene is reused; the prefab is instantiated only
		// when none is found.
		if (clientGameObject==null) {
			clientGameObject = GameObject.Find("LorvoliaGame");
		}
		if (clientGameObject==null)
		{
			DebugLog.Debug("instantiate client game object, prefab = " +clientGamePrefab);
			clientGameObject = Instantiate (clientGamePrefab) as GameObject;
			
		}
		// LevelLoader, GUIManager and FeedbackSystem must be present on whichever object was found
		// or created, since Initialise is called on each of them directly.
		levelLoader = clientGameObject.GetComponent<LevelLoader>();
		guiManager = clientGameObject.GetComponent<GUIManager>();
		feedbackSys = clientGameObject.GetComponent<FeedbackSystem>();
		customInput = clientGameObject.GetComponent<QRCustomInputs>();
		
		levelLoader.Initialise();
		guiManager.Initialise();
		feedbackSys.Initialise();
		// Unsubscribing before subscribing keeps HandleLevelLoaded registered only once, even if
		// this method is called again.
		DisconnectEventHandlers();
		ConnectEventHandlers();
	}
	
    public void InitClientGameObject() {
    	
    }

    public void SetupStandaloneMatch(
        ShipConfigInfo info,
        bool           backward,
        PadConfiguration padConfig,
	    string LevelNameParam)
	{
	}

	void DisconnectEventHandlers()
	{
		this.centralDispatcher.GameEventDispatcher.UnsubscribeBroadcast(GameEventDispatcher.EventType.LEVEL_LOADED, HandleLevelLoaded);
	}
	
	void ConnectEventHandlers()
	{
		this.centralDispatcher.GameEventDispatcher.SubscribeBroadcast(GameEventDispatcher.EventType.LEVEL_LOADED, HandleLevelLoaded);
	}

	void HandleLevelLoaded(object sender, ActionEventArgs args)
	{
		// The menu and garage states both rewire their windows on every level load, whichever
		// state is current.
		if (this.mainmenuState != null)
			mainmenuState.HookUpWindows();
		
		if (this.garageState != null)
			garageState.HookUpWindows();

		// this is important in order to get the callback "DatamappingLoaded" in GameGarageState.React
		if (gameFSM.CurrentState != null)
			gameFSM.CurrentState.React(args.Data);
	}
	
	// possibly more appropriate in a action event dispatcher class
	public void RunLater(Action callback, float waitForSeconds)
	{
		// The coroutine runs on this persistent object, so the wait survives scene loads;
		// WaitForSeconds counts scaled time, so a time scale of 0 holds the callback back.
		// Example: RunLater(cb, 2) invokes cb about two seconds later on the main thread.
		StartCoroutine(DoWait(callback, waitForSeconds));
	}
	
	IEnumerator DoWait(Action callback, float waitForSeconds)
	{
		yield return new WaitForSeconds(waitForSeconds);
		callback();
	}

	// callback for IStateMachineEventHandler interface
	public void OnStateRequestedLeave(AbstractFiniteStateMachineState State, string transitionReason, Hashtable details)
	{
		// States ask to leave with one of the reason strings registered in Start; for instance,
		// the garage state passing "startRace" moves the machine to raceState, with details handed
		// on to the transition.
		this.gameFSM.PerformTransition(transitionReason, details);
	}
	#endregion
}
