/*
 * A sideways dash is driven here. Dash sets a target distance and side. Each physics step,
 * CalcDashingForce rebuilds the lateral direction from the track normal and measures the distance
 * left to a target point. On the server or in training it sets dashForce from a PID gain until
 * that distance is covered, time runs out, or a wall is hit. A body roll for the early part of the
 * dash and an OnGUI tuning panel are also supplied.
 */
using UnityEngine;

public class DashMechanics : ADashMechanics
{   

	public bool ShowGUI;
	
	double lastDashTime = -1;
	
	float cachedSideSpeed;	
	Vector3 dashVector = new Vector3();
	Vector3 desiredPos = new Vector3();
	float dashToTravel = 0;
	
	
	Quaternion bodyRoll;

	public Quaternion BodyRoll
	{
		get { return bodyRoll; }
	}

	void OnGUI()
	{
		if (ShowGUI)
		{
			GUI.Label(new Rect(Screen.width - 425, 25, 100, 20), "Dash Duration");
			DashDuration = GUI.HorizontalSlider(new Rect(Screen.width - 325, 25, 200, 20), DashDuration, 0.001f, 2.0f);
			GUI.Label(new Rect(Screen.width - 125, 25, 100, 20), " " + DashDuration.ToString("0.00") + " seconds");		
			
			GUI.Label(new Rect(Screen.width - 425, 55, 100, 20), "Dash Distance");
			DashDistance = GUI.HorizontalSlider(new Rect(Screen.width - 325, 55, 200, 20), DashDistance, 0.1f, 50.0f);
			GUI.Label(new Rect(Screen.width - 125, 55, 100, 20), " " + DashDistance.ToString("0.00") + " m");

			if (DestinationDummy != null)
			{			
				DestinationDummy.active = GUI.Toggle(new Rect(Screen.width - 225, 85, 200, 20), 
				                                     DestinationDummy.active,"Show Destination Dummy");
			}
		}
	}	

	void FixedUpdate()
	{
		CalcDashingForce();
	}	
	
	public override void HandleCollision (Vector3 cNormal)
	{
		if (Vector3.Dot(cNormal, dashVector)<-0.4f) // We've hit a buildup/sidewall due to the dash!
		{
			EndDashing();
		}
	}
	
	void CalcDashingForce()
	{
		if (DashDirection != 0)
		{				
			dashVector = Vector3.Cross(CalcTrackNormal(), transform.forward) * DashDirection;
			
			Vector3 currentDashPos = Vector3.Project((desiredPos-transform.position), dashVector);
			float travelDashing = currentDashPos.magnitude;
			travelDashing = (Vector3.Dot(currentDashPos, dashVector)>0)?travelDashing:-travelDashing;
			
			// These two lines leave dashToTravel equal to travelDashing, the signed distance to
			// desiredPos: with 10 left and 6 measured, leftToTravel is 4 and dashToTravel becomes
			// 6.
			float leftToTravel = dashToTravel-travelDashing;
			dashToTravel-=leftToTravel;
			
		
			bodyRoll = CalcBodyRoll();
			
			desiredPos =  CalcDesiredDashPosition();
			
			if (DestinationDummy!=null)
			{								
				DestinationDummy.transform.position = desiredPos;
				DestinationDummy.transform.rotation = transform.rotation;
							}
			
			// Clients outside training skip this block, so their dashForce keeps whatever it last
			// held.
			if (!Game.Instance.IsClient || Game.Instance.IsTraining)//On server endcondition be explicit
			{
				// The dash also ends by timeout, 1.5 times DashDuration plus 0.2 s after Dash,
				// which is 0.8 s for a 0.4 s dash.
				if (dashToTravel <= 0 || UnityNetworkTimer.MyTime - lastDashTime > DashDuration*1.5f + 0.2f)
				{	
					EndDashing();
				}
				else
				{
					// The base force is mass times the average speed the dash needs (10 m over 0.5
					// s at mass 10 gives 200), scaled by the PID gain fed with DashDistance and
					// the distance covered so far.
					float forceScale = (DashDistance/DashDuration) * rigidbody.mass;
					float forceGain = dashPID.Update(DashDistance,DashDistance-dashToTravel, Time.deltaTime);
					dashForce = dashVector * (forceScale * forceGain);
				}
			}
		}
		else
			dashForce = Vector3.zero;
	}

	Vector3 CalcDesiredDashPosition()
	{
		// The target point lies dashToTravel ahead along dashVector plus one fixed step of forward
		// travel, so it moves along with the racer.
		return transform.position + 
			dashVector * dashToTravel +
			Vector3.Project(rigidbody.velocity*Time.fixedDeltaTime, transform.forward);
	}
	
	Vector3 CalcTrackNormal()
	{
		// A zero average repulsor normal falls back to the racer's own up vector.
		return Racer.GravitationMechanics.AverageRepulsorNormal == Vector3.zero? transform.up : Racer.GravitationMechanics.AverageRepulsorNormal;
	}
	
	Quaternion CalcBodyRoll()
	{
		// Roll applies only during the first half of DashDuration: with BodyMaxAngle.z 30 and
		// DashDuration 0.5, a right dash rolls -20 degrees about Z.
		if (DashDirection != 0 && (UnityNetworkTimer.MyTime - lastDashTime) < DashDuration*0.5f)
		{
			return Quaternion.Euler(0f,0f, -DashDirection * this.Racer.GravitationMechanics.BodyMaxAngle.z / (DashDuration + 1));			
		}
		else 
			return Quaternion.identity;		
	}	
	
	public override void Reset()
	{
		base.Reset();		
		
		dashForce = Vector3.zero;
		
		// Try to keep the speed we loaded with
		float diffToCachedSpeed = cachedSideSpeed - Racer.Engine.CurrentSpeedVector.x;
		// A cached side speed of 2 and a current one of -1 add 3 along the racer's right axis.
		rigidbody.velocity += diffToCachedSpeed * transform.right;
	}
	
	void EndDashing()
	{
		dashForce.y = -0.01f; // initial bodyroll
				
		EndDashing1();
	}
	
	public override void Dash(bool rightSideDash) 
	{
		lastDashTime = UnityNetworkTimer.MyTime;
		dashToTravel = DashDistance;

		cachedSideSpeed = Racer.Engine.CurrentSpeedVector.x;
		
		// The controller is reset and fed the starting pair (DashDistance, 0) once, before the
		// first physics step uses it.
		dashPID.Reset();
		dashPID.Update(DashDistance,DashDistance-dashToTravel, Time.fixedDeltaTime);
		
		DashDirection = rightSideDash ? 1 : -1;
		dashVector = Vector3.Cross(transform.up, transform.forward) * DashDirection;
		
		desiredPos = CalcDesiredDashPosition();
	}

	void EndDashing1()
	{		
		// With DashDirection at 0, CalcDashingForce skips the dash and sets dashForce to zero on
		// the next step.
		DashDirection = 0;
		dashVector = Vector3.zero;
	}
}
