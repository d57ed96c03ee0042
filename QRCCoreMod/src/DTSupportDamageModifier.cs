/*
 * An incoming-damage modifier that passes the same factor for both the racer's armor and its
 * shield, and also shows a visual shield. When added, it clones the racer's child named "Firewall"
 * and places the clone beside the original; when removed, it destroys that clone. SetMaterial
 * restyles the clone, and does nothing while no clone exists.
 */
using QRCModuleInterface;
using LORVOLIA.GameIndependent.Shared.Utility;
using QRCModuleInterface.RacerModifiers;
using QRCModuleInterface.Racer;
using UnityEngine;

internal class DTSupportDamageModifier : IncomingDamageModifier {
	Transform racerTransform;
	GameObject effectGo;

	public DTSupportDamageModifier(IRacerBase racer, float damageFactor, float duration)
		: base(racer.ExternalArmor, racer.ExternalShield, damageFactor, damageFactor, duration) {
		this.racerTransform = racer.UnityObject.transform;
	}

	public override void OnAdd(IRacerModifierList list) {
		base.OnAdd(list);

		// If the racer has no such child, no visual is made and SetMaterial stays a no-op.
		GameObject e = LORVOLIAGameObject.FindChildObject(this.racerTransform.gameObject, "Firewall", true);
		if (e != null) {
			this.effectGo = GameObject.Instantiate(e) as GameObject;
			this.SetupVisualEffect(e.transform.parent);
		}
	}

	private void SetupVisualEffect(Transform effectParent) {
		this.effectGo.name = "DTShupportShield";
		// The clone's rotation is read before reparenting and written back as its local rotation
		// under the new parent.
		Quaternion localRot = this.effectGo.transform.localRotation;
		this.effectGo.transform.parent = effectParent;
		this.effectGo.transform.localPosition = Vector3.zero;
		this.effectGo.transform.localRotation = localRot;
		this.effectGo.SetActiveRecursively(true);
	}

	public void SetMaterial(Material mat) {
		if (this.effectGo != null) {
			this.effectGo.renderer.material = mat;
		}
	}

	public override void OnRemove(IRacerModifierList list) {
		base.OnRemove(list);

		GameObject.Destroy(this.effectGo);
		this.effectGo = null;
		this.racerTransform = null;
	}
}
