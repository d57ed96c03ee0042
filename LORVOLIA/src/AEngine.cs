using UnityEngine;
using System.Linq;
using QRCModuleInterface.Racer;
using QRCModuleInterface.RacerModifiers;

/// <summary>
/// Abstract base class for forward movement engines.
/// </summary>
public abstract class AEngine : RacerComponent, IRacerEngine {
	public float[] gearSpeeds;
	public float[] gearTimes;

    public int energyPool = 100;
    public float minTurn = 35;
    public float maxTurn = 90;
    public float chargeMultiplicator = 1f;
    public float AirbrakeGain = 4;
    public float ThrottleGain = 5;
    public float SteerGain = 5;

    public float airBrakePowah = 0.8f;

    protected int numberOfGears;

    protected float currEnergy;
    
	// modifier overriding the top speed of this engine
	protected FloatModHandler modifyTopSpeed;

	// modifier overriding the steering control of this engine
	protected FloatModHandler modifySteering;

	// modifier overriding of the engine force
	protected FloatModHandler modifyEngineForce;

	// modifier overriding of the acceleration force
    protected FloatModHandler modifyForwardForce;
	
	// modifier overriding of the brake force
	protected FloatModHandler modifyBrakeForce;

    /// <summary>
    /// The lock object for threadsafety
    /// </summary>
    private readonly object MY_LOCK = new object();

	/// <summary>
	/// Occurs when modify top speed event.
	/// </summary>
	public event FloatModHandler ModifyTopSpeed {
		add {
            // Sorted insertion keeps the handlers in the modifier priority order; removal below
            // just unsubscribes the delegate under the lock.
            ARacerModifier.AddModHandlerSorted(this, ref modifyTopSpeed, value);
		}
		remove {
			lock(MY_LOCK) {
				modifyTopSpeed -= value;
			}
		}
	}

	/// <summary>
	/// Occurs when modify steering event.
	/// </summary>
	public event FloatModHandler ModifySteering {
		add {
            ARacerModifier.AddModHandlerSorted(this, ref modifySteering, value);
		}
		remove {
			lock(MY_LOCK) {
				modifySteering -= value;
			}
		}
	}

	/// <summary>
	/// Occurs when modify engine force event.
	/// </summary>
	public event FloatModHandler ModifyEngineForce {
		add {
            ARacerModifier.AddModHandlerSorted(this, ref modifyEngineForce, value);
		}
		remove {
			lock(MY_LOCK) {
				modifyEngineForce -= value;
			}
		}
	}

	/// <summary>
	/// Occurs when modify engine force event.
	/// </summary>
	public event FloatModHandler ModifyForwardForce {
		add {
            ARacerModifier.AddModHandlerSorted(this, ref modifyForwardForce, value);
		}
		remove {
			lock(MY_LOCK) {
				modifyForwardForce -= value;
			}
		}
	}
	
	/// <summary>
	/// Occurs when modify engine force event.
	/// </summary>
	public event FloatModHandler ModifyBrakeForce {
		add {
            ARacerModifier.AddModHandlerSorted(this, ref modifyBrakeForce, value);
		}
		remove {
			lock(MY_LOCK) {
				modifyBrakeForce -= value;
			}
		}
	}

    /// <summary>
    /// Gets the maximum energy of this engine.
    /// </summary>
    public int MaxEnergy {
        get {
            return energyPool;
        }
    } // int MaxEnergy

    /// <summary>
    /// Gets the current energy level of this engine.
    /// </summary>
    public virtual int CurrentEnergy {
        get {
            // Rounds up, so 0.2 energy still reports 1 and counts as not empty.
            return Mathf.CeilToInt(currEnergy);
        }
        protected set {
            currEnergy = value;
        }
    } // int CurrentEnergy

    /// <summary>
    /// Gets the maximum nominal speed of this engine, 
    /// that is X-Units+1 Velocity on Track, where X is the number of Boost rings.
    /// </summary>
    public float MaxNominalSpeed {
        get {
            // The last gear's speed is taken as the maximum; with no gears the maximum is 0.
            return GearSpeeds != null && GearSpeeds.Length > 0 ? GearSpeeds[GearSpeeds.Length - 1] : 0;
        }
    }
    
    /// <summary>
    /// Gets the current top speed as modified by modifiers.
    /// </summary>
    public float CurrentTopSpeed {
        get;
        protected set;
    }

    /// <summary>
    /// Gets the current minimum turn radius as modified by modifiers.
    /// </summary>
    public float CurrentMinTurn {
        get;
        protected set;
    }

    /// <summary>
    /// Gets the current maximum turn radius as modified by modifiers.
    /// </summary>
    public float CurrentMaxTurn {
        get;
        protected set;
    }

    /// <summary>
    /// Gets the current speed of this engine.
    /// </summary>
    public float CurrentSpeed {
        get;
        protected set;
    }

	/// <summary>
	/// Speed in units per second of the different gears.
	/// </summary>
	public float[] GearSpeeds {
		get {
			return gearSpeeds;
		}
		set {
			gearSpeeds = value;
		}
	}

    /// <summary>
    /// Gets the minimum turn radius.
    /// </summary>
    public float MinTurn {
        get {
            return minTurn;
        }
        set {
            minTurn = value;
        }
    } // int MinTurn

    /// <summary>
    /// Gets the maximum turn radius.
    /// </summary>
    public float MaxTurn { 
        get {
            return maxTurn;
        }
        set {
            maxTurn = value;
        }
    } // int MaxTurn

    /// <summary>
    /// Gets the steering target value as modified by the latest inputs.
    /// </summary>
    public virtual float CurrentSteerInput {
        get;
        protected set;
    } // float CurrentSteerInput

    /// <summary>
    /// Gets the airbrake input value towards the left direction as modified by the latest inputs.
    /// </summary>
    public virtual float TargetAirBrakeLeftInput {
        get;
        protected set;
    } // float CurrentAirBrakeLeftInput

    /// <summary>
    /// Gets the airbrake input value towards the right direction as modified by the latest inputs.
    /// </summary>
    public virtual float TargetAirBrakeRightInput {
        get;
        protected set;
    } // float CurrentAirBrakeRightInput
    
    /// <summary>
    /// Gets the airbrake input value towards the left direction as modified by the latest inputs.
    /// </summary>
    public virtual float CurrentAirBrakeLeftInput {
        get;
        protected set;
    } // float CurrentAirBrakeLeftInput

    /// <summary>
    /// Gets the airbrake input value towards the right direction as modified by the latest inputs.
    /// </summary>
    public virtual float CurrentAirBrakeRightInput {
        get;
        protected set;
    } // float CurrentAirBrakeRightInput

    /// <summary>
    /// Gets the speed vector of this engine.
    /// </summary>
    public virtual Vector3 CurrentSpeedVector {
        get;
        protected set;
    } // Vector3 CurrentSpeedVector

	/// <summary>
	/// Gets the current total force.
	/// </summary>
	/// <value>The current total force.</value>
	public virtual float CurrentTotalForce {
		get;
        protected set;
	}
	
	/// <summary>
	/// Gets the current turn amount.
	/// </summary>
	/// <value>The current turn amount.</value>
	public virtual float CurrentTurnAmount {
		get;
        protected set;
	}
	
	/// <summary>
	/// Gets the current throttle input.
	/// </summary>
	/// <value>The current throttle input.</value>
	public virtual float CurrentThrottleInput {
		get;
		protected set;
	}

	/// <summary>
	/// Gets the target steer input.
	/// </summary>
	/// <value>The target steer input.</value>
	public virtual float TargetSteerInput {
		get;
        set;
	}

	/// <summary>
	/// Gets the current energy spendings resulting from accelerating.
	/// </summary>
	/// <value>The current acceleration force.</value>
	public virtual float CurrentAccelerationForce {
		get;
		protected set;
	}

    public virtual float Acceleration {
        get {
			float total=0;
            // Only as many gears as both arrays cover are summed; a gear time of zero gives
            // infinity.
            for(int i = 0; i < Mathf.Min(GearSpeeds.Length, gearTimes.Length); i++) {
                total = total + (GearSpeeds[i]/gearTimes[i]);
            }

            // The divisor is the count of all gear speeds, not just the ones summed, and is at
            // least 1 so no gears gives 0.
            return Mathf.Round(total / Mathf.Max(GearSpeeds.Length, 1));
        }
    }
	
	/// <summary>
	/// Awake this instance and initialize private members CurrentTopSpeed, CurrentMinTurn and CurrentMaxTurn.
	/// </summary>
	protected override void Awake() {
		base.Awake();
		
		// Runs after base.Awake, so the gear speeds set in the inspector already decide the
		// starting top speed.
		CurrentTopSpeed = MaxNominalSpeed;
		CurrentMinTurn = MinTurn;
		CurrentMaxTurn = MaxTurn;
	}
	
    /// <summary>
    /// Check for prevention of exceeding the upper and lower bounds of available energy and returns the overflow.
    /// </summary>
    /// <returns>The amount of energy to actually charge or drain from the pool.</returns>
    /// <param name="energyChange">energy amount to test before allocating.</param>
    public float CalculateOverflow(float energyChange) {
        // Draining at least the current energy: the result is the part that cannot be taken. With
        // 10 energy and a change of -15, the result is -5.
        if(CurrentEnergy <= -energyChange) { // subtract until exhausted
            energyChange += CurrentEnergy;
        } else if(energyPool - CurrentEnergy <= energyChange) { // charge until full
            // Charging past full: the result is the excess. With 90 of 100 and a change of +15,
            // the result is 5.
            energyChange -= energyPool - CurrentEnergy;
        } else {
            // A change that fits in the pool has no overflow.
            energyChange = 0;
        }

         return energyChange; // apply these changes
    }

	/// <summary>
	/// Changes the energy by a specified amount. Check for (enery) overflows has to be done seperately.
	/// </summary>
	/// <param name="changeAmount">The change amount.</param>
	public abstract void ChangeEnergy(float changeAmount);
	
	/// <summary>
	/// Sets the input axes.
	/// Implementation should recalculate certain values, like steering values, etc.
	/// Currently uses a fixed array of four values whereby [0] represents throttle, [1] steer, [2] left airbrake and
	/// [3] right airbrake.
	/// </summary>
	/// <param name='values'>The values representing the input axes.</param>
	public abstract void SetInputAxes(params float[] values);


	/// <summary>
	/// Evaluates and returns the turn radius for a certain speed.
	/// </summary>
	/// <param name="speed">speed to evluate.</param>
	/// <returns>the curve turn speed at the given engine speed.</returns>
	public abstract float EvaluateSpeedToTurn(float speed);
}
