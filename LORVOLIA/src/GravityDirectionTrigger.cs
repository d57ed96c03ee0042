/*
 * Changes a racer's gravity direction when it enters the pad. It sets the racer's ungrounded
 * gravity to the pad's flip direction, turned into world space and given the magnitude of
 * Physics.gravity. It then adds a GravityDirectionModifier that carries this gravity, a
 * world-space push offset, the pad's forward axis and two durations. Editor gizmos draw these
 * vectors.
 */
using System;
using UnityEngine;
using LORVOLIA.GameIndependent.Shared.DebugLog;
using QRCModuleInterface;
using QRCModuleInterface.Racer;
using QRCModuleInterface.RacerModifiers;

public class GravityDirectionTrigger : GenericTriggerPad
{

	public Vector3 flipGravityDirection = new Vector3(0, -1, 0);
	public float flipDuration = 0.5f;
	public float holdGravityAfterFlip = 2.0f;
	public Vector3 pushOffset = Vector3.zero;
	public override void TriggerBehaviorOnEnter( GameObject obj )
	{
		DebugLog.Info("Activating GravFlip");
		RacerBase racerRoot = obj.GetComponent<RacerBase>();
		
		// The type check means a racer already under a gravity-direction modifier is ignored, so
		// effects do not stack.
		if (racerRoot != null && !racerRoot.Modifiers.Contains(typeof(GravityDirectionModifier)))
		{
			// Example: with flip (0,-1,0) on a pad rotated 180° about z, the world direction is
			// (0,1,0), scaled by the scene's gravity strength.
			racerRoot.GravitationMechanics.UngroundedGravity = this.transform.TransformDirection(flipGravityDirection).normalized * Physics.gravity.magnitude;
			// config[0] overrides the flip duration and config[1] the hold time; each falls back
			// to its field when the array is too short.
			var duration = config != null && config.Length > 0 ? config[0] : flipDuration;
			var holdDuration = config != null && config.Length > 1 ? config[1] : holdGravityAfterFlip;
			// Clamps the values: config {0, -1} becomes a duration of 0.01 and a hold of 0.
			if (duration < 0.01f)
				duration = 0.01f;
			if (holdDuration < 0)
				holdDuration = 0;
			GravityDirectionModifier gdmod = new GravityDirectionModifier(racerRoot, racerRoot.GravitationMechanics,
			                                                              racerRoot.GravitationMechanics.UngroundedGravity,
			                                                              transform.TransformDirection(pushOffset),
			                                                              duration, holdDuration, gameObject.transform.forward);
			racerRoot.Modifiers.Add(gdmod);
		}
	}
	
	public override void TriggerBehaviorOnStay( GameObject obj )
	{
		
	}
	
	public override void TriggerBehaviorOnExit( GameObject obj )
	{
		
	}

	/// <summary>
	/// White shows the flip direction (length 10), magenta the push offset at its true length, and
	/// cyan the pad's forward axis (length 10).
	/// </summary>
	void OnDrawGizmos()
	{
		Vector3 start = transform.position;
		Gizmos.color = Color.white;
		Vector3 worldFlipsDir = transform.TransformDirection(flipGravityDirection);
        Gizmos.DrawLine(start, start + worldFlipsDir * 10);
		Gizmos.color = Color.magenta;
		Vector3 worldPushOffset = transform.TransformDirection(pushOffset);
		Gizmos.DrawLine(start, start + worldPushOffset);
        Gizmos.color = Color.cyan;
		Gizmos.DrawLine(start, start + transform.forward * 10);

    }

}
