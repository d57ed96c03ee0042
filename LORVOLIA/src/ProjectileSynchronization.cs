using LORVOLIA.GameIndependent.Shared.DebugLog;

using LORVOLIA.GameIndependent.Shared.Serialisation;
using UnityEngine;

public class ProjectileSynchronization : SynchronizationScript 
{
#region fields & properties

	private Transform inverseServerTrackTransform;

	/// <summary>
	/// One received snapshot; slot 0 of states holds the newest.
	/// </summary>
	public struct State
	{
		public double timestamp;
		public Vector3 pos;
		public Vector3 velocity;
		public Quaternion rot;
		public Quaternion bodyRot;
		public Vector3 angularVelocity;
	}

	// Now store the buffered states
	public int stateCount;
	public State[] states = new State[20];

	// Keep 100ms of state in the past
	public float interpolateBackTime = 0.1f;
	public float extrapolationLImit = 0.2f;

	public string netCode = string.Empty;

#endregion
	
#region methods
	
	public override void OnSynchronization(ByteStream stream, NetworkMessageInfo info)
	{

		var tstamp = stream.ReadDouble();
		if (Game.Instance.IsClient )
		{		
			// Server-space values are moved into this client's track space with the inverse origin
			// transform set beforehand.
			Vector3 pos = inverseServerTrackTransform.rotation * (stream.ReadVector3() + inverseServerTrackTransform.position);
			Quaternion rot = stream.ReadQuaternion() * inverseServerTrackTransform.rotation;	

			
			Vector3 vel = inverseServerTrackTransform.rotation * stream.ReadVector3();
			Vector3 angleVel = inverseServerTrackTransform.rotation * stream.ReadVector3();
			
			// Shift buffer contents, oldest data erased, 18 becomes 19, ...,0 becomes 1
			for (var i=states.Length-1;i>=1;i--)
			{
				states[i] = states[i-1];
			}
			
			// Save currect received state as 0 in the buffer, safe to overwrite after shifting
			State state = new State();
			state.timestamp = tstamp;
			state.pos = pos;
			state.velocity = vel;
			
			state.rot = rot;
			state.angularVelocity = angleVel;
			
			states[0] = state;
			
			// Increment state count but never exceed buffer size
			stateCount = Mathf.Min(stateCount + 1, states.Length);

			
			// Check such that we are always receiving stream in the right order
			for (int i = 0; i < stateCount-1; ++i)
			{
				if (((states[i]).timestamp < states[i + 1].timestamp))
				{
					DebugLog.Warn("projectile movement states inconsistent. Idx (" + i + ") time (" +
					              states[i].timestamp + ") < Idx (" + (i + 1) + ") time (" + states[i + 1].timestamp + ")."); 
					break;
				}
			}
		}
	}

	public void SetInverseServerTrackOrigin(GameObject inverseServerTrackOrigin)
	{
		inverseServerTrackTransform = inverseServerTrackOrigin.transform;
	}

	/// <summary>
	/// Plays back 0.1 s in the past: interpolates between buffered states while the newest is later
	/// than that time, otherwise extrapolates from the newest state.
	/// </summary>
	void UpdateRigidBody()
	{
		double interpolationTime = UnityNetworkTimer.time - interpolateBackTime;

		netCode = string.Empty;

		// Interpolate by default
		if (states[0].timestamp > interpolationTime && rigidbody != null)
		{
			netCode = "Interpolating";
			// FreezeAll keeps physics from fighting the positions set by interpolation.
			rigidbody.constraints = RigidbodyConstraints.FreezeAll;

			// We have a window of interpolationBackTime where we basically play 
			// By having interpolationBackTime the average ping, you will usually use interpolation.
			// And only if no more data arrives we will go into extrapolation
			
			
			// Use interpolation if the target playback time is present in the buffer
			for (int i = 0; i < stateCount; i++)
			{
				// Find the state which matches the interpolation time (time+0.1) or use last state in buffer
				if ((states[i]).timestamp <= interpolationTime || i == stateCount-1)
				{
					// The state one slot newer (<100ms) than the best playback state
					State lhs = states[Mathf.Max(i-1,0)];

					// The state one slot older (>100ms) than the best playback state
					State rhs = states[i];
					
					// Use the time between the two slots to determine if interpolation is necessary
					double length = lhs.timestamp-rhs.timestamp;
					float lerpTime = 0.0f;
					// As the time difference gets closer to 100 ms t gets closer to 1 in 
					// which case rhs is only used
					// Example:
					// Time is 10.000, so sampleTime is 9.900 
					// lhs.time is 10.050, rhs.time is 9.980 when next packet arrives
					// t = 9.900 - 9.980 / (10.050 - 9940) = 0.472 

					if ( length > 0.0001)
						lerpTime =(float)((interpolationTime-rhs.timestamp)/length);

					if (rigidbody != null)
					{
						rigidbody.position = (Vector3.Lerp(rhs.pos, lhs.pos, lerpTime));

					}
					else
					{
						transform.position = (Vector3.Lerp(rhs.pos, lhs.pos, lerpTime));
					}

					transform.rotation = (Quaternion.Slerp(rhs.rot, lhs.rot, lerpTime));

					// done :-)
					return;
				}

			}
		}
			// Use extrapolation. Here we do something really simple and extrapolate the player movement forward based on his velocity and the time since we got his last packet
		else
		{
			// the last state sits in front, this next state is the second youngest.
			State latest = states[0];

	
			// Negative value value, lstate is 100ms in the past therfor duration
			// is negative. Eg time is actually 20.000, st is 19.900, latest.timestamp is 19.950,
			// then outTime is negative: -0.050
			float outTime = (float)(interpolationTime - latest.timestamp);

			// dont do extrapolation if delta is to high
			if (outTime < extrapolationLImit)
			{
				netCode = "Extrapolating";

				// Rotates by angular speed in radians per second, converted to degrees, about the
				// angular velocity axis.
				float rotAngle = outTime * latest.angularVelocity.magnitude * Mathf.Rad2Deg;
				Quaternion rotChange = Quaternion.AngleAxis(rotAngle, latest.angularVelocity);
				
				if (rigidbody != null)
				{
					rigidbody.constraints = RigidbodyConstraints.None;
					// Apply the received state, directly to the rigidbody oio "client prediction"
					rigidbody.freezeRotation = true;
					
					rigidbody.position = latest.pos+latest.velocity*outTime;
					rigidbody.rotation = (rotChange * latest.rot);
					rigidbody.velocity  = latest.velocity;
					rigidbody.angularVelocity = latest.angularVelocity;
				}
				else
				{
					transform.position = latest.pos+latest.velocity*outTime;
					transform.rotation = (rotChange * latest.rot);
				}
			}
		}
	}

	void FixedUpdate()
	{
		UpdateRigidBody();
	}

	/// <summary>
	/// Clears the states but leaves stateCount as it was.
	/// </summary>
	public override void Reset()
	{
		System.Array.Clear(states, 0, states.Length);
	}
	
#endregion
}
