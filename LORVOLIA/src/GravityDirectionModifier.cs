using UnityEngine;
using System;
using System.Collections.Generic;
using QRCModuleInterface.Racer;
using QRCModuleInterface.RacerModifiers;

/// <summary>
/// Modifier representing a change in gravity.
/// </summary>
public class GravityDirectionModifier : ARacerModifier {
	
	/// <summary>
	/// The affected player.
	/// </summary>
	private IRacerBase rBase;

	/// <summary>
	/// The gravity mechanics applied to the player.
	/// </summary>
	private AGravitationMechanics gravMech;
	
	/// <summary>
	/// The hint direction, which represents the preferred "forward" or "forward-ish" direction.
	/// </summary>
	private Vector3 hintDirection;
	
	/// <summary>
	/// The newly set gravity vector.
	/// </summary>
	private Vector3 newGravity;

	/// <summary>
	/// The push applied to the player to flip them.
	/// </summary>
	private Vector3 flipPush;
	
	/// <summary>
	/// The duration of the flip modifier.
	/// </summary>
	private float flipDuration;

	/// <summary>
	/// The duration, for which the new gravity direction is held after the modifier expires.
	/// </summary>
	private float gravHoldTime;
	
	/// <summary>
	/// The angle by which the ship is flipped
	/// </summary>
	private float rotAngle;
	
	/// <summary>
	/// The axis of of the rotation caused by flipping
	/// </summary>
	private Vector3 corrAxis;
	
	/// <summary>
	/// The angle by which the ship is rotated around the correction axis in order to face the hint direction
	/// </summary>
	private float corrAngle;
	
	/// <summary>
	/// Sign applied to the forward axis so the flip turns the same way as the computed rotation
	/// axis.
	/// </summary>
	private int rotAxisFactor = 1;
	
	/// <summary>
	/// Specifies the amount of forward movement the vehicle has to do.
	/// </summary>
	private float leftoverPush = 1f;
	
	/// <summary>
	/// Specifies the amount of flipping to be done besides gravity.
	/// </summary>
	private float leftoverAngle = 1.0F;
	
	/// <summary>
	/// Specifies the amount of correction rotation to be done.
	/// </summary>
	private float leftoverCorr = 1f;
	
	/// <summary>
	/// Initializes a new instance of the <see cref="GravityDirectionModifier"/> class.
	/// </summary>
	/// <param name='newGravity'>
	/// The intended new gravity vector.
	/// </param>
	/// <param name='push'>
	/// The forward push on the player.
	/// </param>
	/// <param name='duration'>
	/// The duration of the flip.
	/// </param>
	/// <param name='holdTime'>
	/// The duration, for which the new gravity is held in place. Beware of calling this too many times.
	/// </param>
	public GravityDirectionModifier(IRacerBase target, AGravitationMechanics targetGravMech, Vector3 newGravity, 
	                                Vector3 push, float duration, float holdTime, Vector3 hintDirection) {
		rBase = target;
		gravMech = targetGravMech;
		this.newGravity = newGravity;
		this.hintDirection = hintDirection;
		flipPush = push;
		flipDuration = duration;
		gravHoldTime = holdTime;
		character = ModifierCharacter.NONE;
		prohibitors = new Type[0];
	}
	
	/// <summary>
	/// Calculates the transformation on the gravitation mechanics.
	/// </summary>
	/// <param name='posOffset'>
	/// A pointer to the position offset to modify.
	/// </param>
	/// <param name='rotOffset'>
	/// A pointer to the rotation offset to modify.
	/// </param>
	private void ModGravTransform(ref Vector3 posOffset, ref Quaternion rotOffset) {
		if(!IsExpired) {
			// Fraction of the flip done in this frame; 0.02 s of a 0.5 s flip gives 0.04. A zero
			// duration gives infinity, and the clamps below then use up the whole leftover in one
			// frame.
			float factor = Time.deltaTime / flipDuration;
			
			// The correction angle to turn at this fixed update
			float cAngle = corrAngle * factor;
			// Clamping to the leftover stops the frame-based steps from overshooting the total
			// correction angle.
			cAngle = cAngle > leftoverCorr ? leftoverCorr : cAngle;
			
			// Angle to turn at this fixed update
			float angle = rotAngle * factor;
			angle = angle > leftoverAngle ? leftoverAngle : angle;
			
			// Create an offset quaternion for this fixed update angle and axis.
			rotOffset = Quaternion.AngleAxis(cAngle, corrAxis) * Quaternion.AngleAxis(angle, rBase.UnityObject.transform.forward * rotAxisFactor) * rotOffset;
			
			// Subtract the used up angles
			leftoverAngle -= angle;
			leftoverCorr -= cAngle;
			
			// The push is spent over the same duration as the rotation, clamped to what is left of
			// the total magnitude.
			float pushThis = factor * flipPush.magnitude;
			pushThis = pushThis > leftoverPush ? leftoverPush : pushThis;
			posOffset += flipPush.normalized * (pushThis);
			
			// Subtract the used up push
			leftoverPush -= pushThis;
			
			// Expire when the flip is done.
			if(leftoverAngle == 0f) {
				// Expiry depends on leftoverAngle reaching exactly zero, which the clamp above
				// achieves on the final step.
				IsExpired = true;
			}
		}
	}
	
	private void ModepulsorsEnabled(ref bool val) {
		// Repulsors stay off for as long as this modifier is subscribed, so hovering does not
		// fight the flip.
		val = false;
	}
	
	/**
	 * Overrides AModifier.OnAdd(RacerModifierList).
	 * 
	 * @see AModifier.OnAdd(RacerModifierList)
	 * @param list	The list, to which this modifier was added.
	 */
	public override void OnAdd(IRacerModifierList list) {

		gravMech.ModifyRepulsorsEnabled += ModepulsorsEnabled;
		// The offsets of the gravity system are modified for the duration of this modifier
		gravMech.ModifyOffset += ModGravTransform;

		// Remove other gravity direction modifiers, if existent
		GravityDirectionModifier[] mods = rBase.ExternalModifiers.GetModifiers<GravityDirectionModifier>();
		// Only one gravity flip may run at a time; earlier ones are removed so their offsets do
		// not stack.
		foreach(GravityDirectionModifier gMod in mods) {
			if(gMod != this) {
				rBase.ExternalModifiers.Remove(gMod);
			}
		}
		// A pending return to normal gravity from an earlier flip must not cut into this one.
		gravMech.CancelInvoke("SetGravityBackToNormal");
		
		// Rotation from the racer's current up to the new up, which is the opposite of the new
		// gravity.
		Quaternion rot = Quaternion.FromToRotation(gravMech.transform.TransformDirection(Vector3.up), -newGravity.normalized);
		Vector3 fwd = gravMech.transform.TransformDirection(Vector3.forward);
		
		// Calculate rotation
		Vector3 rotAx;
		rot.ToAngleAxis(out rotAngle, out rotAx);
		
		// ToAngleAxis returns a positive angle with some axis; the flip is applied around forward,
		// so the sign of the axis relative to forward picks the direction.
		if(Vector3.Dot(rotAx, fwd) < 0F) {
			rotAxisFactor = -1;
		} 
		else {
			rotAxisFactor = 1;
		}
		
		if(rotAngle < -170) {
			// Maps angles below -170 into the positive range, e.g. -180 becomes 180.
			rotAngle = 360 + rotAngle;
		}
		
		// Set this to be the rotation to travel
		leftoverAngle = rotAngle;
		
		// Set the amount of forward movement
		leftoverPush = flipPush.magnitude;

		// Calculate the correction turn
		(Quaternion.FromToRotation(gravMech.transform.forward, hintDirection)).ToAngleAxis(out corrAngle, out corrAxis);
		
		// The correction rotation turns the nose toward hintDirection over the same duration as
		// the flip.
		leftoverCorr = corrAngle;
	}
	
	/**
	 * Overrides AModifier.OnRemove(RacerModifierList).
	 * 
	 * @see AModifier.OnRemove(RacerModifierList)
	 * @param list	The list, from which this modifier was removed.
	 */
	public override void OnRemove(IRacerModifierList list) {
		gravMech.ModifyRepulsorsEnabled -= ModepulsorsEnabled;
		gravMech.ModifyOffset -= ModGravTransform;
		
		// Hold the gravity direction for a specific time
		gravMech.Invoke("SetGravityBackToNormal", gravHoldTime);
	}
	
	/**
	 * Overrides AModifier.GetModifierTypeAsInt().
	 * 
	 * @returns 11.
	 */
	public override int GetModifierTypeAsInt() {
		return 11;
	}
}
