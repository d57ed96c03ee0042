using UnityEngine;

using QRCModuleInterface;
using LORVOLIA.GameIndependent.Shared.DebugLog;

public class GravRunnerEngine : AEngine
{
	/// <summary>
	/// Differences smaller than this snap straight to the target instead of being smoothed.
	/// </summary>
	private const float inputEpsilon = 0.005f;
	
	#region Debug
	
	///Toggle to see the acceleration graph and gear slider GUI
	public bool ShowAccerlationGraph;
	public bool ShowAccerlationSliders;
	
	public float xscale = 5.0f;
	
	#endregion
	
	#region Exposed physics variables
	
	/// Minimum interval between updates of the current input values
	[HideInInspector]
	public float UpdateCurrentInputTime = 0.005f;
	
	/// Use to smooth out input (optional - add a few niceties to keyboard control)
	[HideInInspector]
	public bool SmoothSteeringInput = true;
	
	#endregion
	
	#region Private variables
	
	private float[] EngineForceValues;
	private int currentGear;
	private float targetThrottleInput;
	private float currentEngineForce;
	public float currentAccelerationForce;
	public float currentAirbrakeForce;
	private float travelledDistance;	// for the odometer modifier - track how far this racer has gone
	private float currentThrottleInput;
	private double lastCurrentInputUpdate;
	
	private ARacerArmor armor;
	private AAeroDynamics aero;
	#endregion
	
	#region Public accessors
	public int CurrentGear { get { return currentGear; } }
	
	public float TravelledDistance { get { return travelledDistance; } }
	
	public override float CurrentAccelerationForce
	{
		get { return currentAccelerationForce; }
	}
	
	public float CurrentAirbrakeForce
	{
		get { return currentAirbrakeForce; }
		set { currentAirbrakeForce = value; }
	}
	
	public float CurrentEngineForce
	{
		get { return currentEngineForce; }
	}
	
	public override float CurrentThrottleInput
	{
		get { return currentThrottleInput; }
		protected set { currentThrottleInput = value; }
	}
	
	public float TargetThrottleInput
	{
		get { return targetThrottleInput; }
		set
		{
			// Negative throttle is stored as 0, so the target throttle never goes below zero.
			if ( value >= 0 )
			{
				targetThrottleInput = value;
			}
			else
			{
				targetThrottleInput = 0f;
			}
		}
	}
	
	public new float TargetAirBrakeLeftInput
	{
		get { return base.TargetAirBrakeLeftInput; }
		set { base.TargetAirBrakeLeftInput = value; }
	}
	
	public new float TargetAirBrakeRightInput
	{
		get { return base.TargetAirBrakeRightInput; }
		set { base.TargetAirBrakeRightInput = value; }
	}
	
	public int NumberOfGears
	{
		get { return numberOfGears; }
	}
	
	#endregion
	
	protected override void LateAwake()
	{
		base.LateAwake();
		
		// Unsubscribing first keeps a repeated LateAwake from registering the handlers twice.
		if( !Game.Instance.IsClient || Game.Instance.IsTraining || Racer.IsMainPlayer )
		{
			Racer.Modifiers.ModifierAdded -= OnModAdded;
			Racer.Modifiers.ModifierRemoved -= OnModRemoved;
			
			Racer.Modifiers.ModifierAdded += OnModAdded;
			Racer.Modifiers.ModifierRemoved += OnModRemoved;
		}
	}
	
	void Start()
	{
		// These checks only log. SetupGears below still indexes gearTimes by GearSpeeds.Length,
		// and a zero gear time gives an infinite force.
		if( GearSpeeds.Length == 0 )
		{
			DebugLog.Error( "GearSpeeds have not been set. Shit will not accelerate!" );
		}
		
		if( gearTimes.Length == 0 )
		{
			DebugLog.Error( "GearTimes have not been set. Shit will not accelerate!" );
		}
		
		if( GearSpeeds.Length != gearTimes.Length )
		{
			DebugLog.Warn( "Number of gears mismatch!" );
		}
		
		SmoothSteeringInput = true;
		
		currEnergy = energyPool; // for gravRush Energy
					
		SetupGears();
		
		// Starts the input interval from now rather than from zero.
		lastCurrentInputUpdate = UnityNetworkTimer.MyTime;
		
		armor = Racer.Armor;
		aero = Racer.Aerodynamics;
	}
	
	void Update()
	{
		// debugging
		if( Game.Instance.IsStandalone || Game.Instance.IsTraining )
		{
			// Debug toggles work only in standalone and training.
			if( Input.GetKeyUp( KeyCode.Semicolon ) )
			{
				ShowAccerlationGraph = !ShowAccerlationGraph;
			}
			
			if( Input.GetKeyUp( KeyCode.BackQuote ) )
			{
				ShowAccerlationSliders = !ShowAccerlationSliders;
			}
		}
	}
	
	/// <summary>
	/// FixedUpdate is called once per physics step
	/// </summary>
	void FixedUpdate()
	{
		UpdateInputValues();
		
		if( Game.Instance.IsServer || Game.Instance.IsStandalone || Racer.IsMainPlayer )
		{
			CurrentSpeedVector = transform.InverseTransformDirection( rigidbody.velocity );
			
			// A plain client leaves CurrentSpeed to Synchronize. Locally it is floored at 0, so
			// backwards motion counts as standing still.
			if( !Game.Instance.IsClient || Game.Instance.IsTraining )
			{
				CurrentSpeed = Mathf.Max( 0.0f, CurrentSpeedVector.z );
			}
			
			travelledDistance += CurrentSpeed * Time.fixedDeltaTime;
			
			// Order matters here. Engine power reads the gear chosen here, and the forward and
			// brake forces read the engine power.
			UpdateCurrentGear();
			
			CalculateEnginePower();
			
			CalculateNewForwardForce();
			
			CalculateNewSteerForce();
			
			#region Adjust the linear damping

            // adjust vehicule linear damping
			// player is accelerating, there should be no drag
			if( targetThrottleInput > 0.0f )
			{
				rigidbody.drag = 0.0f;
			}
			// player is not accelerating but vehicular speed is almost zero then there should be high drag
			else if( targetThrottleInput == 0.0f && CurrentSpeed < 1.0f )
			{
				// Drag fades from 1.0 at standstill to 0.8 at speed 1. At speed 0.5 it is 0.9.
				rigidbody.drag = 1.0f - 0.2f * CurrentSpeed;
			}
            // the vehicule is reverse driving and the speed is negative
			// completely stop vehicule when the accelerate to reverse is finished
			else if( CurrentSpeed < 0.0f && Racer.GravitationMechanics.HitMod == null && TargetAirBrakeRightInput > 0 && TargetAirBrakeLeftInput > 0 )
			{
                rigidbody.velocity = Vector3.zero;
			}
			
			#endregion
		}
	}
	
	#region GUI
	void OnGUI()
	{
		DrawAccelerationGraph();
		DrawAccelerationSliders();
	}
	#endregion
	
	void OnDisable()
	{
		// reset speed
		CurrentSpeedVector = Vector3.zero;
		CurrentSpeed = 0f;
		
		currentEngineForce = 0f;
		currentAirbrakeForce = 0f;
		
		CurrentTotalForce = 0f;
		
		CurrentTurnAmount = 0f;
	}
	
	/// <summary>
	/// Expects values in the order throttle, steer, left air brake, right air brake. Fewer than
	/// four throws unless the racer is dead.
	/// </summary>
	public override void SetInputAxes( params float[] values )
	{
		if( Racer.IsDead )
		{
			float value = 0f;
			
			TargetAirBrakeRightInput = value;
			TargetAirBrakeLeftInput = value;
			TargetSteerInput = value;
			TargetThrottleInput = value;
		}
		else
		{
			TargetThrottleInput = values[0];
			TargetSteerInput = values[1];
			TargetAirBrakeLeftInput = values[2];
			TargetAirBrakeRightInput = values[3];
		}
	}
	
	#region Modifiers
	void OnModAdded( object sender, QRCModuleInterface.RacerModifiers.ModifierListChangedEventArgs e )
	{
		e.Modifier.EnabledChanged += OnModStateChanged;
		// Recomputes at once. The handler ignores its arguments, so nulls are passed.
		OnModStateChanged( null, null );
	}
	
	void OnModRemoved( object sender, QRCModuleInterface.RacerModifiers.ModifierListChangedEventArgs e )
	{
		e.Modifier.EnabledChanged -= OnModStateChanged;
		OnModStateChanged( null, null );
	}
	
	void OnModStateChanged( object sender, System.EventArgs e )
	{
		UpdateTopSpeed();
		UpdateSteering();
	}
	
	void UpdateTopSpeed()
	{
		// The base top speed is the last gear's speed, so an empty GearSpeeds throws here.
		float topSpeedMax = GearSpeeds[GearSpeeds.Length - 1];
		
		if( modifyTopSpeed != null )
		{
			modifyTopSpeed( ref topSpeedMax );
		}
		
		CurrentTopSpeed = topSpeedMax;
	}
	
	void UpdateSteering()
	{
		float minTurn = MinTurn;
		float maxTurn = MaxTurn;
		
		if( modifySteering != null )
		{
			// The same modifier chain scales both turn limits.
			modifySteering( ref minTurn );
			modifySteering( ref maxTurn );
		}
		
		CurrentMinTurn = minTurn;
		CurrentMaxTurn = maxTurn;
	}

    #endregion
	
	#region Energy
	public override void ChangeEnergy( float changeAmount )
	{
		if ( Network.isClient )
			return;
		
		// No energy change at all while armor is at or below zero.
		if ( armor.CurrentArmor <= 0 )
			return;
		
		// The quirk is told only when the int value of CurrentEnergy changes, not on every
		// fractional change.
		int prev = CurrentEnergy;
		currEnergy = Mathf.Clamp( currEnergy + changeAmount, 0, energyPool );
		
		if(prev != CurrentEnergy)
			Racer.quirk.OnEnergyChange( this );
		
		// NoEnergy fires once, on the step that reaches 0 from above.
		if ( currEnergy == 0 && prev > 0 )
			Racer.RacerEventDispatcher.TriggerEvent( Racer, RacerAttributesEventDispatcher.EventTypes.ENERGY_DEPLETED );
	}
	
	/// <summary>
	/// Sets the current Energy to newValue
	/// </summary>
	/// <param name='newValue'>
	/// New value.
	/// </param>
	public void SyncEnergy( float newValue )
	{
		// No clamping and no events; the value is taken as given.
		currEnergy = newValue;
	}
	
	public void ResetEnergy()
	{
		currEnergy = energyPool;
	}
	#endregion
	
	#region Gears.
	public void SetupGears()
	{
		numberOfGears = GearSpeeds.Length;
		
		float lastGearMaxSpeed = 0.0f;
		EngineForceValues = new float[ numberOfGears ];
		
		for( int i = 0; i < numberOfGears; i++ )
		{
			// This is the force needed to gain the gear's speed span in its time. Mass 100, speeds
			// 20 then 50 and times 2 and 3 give 1000 and 1000.
			EngineForceValues[i] = Racer.CompleteMass * ( ( GearSpeeds[i] - lastGearMaxSpeed ) / gearTimes[i] );
			
			lastGearMaxSpeed = GearSpeeds[i];
		}
		
		// Overwrites any modified top speed from UpdateTopSpeed until modifiers change again.
		CurrentTopSpeed = lastGearMaxSpeed;
	}
	
	/// <summary>
	/// Calculates the index of the current gear.
	/// </summary>
	void UpdateCurrentGear()
	{
		int potentialGear = 0;
		
		// The last gear's speed is never a threshold. Speeds 20, 50, 80 at z = 60 give gear index
		// 2. Assumes the speeds ascend.
		for( int i = 0; i < numberOfGears - 1; i++ )
		{
			if( CurrentSpeedVector.z > GearSpeeds[i] )
			{
				potentialGear = i + 1;
			}
		}
		
		if( potentialGear != currentGear )
		{
			currentGear = potentialGear;
		}
	}
	
	#endregion
	
	/// <summary>
	/// Updates the input smooth values.
	/// </summary>
	void UpdateInputValues()
	{
		#region Update Inputs
		
		double currentTime = UnityNetworkTimer.MyTime;
		// Elapsed network time since the last applied update, not the physics step.
		float deltaTime = ( float )( currentTime - lastCurrentInputUpdate );
		
		// update the current inputs only once in an interval of time
		// limit the actual update speed of the current input values
		if( deltaTime < UpdateCurrentInputTime )
		{
			return;
		}
		
		lastCurrentInputUpdate = currentTime;
		
		// if the input values are different then start updating them to their new targets
		if( targetThrottleInput != currentThrottleInput )
		{
			// if we are using smooth inputs
			if( SmoothSteeringInput && Mathf.Abs( ( targetThrottleInput ) - ( currentThrottleInput ) ) >= inputEpsilon )
			{
				// SmoothStep clamps its fraction to 0..1. A 0.02 s interval with gain 5 gives 0.1,
				// which the easing turns into 0.028 of the gap.
				currentThrottleInput = Mathf.SmoothStep( currentThrottleInput, targetThrottleInput, deltaTime * ThrottleGain );
			}
			// if we are not using smooth inputs then mark the current values as the target ones
			else
			{
				currentThrottleInput = targetThrottleInput;
			}
		}
		
		// if the input values are different then start updating them to their new targets
		if( TargetSteerInput != CurrentSteerInput )
		{
			// if we are using smooth inputs
			if( SmoothSteeringInput && Mathf.Abs( ( TargetSteerInput ) - ( CurrentSteerInput ) ) >= inputEpsilon )
			{
				// if the steering is released turning gets sharper the closer you get to zero!
				if( Mathf.Abs( TargetSteerInput ) >= 0.0f && Mathf.Abs( TargetSteerInput ) < inputEpsilon )
				{
					// Returning to centre uses 1.5 times the steering gain.
					CurrentSteerInput = Mathf.SmoothStep( CurrentSteerInput, TargetSteerInput, deltaTime * ( SteerGain * 1.5f ) );
				}
				else
				{
					CurrentSteerInput = Mathf.SmoothStep( CurrentSteerInput, TargetSteerInput, deltaTime * SteerGain );
				}
			}
			// if we are not using smooth inputs then mark the current values as the target ones
			else
			{
				CurrentSteerInput = TargetSteerInput;
			}
		}
		
		// if the input values are different then start updating them to their new targets
		if( TargetAirBrakeLeftInput != CurrentAirBrakeLeftInput )
		{
			if( SmoothSteeringInput && Mathf.Abs( ( TargetAirBrakeLeftInput ) - ( CurrentAirBrakeLeftInput ) ) >= inputEpsilon )
			{
				CurrentAirBrakeLeftInput = Mathf.SmoothStep( CurrentAirBrakeLeftInput, TargetAirBrakeLeftInput, deltaTime * AirbrakeGain );
			}
			else
			{
				CurrentAirBrakeLeftInput = TargetAirBrakeLeftInput;
			}
		}
		
		// if the input values are different then start updating them to their new targets
		if( TargetAirBrakeRightInput != CurrentAirBrakeRightInput )
		{
			if( SmoothSteeringInput && Mathf.Abs( ( TargetAirBrakeRightInput ) - ( CurrentAirBrakeRightInput ) ) >= inputEpsilon )
			{
				CurrentAirBrakeRightInput = Mathf.SmoothStep( CurrentAirBrakeRightInput, TargetAirBrakeRightInput, deltaTime * AirbrakeGain );
			}
			else
			{
				CurrentAirBrakeRightInput = TargetAirBrakeRightInput;
			}
		}
		
		#endregion
	}

    #region Engine Forces

    /// <summary>
    /// Calculate the usage of current engine power, brakes and deceleration force
    /// </summary>
    void CalculateNewForwardForce()
    {
        currentAirbrakeForce = 0.0f;
        currentAccelerationForce = 0.0f;

        // if we aren't accelerating but we are going over ( smoothstep changes equation )
        // or if we are just cruising at a high speed then push us down
        if( CurrentSpeed > CurrentTopSpeed )
        {
            // Above top speed the push is the negated drag along z, scaled by top over current
            // speed (80/100 gives 0.8 of it). It vanishes when the throttle is released.
            currentAccelerationForce = -transform.InverseTransformDirection( aero.DragForce ).z * ( CurrentTopSpeed / CurrentSpeed );

            currentAccelerationForce *= currentThrottleInput;
        }
        // if we are accelerating then apply engine force minus drag
        else if( targetThrottleInput > 0.0f )
        {
            currentAccelerationForce = currentThrottleInput * ( currentEngineForce - transform.InverseTransformDirection( aero.DragForce ).z );
        }

        // will allow the racer to brake harder than 100% based on speed
        float airbrakeScale = Mathf.Clamp( CurrentSpeed / GearSpeeds[GearSpeeds.Length - 1] * 2.0f, airBrakePowah, 2.0f );

        // record total brake
        float totalBrake = TargetAirBrakeLeftInput + TargetAirBrakeRightInput;

        // if we are braking as well as accelerating then... sudden drop in acceleration power
        if( ( TargetAirBrakeLeftInput > 0.001f && TargetAirBrakeRightInput > 0.001f ) || targetThrottleInput <= 0.0f )
        {
            // With both brakes held or no throttle, the smoothed inputs are summed to at most 1
            // and cubed against engine force. A sum of 0.5 gives 0.125 of it.
            totalBrake = Mathf.Clamp( CurrentAirBrakeLeftInput + CurrentAirBrakeRightInput, 0.0f, 1.0f );
            currentAirbrakeForce = -Mathf.Pow( totalBrake, 3.0f ) * currentEngineForce;
        }
        // smooth acceleration eg "jury rigging"
        else
        {
            // Otherwise the brake cancels part of the acceleration, using the raw target inputs.
            currentAirbrakeForce = totalBrake * airbrakeScale * -currentAccelerationForce;
        }

        // reduce apparent air-brake force when completely stopped - stop wobble?
        if( CurrentSpeed < 0.1f )
            currentAirbrakeForce = 0.0f;

        if( modifyForwardForce != null )
        {
            modifyForwardForce( ref currentAccelerationForce );
        }

        if( modifyBrakeForce != null )
        {
            modifyBrakeForce( ref currentAirbrakeForce );
        }

        // Only a negative brake force counts. A positive one, from a negative acceleration or a
        // modifier, is dropped.
        CurrentTotalForce = currentAccelerationForce + Mathf.Min( 0.0f, currentAirbrakeForce );
    }

    void CalculateNewSteerForce()
    {
        float targetTurn = EvaluateSpeedToTurn( CurrentSpeed );
        CurrentTurnAmount = CurrentSteerInput * targetTurn;
    }

    void CalculateEnginePower()
    {
        // if throttle is released then quickly settle on the gear's force
        if( currentThrottleInput == 0.0f )
        {
            // With a 0.02 s step, 300 * 0.02 = 6 and 200 * 0.02 = 4 both clamp to 1, so the force
            // jumps straight to the gear value.
            currentEngineForce = Mathf.SmoothStep( currentEngineForce, EngineForceValues[ currentGear ], Time.deltaTime * 300.0f );
        }
        // if velocity is back and you're pressing key then smoothly accelerate!
        else if( CurrentSpeedVector.z != 0.0f && currentThrottleInput != 0.0f )
        {
            currentEngineForce = Mathf.SmoothStep( currentEngineForce, EngineForceValues[ currentGear ], Time.deltaTime * 200.0f );
        }
        // if any other circumstance then just accelerate!
        else
        {
            currentEngineForce = Mathf.SmoothStep( currentEngineForce, EngineForceValues[ currentGear ], Time.deltaTime * 300.0f );
        }

        if( modifyEngineForce != null )
        {
            // Applied after smoothing, so the next step smooths from the modified value.
            modifyEngineForce( ref currentEngineForce );
        }
    }

    #endregion

    #region Steering
    public override float EvaluateSpeedToTurn( float speed )
	{
		if( speed >= CurrentTopSpeed )
		{
			return CurrentMinTurn;
		}
		
		if( speed <= 0f )
		{
			return CurrentMaxTurn;
		}
		
		// Turn shrinks linearly with speed. Top speed 80 at speed 20 gives min + 0.75 * (max -
		// min).
		float normSpeed = 1f - ( speed / CurrentTopSpeed );
		return CurrentMinTurn + normSpeed * ( CurrentMaxTurn - CurrentMinTurn );
	}
	#endregion
	
	#region Helpers
	bool HaveTheSameSign( float first, float second )
	{
		return ( Mathf.Sign( first ) == Mathf.Sign( second ) );
	}
	
	private float Convert_Miles_Per_Hour_To_Meters_Per_Second( float speedMph )
	{
		return speedMph * 0.44704f;
	}
	
	private float Convert_Meters_Per_Second_To_Miles_Per_Hour( float speedMsph )
	{
		return speedMsph * 2.23693629f;
	}
	#endregion
	
	private void DrawAccelerationSliders()
	{
		if( !ShowAccerlationSliders )
			return;
		
		float height = 25.0f;
		float space = 0.0f;
		float totalTime = 0.0f;
		
		for( int i = 0; i < numberOfGears; i++ )
		{
			space += height;
			GUI.Label( new Rect( 10, space, 100, height ), "Gear" + ( i + 1 ) + ":" );
			space += height;
			GUI.Label( new Rect( 10, space, 100, height * ( i + 1 ) ), "Gear" + ( i + 1 ) + " Time:" );
			// float.Parse throws on text that is not a number, such as a field being cleared.
			// Edits take effect only after SetupGears runs.
			gearTimes[i] = float.Parse( GUI.TextField( new Rect( 100, space, 50, height ), gearTimes[i].ToString() ) );
			GUI.Label( new Rect( 150, space, 50, height * ( i + 1 ) ), gearTimes[i] + "secs" );
			
			totalTime += gearTimes[i];
			
			space += height;
			GUI.Label( new Rect( 10, space, 100, height * ( i + 1 ) ), "Gear" + ( i + 1 ) + " Speed:" );
			GearSpeeds[i] = float.Parse( GUI.TextField( new Rect( 100, space, 50, height ), GearSpeeds[i].ToString() ) );
			GUI.Label( new Rect( 150, space, 50, height * ( i + 1 ) ), GearSpeeds[i] + "m/s" );
		}
		
		GUI.Label( new Rect( 10, space + height, 200, height * ( numberOfGears + 1 ) ), "Total Time: " + totalTime + "secs" );
	}
	
	private void DrawAccelerationGraph()
	{
		if( !ShowAccerlationGraph )
			return;
		
		float height = 0.0f;
		float depth = CurrentTopSpeed;
		float gearHeight = depth / numberOfGears;
		
		foreach( float time in gearTimes )
		{
			height += time;
		}
		
		// width
		xscale = CurrentTopSpeed / height;
		float width = xscale;
		
		GUILineDrawHelper.BeginGroup( new Rect( 200, 0, width * height + width, depth + gearHeight ) );
		
		// start
		Vector2 start = new Vector2( width, depth + gearHeight );
		
		// draw the grid
		for( int i = 0; i < height; i++ )
		{
			Color color = Color.blue;
			
			if( i > 0 )
			{
				color = Color.gray;
			}
			
			// speed lines
			GUILineDrawHelper.DrawLine( new Vector2( start.x, start.y - ( gearHeight * i ) ),
				new Vector2( start.x + ( width * height ), start.y - ( gearHeight * i ) ),
				color );
			
			// secs lines
			GUILineDrawHelper.DrawLine( new Vector2( start.x + ( width * i ), start.y ),
				new Vector2( start.x + ( width * i ), start.y - ( gearHeight * numberOfGears ) ),
				color );
		}
		
		Vector2 lastPoint = start;
		float speed = 0;
		
		// calculate the speed up
		for( int i = 0; i < numberOfGears; i++ )
		{
			Color gearColor = Color.red;
			
			if( CurrentSpeed > GearSpeeds[i] )
			{
				gearColor = Color.green;
			}
			
			Vector2 newPoint = new Vector2( lastPoint.x + ( width * gearTimes[i] ),
				lastPoint.y - ( GearSpeeds[i] - speed ) );
			
			GUILineDrawHelper.DrawLine( lastPoint, newPoint, gearColor );
			speed = GearSpeeds[i];
			lastPoint = newPoint;
		}
		
		GUILineDrawHelper.EndGroup();
		
		if( GUI.Button( new Rect( 200 + width, depth + gearHeight, 250, 25 ), "Calculate Engine Forces" ) )
		{
			SetupGears();
		}
	}
	
	/// <summary>
	/// Returns the engine force required for a specified gear.
	/// </summary>
	/// <param name='gearIndex'>
	/// Gear index - 0 = first gear
	/// </param>
	/// <returns>Returns force required to reach gear speed according to times in gearTimes</returns>
	public float GetForceForGear( int gearIndex )
	{
		if( EngineForceValues == null )
		{
			SetupGears();
		}
		
		// Out-of-range gear indices give -1.
		if( ( gearIndex >= 0 ) && ( gearIndex < GearSpeeds.Length ) )
			return EngineForceValues[gearIndex];
		else
			return -1f;
	}
	
	public void Synchronize( Vector3 velocity )
	{
		// Unlike the local path, the signed speed is kept, so it can be negative.
		CurrentSpeed = transform.InverseTransformDirection( velocity ).z;
	}
	
	public override void Reset()
	{
		base.Reset();
		ResetEnergy();
		currentThrottleInput = 0f;
		CurrentSteerInput = 0f;
		CurrentAirBrakeLeftInput = 0f;
		CurrentAirBrakeRightInput = 0f;
		// Recomputes the gear forces and resets top speed to the last gear's speed.
		SetupGears();
	}
}
