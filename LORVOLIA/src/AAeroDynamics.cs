using UnityEngine;

/// <summary>
/// Aerodynamics base class. Inherits from RacerComponent.
/// </summary>
public abstract class AAeroDynamics : RacerComponent {
    /// <summary>
    /// Per local axis: x sideways, y vertical, z forward.
    /// </summary>
    public Vector3 DragMultiplier = new Vector3(2f, 5f, 1f);
    public float AirbrakeConstant = 10f;

    public float MaxDragConstant = 1f; 
    /// <summary>
    /// Kept positive so the drag never turns into a pushing force.
    /// </summary>
    public float MinDragConstant = 0.1f;  // define a *positive* value for the min drag constant please.

    public float currentDragConstant = 0.1f;

	/// <summary>
	/// Gets the drag force.
	/// </summary>
	/// <value>The drag force.</value>
    public virtual Vector3 DragForce {
        get;
        protected set;
    }
    
    /// <summary>
    /// Calculates the aerodynamic force.
    /// </summary>
    public virtual void CalcAerodynamicsForce() {
        Vector3 localV = transform.InverseTransformDirection(rigidbody.velocity);
        
        // Each component is -v·|v|, so drag opposes motion and grows with speed squared: v = 3
        // gives -9.
        Vector3 quadraticV = new Vector3(
            -localV.x * Mathf.Abs(localV.x),
            -localV.y * Mathf.Abs(localV.y),
            -localV.z * Mathf.Abs(localV.z));
            
        Vector3 scaledV = Vector3.Scale(DragMultiplier, quadraticV);
		// Sideways drag is made linear again, -v·x multiplier, overriding the quadratic value.
		scaledV.x = -localV.x * DragMultiplier.x; 

        // Scaled by deltaTime, so the result is an amount for this frame rather than a force per
        // second.
        DragForce = transform.TransformDirection(scaledV) * currentDragConstant * Time.deltaTime;
    } // void CalcAerodynamicsForce()
}
