using UnityEngine;
using QRCModuleInterface.RacerModifiers;
using QRCModuleInterface.Racer;

/// <summary>
/// Temporary knockback; its strength fades linearly from 1 to 0 over its duration.
/// </summary>
public class HitModifier : AbstractDurableModifier {
    private AGravitationMechanics gravMech;
    private Vector3 addedSpeed = Vector3.zero;

	/// <summary>
	/// Initializes a new instance of the <see cref="HitModifier"/> class with a duration and a vector by which the speed should be increased.
	/// </summary>
	/// <param name="target">Target.</param>
	/// <param name="duration">Duration.</param>
	/// <param name="addedSpeed">Added speed.</param>
    public HitModifier(AGravitationMechanics target, float duration, Vector3 addedSpeed) : base(duration) {
		gravMech = target;
		this.addedSpeed = addedSpeed;
	}

	/// <summary>
	/// Gets the added speed.
	/// </summary>
	/// <value>The added speed.</value>
	public Vector3 AddedSpeed {
		get {
			return addedSpeed;
		}
	}

	/// <summary>
	/// Returns the strength of the hit, that means: how far are we at the current time from the beginning of the hit
	/// triggered duration.
	/// </summary>
	/// <value>The strength.</value>
	public float Strength {
		get {
			float str = 0.0F;
			// Zero once the time is up, or when the duration is not positive, which also avoids
			// dividing by zero.
			if(duration > 0.0F && UnityNetworkTimer.MyTime < startTime + duration) {
				// Remaining fraction of the duration: after 1 s of a 4 s hit the strength is (4 -
				// 1) / 4 = 0.75.
				str = ((float)duration - (float)(UnityNetworkTimer.MyTime - startTime))/(float)duration;
			}
			return str;
		}
	}
	
	/**
	 * Overrides AModifier.OnAdd(RacerModifierList).
	 * 
	 * @see AModifier.OnAdd(RacerModifierList)
	 * @param list	The list, to which this modifier was added.
	 */
	public override void OnAdd(IRacerModifierList list)   {
		// Only one hit is tracked per gravity mechanic; adding a second hit replaces the reference
		// to the first.
		gravMech.HitMod = this;
	}
	
	/**
	 * Overrides AModifier.OnRemove(RacerModifierList).
	 * 
	 * @see AModifier.OnRemove(RacerModifierList)
	 * @param list	The list, from which this modifier was removed.
	 */
	public override void OnRemove(IRacerModifierList list) {
		gravMech.HitMod = null;
	}

	/// <summary>
	/// Extends the duration of the hit including additional speed.
	/// </summary>
	/// <param name="extraTime">Extra time.</param>
	/// <param name="addedSpeed">Added speed.</param>
	public void ExtendDuration(float extraTime, Vector3 addedSpeed) {
		if(extraTime > 0.0F) {
			// Makes sure at least extraTime remains from now without shortening the hit: 1 s into
			// a 3 s hit, extending by 1 s leaves the duration at 3.
			duration = Mathf.Max(duration, extraTime+(float)(UnityNetworkTimer.MyTime - startTime));
			// Added speeds accumulate over every extension.
			this.addedSpeed += addedSpeed;
		}
	}

	/**
	 * Overrides AModifier.GetModifierTypeAsInt().
	 * 
	 * @return 32.
	 */
	public override int GetModifierTypeAsInt() {
		return 32;
	}
}
