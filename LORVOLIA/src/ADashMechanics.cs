using UnityEngine;
using QRCModuleInterface.Racer;
using QRCModuleInterface.RacerModifiers;

/// <summary>
/// Abstract base class for the dashing mechanics.
/// 
/// Inherits from RacerComponent to inherit the Awake() method,
/// that saves a pointer to the racer.
/// </summary>
public abstract class ADashMechanics : RacerComponent {
	// a transform which is a direct child of the ship, is passed through to direct the SpindashManager
	public GameObject DestinationDummy;
	/// <summary>
	/// Backing field so subclasses can write it directly as well as through DashForce.
	/// </summary>
	protected Vector3 dashForce;
	
	/// <summary>
	/// The dash duration.
	/// </summary>
	public float DashDuration = 0.5f;
	
	/// <summary>
	/// The (time) distance to travel during a dash.
	/// </summary>
	public float DashDistance = 15;
	
	/// <summary>
	/// The PID controller for the dashing.
	/// </summary>
	public PIDController dashPID = new PIDController(0.8f, 0.15f, 0.05f);
	
	/// <summary>
	/// Gets the dash force.
	/// </summary>
	/// <value>The dash force.</value>
	public virtual Vector3 DashForce {
		get {
			return dashForce;
		}
		protected set {
			dashForce = value;
		}
	}

	public virtual int DashDirection {
		get; protected set;
	}
	
	/// <summary>
	/// Dashes to a specified side.
	/// </summary>
	/// <param name='rightSideDash'>
	/// Direction of dash: right (true) or left (false) from the point of view of the car. What this direction implies in
	/// screen coordinates might depend on the camera used.
	/// </param>
	public abstract void Dash(bool rightSideDash);
	
	/// <summary>
	/// Handles the collision between the gravity ball of the camera and the level architecture.
	/// </summary>
	/// <param name='cNormal'>
	/// C normal.
	/// </param>
	public abstract void HandleCollision(Vector3 cNormal);
}
