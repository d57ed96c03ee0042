/*
 * Each physics step, casts a ray along the object's local down axis and turns the hit distance
 * into a hover force along local up, which other code reads with the hit normal, distance and
 * grounded flag. A PID output for the target height is clamped, then scaled by a hover strength
 * and a ground-effect boost. Misses and hits on the "TrackShell" layer leave the object not
 * grounded. SetupDirection picks the ray mask and enables the component.
 */
using UnityEngine;

public class GravRepulsor : MonoBehaviour
{
	public float HoverHeight = 3.0f;
	public float MaxHoverForce = 10.0f;
	public float HoverForce = 7.0f;
	public float MinHoverForce;
	public float GroundEffect = 1.5f;
	public PIDController PID;
	public Vector3 gravityDirection = Vector3.up;
	
	/// <summary>
	/// The layer mask.
	/// </summary>
	private int layerMask = -1;
	
	public float HoverHeightDevianceFactor = 1.4f;
	
	private bool isGrounded;
	
	
	
	private Vector3 repulsorForce;
	public bool LimitedRange;
	public float PIDFactor = 1.0f;
	private Vector3 repulsorHitNormal;
	private float repulsorHitDistance;
	public Vector3 hitPoint;
	
	public bool IsGrounded
	{
		get { return isGrounded; }
	}
	
	public Vector3 RepulsorForce
	{
		get { return repulsorForce; }
	}
	
	public Vector3 RepulsorHitNormal
	{
		get { return repulsorHitNormal; }
	}
	
	public float RepulsorHitDistance
	{
		get { return repulsorHitDistance; }
	}
	
	void OnDisable()
	{
		isGrounded = false;
		repulsorForce = Vector3.zero;
		repulsorHitNormal = Vector3.zero;
		repulsorHitDistance = 0f;
	}
	
	void FixedUpdate()
	{
		UpdateRepulsorForce();
	}
	
	public void UpdateRepulsorForce()
	{
		gravityDirection = transform.TransformDirection( Vector3.up );
		
		RaycastHit hit;
		// A limited ray reaches only slightly past the hover height, e.g. 3 * 1.4 = 4.2 units, so
		// a craft farther up counts as not grounded.
		float dist = LimitedRange ? HoverHeight * HoverHeightDevianceFactor : 1000f;
		
		repulsorHitNormal = Vector3.zero;
		
		if( Physics.Raycast( transform.position, -gravityDirection, out hit, dist, layerMask ) ) 
		{
			// don't hover on shells
			if( hit.collider.gameObject.layer == LayerMask.NameToLayer( "TrackShell" ) )
			{
				isGrounded = false;
				return;
			}
			
			// The 0.3 floor keeps the division by desiredHeight below away from zero.
			float desiredHeight = Mathf.Max( HoverHeight, 0.3f );
			
			
			PIDFactor = PID.Update( desiredHeight, hit.distance, Time.deltaTime );
			
			float proportionalHeight = Mathf.Clamp( PIDFactor, -50.0f, 100.0f );
			// Below target the force is boosted, e.g. target 3, distance 1.5, GroundEffect 1.5
			// gives 1 + 0.5 * 1.5 = 1.75.
			float groundEffectFactor = ( hit.distance < desiredHeight ) ? ( 1f + ( ( desiredHeight - hit.distance ) / desiredHeight ) * GroundEffect ) : 1f;
			
			// This branch also keeps the divisor desiredHeight - 0.5 from being zero or negative.
			if(hit.distance < 0.5f || desiredHeight <= 0.5f)
				HoverForce = MaxHoverForce;
			else
			{
				float range = MaxHoverForce - MinHoverForce;
				// Target 3, distance 1.5 gives 1.5 / 2.5 = 0.6, so with Min 0 and Max 10 the hover
				// force is 6.
				float localHoverHeight = Mathf.Abs((desiredHeight - hit.distance) / (desiredHeight - 0.5f));
				HoverForce = MinHoverForce + (range * localHoverHeight);
			}
			
			repulsorForce = gravityDirection * proportionalHeight * HoverForce * groundEffectFactor;
			repulsorHitDistance = hit.distance;
			repulsorHitNormal = hit.normal;
			
			hitPoint = hit.point;
			
			isGrounded = true;
			
			Debug.DrawLine( transform.position, hitPoint, Color.green );
			Debug.DrawLine( hitPoint, hitPoint + ( hit.normal * 5 ), Color.magenta );
		}
		else
		{
			Debug.DrawLine( transform.position, transform.position + gravityDirection * 5, Color.red );
			isGrounded = false;
		}
	}
	
	public void SetupDirection( TrackDirection direction )
	{
		layerMask = Track.GetLayerMaskForDirection( direction );
		
		enabled = true;
	}
	
	public void ResetHoverForces()
	{
		repulsorForce = Vector3.zero;
		PID.Reset();
	}
}
