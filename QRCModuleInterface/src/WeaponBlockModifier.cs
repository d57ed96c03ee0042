using UnityEngine;
using QRCModuleInterface;
using QRCModuleInterface.Racer;
using QRCModuleInterface.RacerModifiers;

/// <summary>
/// A generic modifier affecting the racers weapons.
/// </summary>
public class WeaponBlockModifier : AbstractDurableModifier {
	
	private IRacerWeapon weapon;
	
	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="targetWeapon">Racer's weapon component.</param>
	/// <param name="duration">How long the modifier will take effect in seconds.</param>
	public WeaponBlockModifier(IRacerWeapon targetWeapon, float duration) : base(duration) {
		this.weapon= targetWeapon;
		
		// The character is left at its default; priority 5 places this after lower-priority
		// handlers.
		priority= 5;
	}
	
	/// <summary>
	/// Hnadles the Multicust event.
	/// </summary>
	private void ModCanShoot (ref bool val) {
		// Forces false no matter what the earlier handlers decided.
		val= false;
	}
	
	public override void OnAdd (IRacerModifierList list) {

		weapon.ModifyCanShoot += ModCanShoot;
	}
	
	public override void OnRemove (IRacerModifierList list) {

		weapon.ModifyCanShoot -= ModCanShoot;
	}
	
	public override int GetModifierTypeAsInt() {
		return (int)ModifierType.NONE;
	}
}
