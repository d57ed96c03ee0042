using UnityEngine;
using QRCModuleInterface.RacerModifiers;
using QRCModuleInterface.Racer;

/// <summary>
/// Abstract base class for all gravitation mechanics.
/// 
/// Inherits from RacerComponent to inherit the Awake() method,
/// that saves a pointer to the racer.
/// </summary>
public abstract class AGravitationMechanics : RacerComponent, IRacerGravMechanics {
	/// <summary>
	/// The body.
	/// </summary>
	public Transform Body;
	/// <summary>
	/// The body model.
	/// </summary>
	public Transform BodyModel;
    /// <summary>
    /// An array containing the individual repulsors.
    /// </summary>
    public GravRepulsor[] Repulsors;
    /// <summary>
    /// Modifier to modify the hover height.
    /// </summary>
	public FloatModHandler modifyHoverHeight;

    /// <summary>
    /// Gets or sets the gravity applied while not grounded.
    /// </summary>
    public abstract UnityEngine.Vector3 UngroundedGravity { get; set;}

    /// <summary>
    /// Gets or sets the target hover height.
    /// </summary>
    public abstract float TargetHeight { get; set; }

    /// <summary>
    /// The maximum angles of the body.
    /// </summary>
    public Vector3 BodyMaxAngle = new Vector3(5, 0, 35);
    /// <summary>
    /// The pivot around which the vehicle rotates.
    /// </summary>
    public Vector3 BodyPivot = new Vector3(0, 10, 7);
    /// <summary>
    /// The Rotation speed of the model mesh.
    /// </summary>
    public float BodyRotSpeed = 4;
    /// <summary>
    /// Gravitation constant.
    /// </summary>
    public float GravityModifier = 30;
    /// <summary>
    /// The rotation speed towards and around the body pitch axis
    /// </summary>
    public float PitchSpeed = 1;
    /// <summary>
    /// The maximum the nose is pitched towards the ground
    /// </summary>
    public float MaxNosePitch = 10;
    /// <summary>
    /// The maximum angle, the vehicle is rotated around the Z axis during Airbrakes.
    /// </summary>
    public float MaxAirbrakeAngleZ  = 10;
    /// <summary>
    /// The maximum angle, the vehicle is rotated around the Y axis during Airbrakes.
    /// </summary>
    public float MaxAirbrakeAngleY  = 20;

    /// <summary>
    /// The interpolation parameter between translation and rotation movement amounts.
    /// </summary>
    public float SteeringParameter = 0.5F;
    // MODIFIER
    /// <summary>
    /// Occurs when modify offset event.
    /// </summary>
    public event GravMechOffsetModHandler ModifyOffset;

	/// <summary>
	/// Occurs when this racer is ungrounded and modify hover height event.
	/// </summary>
	public event FloatModHandler ModifyHoverHeight {
		add {
            ARacerModifier.AddModHandlerSorted(this, ref modifyHoverHeight, value);
		}
		remove {
			// Uses the instance itself as the lock, unlike AEngine, which has a private lock
			// object.
			lock(this) {
				modifyHoverHeight -= value;
			}
		}
	}

	/// <summary>
	/// Occurs when the enabled state of the repulsors is modified.
	/// </summary>
	public event BoolModHandler ModifyRepulsorsEnabled;

	/// <summary>
	/// Gets a value indicating whether this instance is grounded.
	/// </summary>
	/// <value><c>true</c> if this instance is grounded; otherwise, <c>false</c>.</value>
    public bool IsGrounded {
        get;
        protected set;
    }

	/// <summary>
	/// Gets the ground point.
	/// </summary>
	/// <value>The ground point.</value>
    public Vector3 GroundPoint {
        get;
        protected set;
    }

	/// <summary>
	/// Gets the ground normal.
	/// </summary>
	/// <value>The ground normal.</value>
    public Vector3 GroundNormal {
        get;
        protected set;
    }

	/// <summary>
	/// Gets the average repulsor normal.
	/// </summary>
	/// <value>The average repulsor normal.</value>
    public virtual Vector3 AverageRepulsorNormal {
        get;
        protected set;
    }
	
	/// <summary>
	/// Gets or sets the hit modifier applied to the player.
	/// </summary>
	/// <value>The hit mod.</value>
	public virtual HitModifier HitMod { get; set; }
	
	/// <summary>
	/// Sets up the repulsors.
	/// </summary>
	/// <param name='direction'>
	/// The track direction.
	/// </param>
	public virtual void SetupRepulsors(TrackDirection direction) {
		// Throws if Repulsors is null; it is expected to be assigned in the inspector.
		foreach(GravRepulsor rep in Repulsors) {
			rep.SetupDirection(direction);
		}
	}
	
	/// <summary>
	/// Calls the ModifyOffset event.
	/// </summary>
	/// <param name='pos'>
	/// The position offset.
	/// </param>
	/// <param name='rot'>
	/// The rotation offset.
	/// </param>
	protected void CallModifyOffset(ref Vector3 pos, ref Quaternion rot) {
		if(ModifyOffset != null) {
			// ref parameters let each handler build on the offsets left by the handlers before it.
			ModifyOffset(ref pos, ref rot);
		}
	}
	
	/// <summary>
	/// Calls the ModifyHoverHeight event.
	/// </summary>
	/// <param name='height'>
	/// The height to modify.
	/// </param>
	protected void CallModifyHoverHeight(ref float height) {
		if(modifyHoverHeight != null) {
			modifyHoverHeight(ref height);
		}
	}

	/// <summary>
	/// Calls the ModifyRepulsorsEnabled event.
	/// </summary>
	/// <param name="state">The increase boolean to modify.</param>
	protected void CallModifyRepulsorsEnabled(ref bool state) {
		if(ModifyRepulsorsEnabled != null) {
			// Any single handler can force the state; GravityDirectionModifier always sets it to
			// false.
			ModifyRepulsorsEnabled(ref state);
		}
	}
}
