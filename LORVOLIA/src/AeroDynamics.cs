/*
 * Each physics step, a drag constant is chosen: the airbrake value when the two airbrake inputs
 * sum above 1, the maximum above the current gear's speed, and otherwise maximum times throttle
 * clamped to the range. The aerodynamic force is then computed from it.
 */
using UnityEngine; 

public class AeroDynamics : AAeroDynamics
{
	GravRunnerEngine engine;

	void Start()
	{
		currentDragConstant = MinDragConstant;

		engine = transform.GetComponent<GravRunnerEngine>();
	}

	void FixedUpdate()
	{
		DragForce = Vector3.zero;
		
		if((engine.CurrentAirBrakeLeftInput + engine.CurrentAirBrakeRightInput) > 1)
		{
			currentDragConstant = AirbrakeConstant;
		}
		else if(engine.CurrentSpeed > engine.GearSpeeds[engine.CurrentGear])
		{ 
			currentDragConstant = MaxDragConstant;
		}
		else 
		{
			currentDragConstant = Mathf.Clamp(MaxDragConstant * engine.CurrentThrottleInput, MinDragConstant, MaxDragConstant);
		}		
		CalcAerodynamicsForce();	
	}
}
