using UnityEngine;
using QRCModuleInterface;
using QRCModuleInterface.RacerModifiers;

/// <summary>
/// A modifier that takes effect for a limited time.
/// </summary>
public abstract class AbstractDurableModifier : ARacerModifier {

	/// <summary>
	/// Gets the duration.
	/// </summary>
	/// <value>The duration.</value>
	public float Duration { get { return duration; } }
	
	/// <summary>
	/// Gets the start time.
	/// </summary>
	/// <value>The start time.</value>
	public float StartTime { get { return startTime; } }

	/// <summary>
	/// The duration in seconds, negative for no durability.
	/// </summary>
	protected float duration= 0.0f;

	/// <summary>
	/// The start time of the modifier in seconds.
	/// </summary>
	protected float startTime= 0.0f;
	
	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="duration">How long the modifier will take effect in seconds. Negative values will disable the modifier.</param>
	public AbstractDurableModifier(float duration) {
		// The timer starts at construction, not when the modifier is added to a list.
		this.duration = duration;

		this.startTime = Time.time;
	}

	/// <summary>
	/// Checks if the modifier has expired alredy.
	/// </summary>
	/// <value>Indicitor.</value>
	public override bool IsExpired {
		get {
			if (this.duration >= 0) {
				// Expires strictly after startTime + duration, so a duration of 0 still counts as
				// active during the frame it was created.
				return this.startTime+this.duration < Time.time || base.IsExpired;
			}
			else {
				// A negative duration never expires on time, and the Expire flag is ignored as
				// well.
				return false;
			}
		}
	}

	/// <summary>
	/// Extends the duration of the modifier.
	/// </summary>
	/// <param name="extraTime">Extra time.</param>
	public virtual void ExtendDuration (float extraTime) {
		// Only increases the total, e.g. 10 seconds started 4 seconds ago, extended by 8, becomes
		// max(10, 12) = 12.
		if (extraTime > 0 && duration >= 0) {
			// extend duration
			duration= Mathf.Max(duration, extraTime + (Time.time-startTime));
		}
		else {
			// disable modifier
			Expire();
		}
	}
	
	public override float GetModifierDuration() {
		// Returns the extended total, not the time left.
		return duration;
	}
}
