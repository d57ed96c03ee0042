/*
 * Gives a racer a heat aura. Init creates a child trigger sphere sized from range and requests an
 * effect asset, which changeAsset places under that sphere. The sphere heats nothing until
 * StartHeat adds a DTHeatupZoneTrigger to it, so Init must come first. Each frame Update pins the
 * sphere to the racer's ground point and ground normal. The racer's death switches the sphere and
 * its effect off, and OnDestroy destroys them.
 */
using QRCModuleInterface;
using System;
using LORVOLIA.GameIndependent.Shared.EventSystem;
using LORVOLIA.GameIndependent.Shared.Utility;
using QRCModuleInterface.RacerModifiers;
using QRCModuleInterface.Racer;
using UnityEngine;

internal class DTHeatupZoneBehavior : MonoBehaviour, IAssetObserver {

	IPlayer player;
	IRacerBase rBase;
	public float heatPerSecond = 10.0f;
	GameObject triggerObj;

	public void Init(IPlayer player, float range, float heatPerSecond, int auraEffectId, bool scaleVisualObject) {
		this.player = player;
		this.heatPerSecond = heatPerSecond;
		this.rBase = (this.player != null ? this.player.Racer : null);

		if (this.rBase != null) {
			this.rBase.SubscribeRacerEventHandler(RacerAttributesEventDispatcher.EventTypes.RACER_DEAD, this.OnRacerDead);
		}

		this.triggerObj = new GameObject();
		this.triggerObj.name = "HeatAura Trigger";
		this.triggerObj.transform.parent = this.gameObject.transform;
		this.triggerObj.transform.localPosition = Vector3.zero;
		this.triggerObj.transform.localRotation = Quaternion.identity;
		// The Ignore Raycast layer keeps the trigger sphere out of raycasts.
		this.triggerObj.layer = LayerMask.NameToLayer("Ignore Raycast");
		// Range either scales the whole object, effect included, or only sets the collider radius.
		// Example: range 10 with scaling gives the default 0.5 radius times 10, so 5 units;
		// without scaling it gives 10 units.
		if (scaleVisualObject) {
			this.triggerObj.transform.localScale *= range;
		}

		var sphere = this.triggerObj.AddComponent<SphereCollider>();
		if (!scaleVisualObject) {
			sphere.radius = range;
		}
		sphere.isTrigger = true;

		var holder = AssetManager.Instance;
		holder.GetGameObject(auraEffectId, this);
	}

	void OnRacerDead(object sender, ActionEventArgs args) {
		if (this.triggerObj != null) {
			this.triggerObj.SetActiveRecursively(false);
		}
	}

	public void StartHeat() {
		if (this.triggerObj != null) {
			var trig = this.triggerObj.AddComponent<DTHeatupZoneTrigger>();
			// Only colliders carrying the same tag as this racer's object are heated.
			trig.WhiteTags = new string[] { this.gameObject.tag };
			trig.heatPerSecond = this.heatPerSecond;
		}
	}

	void Update() {
		if (this.triggerObj != null && this.rBase != null) {
			// The sphere follows the ground under the racer, not the racer's body.
			this.triggerObj.transform.position = this.rBase.ExternalGravMechanics.GroundPoint;
			this.triggerObj.transform.rotation = Quaternion.LookRotation(this.transform.forward, this.rBase.ExternalGravMechanics.GroundNormal);
		}
	}

	void OnDestroy() {
		this.player = null;

		if (this.rBase != null) {
			this.rBase.UnsubscribeRacerEventHandler(RacerAttributesEventDispatcher.EventTypes.RACER_DEAD, this.OnRacerDead);
			this.rBase = null;
		}

		if (this.triggerObj != null) {
			GameObject go = this.triggerObj;
			GameObject.Destroy(go);
			this.triggerObj = null;
		}
	}

	public void changeAsset(int key, UnityEngine.Object go) {
		GameObject effect = go as GameObject;
		// If the trigger is already gone, the delivered asset is destroyed instead of being left
		// orphaned.
		if (effect != null && this.triggerObj != null) {
			effect.transform.parent = this.triggerObj.transform;
			effect.transform.localPosition = Vector3.zero;
			effect.transform.localRotation = Quaternion.identity;
			// The effect is hidden if it arrives after the racer has died.
			effect.SetActiveRecursively(!this.rBase.IsDead);
		} else {
			UnityEngine.Object.Destroy(go);
		}
	}
}
