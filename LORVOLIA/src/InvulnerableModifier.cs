using UnityEngine;
using QRCModuleInterface.Racer;
using QRCModuleInterface.RacerModifiers;

/// <summary>
/// This modifier represents permanent invulnerability.
/// </summary>
public class InvulnerableModifier : FirewallModifier {
	
	/// <summary>
	/// Kept as ARacerBase because StartInvulnerability and StopInvulnerability are called on it.
	/// </summary>
	private ARacerBase rBase;
	
	/// <summary>
	/// Flag, whether this invulnerability is visible or invisible --
	/// that means the ship glows or not.
	/// </summary>
	private bool visible;
	
	/// <summary>
	/// Initializes a new instance of the <see cref="InvulnerableModifier"/> class.
	/// </summary>
	/// <param name='target'>
	/// Affected racer.
	/// </param>
	/// <param name='duration'>
	/// Duration of the effect.
	/// </param>
	/// <param name='visibleBlinking'>
	/// Whether the effect should be visible or not.
	/// </param>
	public InvulnerableModifier(ARacerBase target, float duration, bool visibleBlinking) : base(target.Armor, target.Shield, duration) {
		rBase = target;
		visible = visibleBlinking;
	}
	
	/// <summary>
	/// Getter/setter for the boolean indicating whether this effect is visible or not.
	/// </summary>
	/// <value>
	/// Visible?
	/// </value>
	public bool Visible {
		get {
			return visible; 
		}
		set {
			if(visible != value) {
				// Toggling IsEnabled raises EnabledChanged, so the list and its listeners see the
				// change in visibility.
				IsEnabled = false;
				visible = value;
				IsEnabled = true;
			}
		}
	}
	
	/**
	 * Overrides AModifier.OnAdd(RacerModifierList).
	 * 
	 * @param list	The list, to which this modifier was added.
	 */
	public override void OnAdd(IRacerModifierList list) {
		// On clients nothing is applied; the base firewall behaviour and the invulnerability start
		// only where Network.isClient is false.
		if(Network.isClient) {
			return;
		}
		
		base.OnAdd(list);
		rBase.StartInvulnerability();
	}
	
	/**
	 * Overrides AModifier.OnRemove(RacerModifierList).
	 * 
	 * @param list	The list, from which this modifier was removed.
	 */
	public override void OnRemove(IRacerModifierList list) {
		if(Network.isClient) {
			return;
		}
		
		base.OnRemove(list);
		rBase.StopInvulnerability();
	}
	
	/**
	 * Overrides AModifier.GetModifierTypeAsInt().
	 * 
	 * @return 21.
	 */
	public override int GetModifierTypeAsInt() {
		// Invisible invulnerability reports -1, the same as untyped modifiers.
		return visible ? 21 : -1;
	}
}
