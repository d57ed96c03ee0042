/*
 * Wraps one racer's scene object and ship configuration, pulling the autopilot, checkpoint, dash
 * and RacerBase components off that object for the rest of the game. Every constructor builds a
 * three-state machine (inert, on-track inactive, on-track active), but only the one taking both an
 * object and a config switches it on. Constructors given an object then wire the components and
 * broadcast LateAwake, so the methods that use those components need an object-backed instance.
 */
using System.Collections;
using System.Collections.Generic;
using DebugLog = LORVOLIA.GameIndependent.Shared.DebugLog.DebugLog;
using Winter = LORVOLIA.GameIndependent.Shared.StateMachine;
using DataMap = LORVOLIA.GameIndependent.Shared.DataMapping;
using UnityEngine;
using QRCModuleInterface;
using AI = QRCModuleInterface.Ai;

public class Racer {
	protected UnityEngine.GameObject racerGameObject ;
	protected Texture2D photo;
	protected ShipConfigInfo shipInfo;
	private UnityEngine.GameObject camHolder;
	protected AI.IAutopilot autopilotController;
	
	private Material defaultSkin;

	protected CheckpointSystem checkpointSystem;
	protected ADashMechanics dashMechanics;
	protected RacerBase racerbase;
	protected Winter.FiniteStateMachineSystem fSM;
	protected RacerInertState inertState;
	protected RacerOnTrackInactiveState inactiveState;
	protected RacerOnTrackActiveState activeState;
	protected int effectiveRounds = 0;
	protected bool forTraining = false;
	protected bool isMainRacer = false;
	protected bool lastRoundCalled = false;

	protected double lastStartFinishPassing = -100;

	/// <summary>
	/// Full setup: builds the state machine, activates it, then pulls components from the object
	/// and passes shipInfo on to RacerBase.
	/// </summary>
	public Racer( GameObject racer, ShipConfigInfo shipInfo )
	{
		racerGameObject = racer;
		
		this.shipInfo = shipInfo;
		
		SetupFSM();
		fSM.IsActive = true;
		
		InitObject();
	}
	
	/// <summary>
	/// Config-only racer: without a game object InitObject is not run, so the component fields stay
	/// null and the state machine is built but not activated.
	/// </summary>
	public Racer( ShipConfigInfo shipInfo ) 
	{
		this.shipInfo = shipInfo;
		SetupFSM();
	}
	
	/// <summary>
	/// Object-only racer: RacerBase receives a null ship info, and the state machine stays
	/// inactive.
	/// </summary>
	public Racer( GameObject gameObject ) 
	{
		racerGameObject = gameObject;
		this.shipInfo = null;
		SetupFSM();
		InitObject();
	}
	
	#region Properties
	
	public UnityEngine.GameObject RacerGameObject 
	{
		get{ return racerGameObject; }
	} 
	
	public QRCModuleInterface.Racer.IRacerBase RacerBase {
		get { return this.Base; }
	}
	
	public Texture2D Photo {
		get { 
			return photo;
		}
		
		set  {
			photo = value;
			Hashtable eventParameter = new Hashtable();
			eventParameter.Add("PlayerID", 0);
			// Every photo change fires GUI event PLAYERRACER_PHOTO_DONE with PlayerID fixed at 0, whichever racer this
			// is.
			Game.Instance.CentralDispatcher.GuiEventDispatcher.TriggerEvent(this, (int)GUIEventDispatcher.EventType.PLAYERRACER_PHOTO_DONE, new LORVOLIA.GameIndependent.Shared.EventSystem.ActionEventArgs(eventParameter));
		}
	}

	public IShipConfigInfo ShipInfo 
	{
		get { return this.shipInfo; }
	}

	public int MatchId 
	{
		get { return -1; }
	}

	public Match Race {
		get { return null; }
	}

	public Player Owner { get; set; }

	public UnityEngine.GameObject CamHolder
	{
		get { return camHolder; }
	}

	public Material DefaultSkin {
		get {
			return defaultSkin;
		}

		set {
			defaultSkin = value;
		}
	}
	
	public CheckpointSystem CheckPoints
	{
		get { return checkpointSystem; }
	}
	
	public RacerBase Base 
	{
		get { return racerbase; }
	}
	
	public Winter.AbstractFiniteStateMachineState CurrentState {
		get { return fSM.CurrentState; }
	}
	
	public bool ControlLocked {
		// Controls count as locked only while the machine sits in the inert state; both on-track
		// states unlock them.
		get { return ( fSM.CurrentState == inertState ); }
	}
	
	public int Rounds {
		// A negative effectiveRounds, e.g. -1, reads as 0.
		get { return Mathf.Max(0, effectiveRounds); }
	}

	public ICheckpoint CurrentStage {
		get;
		set;
	}

	public bool ForTraining {
		get
		{
			return forTraining;
		}
	}

	public bool IsMainRacer {
		get
		{
			return isMainRacer;
		}
	}

	/// <summary>
	/// Stopping the autopilot dereferences autopilotController, which only InitComponents assigns.
	/// </summary>
	public void ResetData()
	{
		camHolder = null;
		effectiveRounds = 0;
		lastRoundCalled = false;
		StopAutopilot();
	}
	
	#endregion
	
	public void DisableQuirks () {
		this.Base.quirk = new DefaultManufacturerQuirk();
	}
	
	/// <summary>
	/// RacerBase must be fetched before SetShipInfo is called on it; any component missing from the
	/// object leaves its field null.
	/// </summary>
	protected void InitComponents() {
		autopilotController = racerGameObject.GetComponent<AI.AAutopilot>();
		checkpointSystem = racerGameObject.GetComponent<CheckpointSystem>();
		dashMechanics = racerGameObject.GetComponent<ADashMechanics>();

		racerbase = racerGameObject.GetComponent<RacerBase>();
		racerbase.SetShipInfo(shipInfo);
	}
	    
	protected void InitObject() {
		InitComponents();
		// Runs once the fields are wired; DontRequireReceiver avoids an error when no script on
		// the object or its children defines LateAwake.
		racerGameObject.BroadcastMessage("LateAwake", SendMessageOptions.DontRequireReceiver);
	}
	
	/// <summary>
	/// Registered transitions: inert to inactive, inactive to inert or active, active to inactive
	/// or inert. No inert-to-active transition is added, so the path runs through on-track
	/// inactive.
	/// </summary>
	private void SetupFSM()
	{
		fSM = new Winter.FiniteStateMachineSystem();
		inertState = new RacerInertState(this);
		inactiveState = new RacerOnTrackInactiveState(this);
		activeState = new RacerOnTrackActiveState(this);
		
		inertState.AddTransition( inactiveState );
		
		activeState.AddTransition( inactiveState );

		inactiveState.AddTransition( inertState );
		inactiveState.AddTransition( activeState );
		
		activeState.AddTransition( inertState );
		
		fSM.AddState( inertState );
		fSM.AddState( inactiveState );
		fSM.AddState( activeState );
	}
	
	#region Movement & Behaviour
	
	public void Dash( bool toTheRight ) {
		dashMechanics.Dash( toTheRight );
	}
	
	#endregion

	
	#region racing
	
	protected void BlockRacerAfterFinish()
	{
		foreach ( AWeapon w in racerbase.Weapons )
		{
			WeaponBlockModifier mod = new WeaponBlockModifier( w, -1 );
			racerbase.Modifiers.Add( mod );
		}
	}
	
	public void TriggerRaceEndEvents(bool playerQuit, bool raceOver)
	{
	}
	#endregion
	
	#region Autopilot
	public void StartAutopilot()
	{
		autopilotController.TurnOn();
	}
	
	public void StopAutopilot()
	{
		autopilotController.TurnOff();
	}
	#endregion

	public List<GameObject> GetNearbyRacerObjects( float maxDistance )
	{
		Collider[] cols = Physics.OverlapSphere( racerGameObject.transform.position, maxDistance );

		if ( cols.Length.Equals( 0 ) ) 
			return new List<GameObject>();

		List<GameObject> rGobjs = new List<GameObject>();

		foreach( Collider c in cols )
		{
			// Colliders on child parts resolve to the racer's root object, and the Contains check
			// keeps a racer with several colliders to one entry, e.g. two hull colliders of one
			// nearby ship give a single result.
			GameObject rObj = c.transform.root.gameObject;
			if ( rObj.tag.Equals( "Racer" ) && !rObj.Equals( racerGameObject ) && !rGobjs.Contains( rObj ) )
			{
				rGobjs.Add( rObj );
			}
		}

		return rGobjs;
	}

	/// <summary>
	/// Prefers a LORVOLIACamera under the RaceCamera object, otherwise the one on the main camera.
	/// </summary>
	public void AdjustCamera()
	{ 
		camHolder = GameObject.Find( "RaceCamera" );
		LORVOLIACamera cam = null;
		// Falls back to the main camera when no RaceCamera object exists. That camera must then
		// carry a LORVOLIACamera.
		if(camHolder == null){
			cam = Camera.main.transform.GetComponent<LORVOLIACamera>();
		} else {
			cam = camHolder.GetComponentInChildren<LORVOLIACamera>();
		}

		// Without a LORVOLIACamera the racer goes to the main camera's spectator camera, and the
		// input setup below is skipped.
		if ( cam == null )
		{
			DebugLog.Error("Couldn't find RaceCamera");
			LORVOLIASpectatorCamera spectCam = Camera.main.GetComponent<LORVOLIASpectatorCamera>();
			if (spectCam == null)
				return;
			camHolder = spectCam.gameObject;
			spectCam.SetSpectatorTarget(racerGameObject.transform);
			return;
		}
		else 
		{
			if(cam!=null)
				cam.SetMainTarget( racerGameObject.transform );
		}
		
		LORVOLIAInputs inputs = racerGameObject.GetComponent<LORVOLIAInputs>();
		if( inputs!=null){inputs.CarCamera = Camera.main;}
	} 
	
	/// <summary>
	/// Ands CanShoot over every main weapon: one weapon that can't shoot gives false, and an empty
	/// array gives true. &amp;= doesn't short-circuit, so CanShoot runs on each weapon.
	/// </summary>
	public bool CanFireMainWeapons()
	{
		bool ready = true;
		
		foreach ( AWeapon w in racerbase.MainWeapons )
			ready &= w.CanShoot ();
		
		return ready;

	}
	
	
	#region implement_IDisposable
	/// <summary>
	/// Destroys the held object and drops the reference, so a second call only logs.
	/// </summary>
	public virtual void Dispose()
	{
		DebugLog.Info("Racer.Dispose called");
		
		if ( racerGameObject != null )
			Object.Destroy( racerGameObject );
		
		racerGameObject = null;
	}
	#endregion
}
