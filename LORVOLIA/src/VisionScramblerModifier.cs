using UnityEngine;
using QRCModuleInterface.RacerModifiers;
using QRCModuleInterface.Racer;

/// <summary>
/// Modifier representing a scrambled vision effect.
/// </summary>
public class VisionScramblerModifier : AbstractDurableModifier {
	
	/// <summary>
	/// Starts at 1 and only ever grows; nothing here resets it.
	/// </summary>
	private float lockOnTimeExtension = 1.0f;
	
	/// <summary>
	/// Initializes a new instance of the <see cref="VisionScramblerModifier"/> class.
	/// </summary>
	/// <param name='duration'>
	/// The duration of the effect.
	/// </param>
	public VisionScramblerModifier(float duration) : base(duration) {
	}
	
	/// <summary>
	/// Getter for the lock on time extension.
	/// </summary>
	/// <value>
	/// The lock on time extension.
	/// </value>
	public float LockOnTimeExtension {
		get {
			return lockOnTimeExtension;
		}
	}
	
	/// <summary>
	/// Method to be called when this modifier is added to a list.
	/// </summary>
	/// <param name='list'>
	/// The list, to which this modifier was added.
	/// </param>
	public override void OnAdd(IRacerModifierList list) {
	}
	
	/// <summary>
	/// Actions to take when this modifier is removed from a list.
	/// </summary>
	/// <param name='list'>
	/// The list, from which this modifier was removed.
	/// </param>
	public override void OnRemove(IRacerModifierList list) {
	}
	
	/// <summary>
	/// Extends the duration of this modifier.
	/// </summary>
	/// <param name='extraTime'>
	/// The amount in seconds to extend this modifier's duration with.
	/// </param>
	public override void ExtendDuration(float extraTime) {
		if(extraTime > 0.0F) {
			// Adds to the total duration, so time already elapsed is not counted again; extraTime
			// of zero or less is ignored.
			duration += extraTime;
		}
	}

	/// <summary>
	/// Increases the amount of lock on time by a specified amount.
	/// </summary>
	/// <param name="increase"></param>
	public void LockonIncreaseAmount(float increase) {
		// No sign check, so a negative increase lowers the extension.
		lockOnTimeExtension += (increase);
	}
	
	/// <summary>
	/// Returns the type of this modifier as an int.
	/// </summary>
	/// <returns>
	/// Always 12.
	/// </returns>
	public override int GetModifierTypeAsInt() {
        return 12;
    }
}
