/*
 * Gives a set of other racers a damage-reducing shield for as long as the carrier's own racer
 * lives. Each time a shielded racer respawns it gets a fresh DTSupportDamageModifier built with
 * damageFactor, and when the carrier dies every modifier is taken off again. An effect asset is
 * requested in Init and delivered later through changeAsset. Its children become beams, one per
 * shielded racer, that Update turns toward their racers each frame, and its material is copied to
 * every modifier's visual. Init must run before Update or any handler, because it creates the
 * index-aligned arrays they use.
 */
using QRCModuleInterface;
using System;
using System.Collections.Generic;
using System.Linq;
using LORVOLIA.GameIndependent.Shared.EventSystem;
using LORVOLIA.GameIndependent.Shared.Utility;
using QRCModuleInterface.RacerModifiers;
using QRCModuleInterface.Racer;
using UnityEngine;

internal class DTDamageReductionSupportBehavior : MonoBehaviour, IAssetObserver {

	IPlayer player;
	IRacerBase[] supportedRacers;
	/// <summary>
	/// Index-aligned with supportedRacers; entry i stays null until changeAsset assigns the
	/// effect's i-th child, and stays null for good if the effect has fewer children than there are
	/// racers.
	/// </summary>
	Transform[] beamEffects;
	public float damageFactor = 0.5f;
	private IRacerBase rBase;
	private GameObject effect;
	/// <summary>
	/// Index-aligned with supportedRacers; entry i holds the modifier made at that racer's latest
	/// respawn, and is replaced on each respawn.
	/// </summary>
	private DTSupportDamageModifier[] mods;

	public GameObject Effect {
		get {
			return this.effect;
		}
		// Destroys any previous effect before taking the new one and parents it to the carrier, so
		// it relies on Init having set rBase.
		protected set {
			if (this.effect != null) {
				GameObject.Destroy(this.effect);
			}
			this.effect = value;
			this.effect.transform.parent = this.rBase.UnityObject.transform;
			this.effect.transform.localPosition = Vector3.zero;
			this.effect.transform.localRotation = Quaternion.identity;
			// The effect shows only while the carrier is alive.
			this.effect.SetActiveRecursively(!this.rBase.IsDead);
		}
	}

	public void Init(IPlayer ownPlayer, IRacerBase[] others, int shieldSupportAssetId, float damageFactor) {
		this.damageFactor = damageFactor;
		this.player = ownPlayer;
		// Without a player there is no carrier, so no death handler is subscribed.
		this.rBase = (this.player != null ? this.player.Racer : null);

		if (this.rBase != null) {
			this.rBase.SubscribeRacerEventHandler(RacerAttributesEventDispatcher.EventTypes.RACER_DEAD, this.OnRacerDead);
		}

		// A null list becomes empty, so the loops below and in Update and OnDestroy simply do
		// nothing.
		this.supportedRacers = others ?? new IRacerBase[0];
		this.beamEffects = new Transform[this.supportedRacers.Length];
		this.mods = new DTSupportDamageModifier[this.supportedRacers.Length];

		foreach (var r in this.supportedRacers) {
			r.SubscribeRacerEventHandler(RacerAttributesEventDispatcher.EventTypes.RACER_RESPAWNED, OnOtherRespawned);
			r.SubscribeRacerEventHandler(RacerAttributesEventDispatcher.EventTypes.RACER_DEAD, OnOtherDead);
			// Calling the respawn handler directly shields racers already on the track now, rather
			// than at their next respawn.
			OnOtherRespawned(r, null);
		}

		var holder = AssetManager.Instance;
		// The asset manager answers by calling changeAsset, so the effect and beams may still be
		// null while the handlers run.
		holder.GetGameObject(shieldSupportAssetId, this);
	}

	void Update() {
		for (int i = 0; i < this.supportedRacers.Length; i++) {
			if (this.beamEffects[i] != null) {
				// The beam points from its own position to its racer, keeping the carrier's up so
				// it rolls with the carrier.
				Vector3 dir = (this.supportedRacers[i].UnityObject.transform.position - this.beamEffects[i].position);
				Quaternion rot = Quaternion.LookRotation(dir, this.transform.up);
				this.beamEffects[i].rotation = rot;
			}
		}
	}

	void OnDestroy() {
		if (this.rBase != null) {
			this.rBase.UnsubscribeRacerEventHandler(RacerAttributesEventDispatcher.EventTypes.RACER_DEAD, this.OnRacerDead);
			this.rBase = null;
		}
		this.player = null;

		foreach (var r in this.supportedRacers) {
			r.UnsubscribeRacerEventHandler(RacerAttributesEventDispatcher.EventTypes.RACER_RESPAWNED, OnOtherRespawned);
			r.UnsubscribeRacerEventHandler(RacerAttributesEventDispatcher.EventTypes.RACER_DEAD, OnOtherDead);
		}
		this.supportedRacers = null;

		if (this.effect != null) {
			GameObject go = this.effect;
			GameObject.Destroy(go);
			this.effect = null;
		}
	}

	private void OnOtherDead(object sender, ActionEventArgs args) {
		var r = sender as IRacerBase;
		if (r != null && this.enabled) {
			// IndexOf returns -1 for a sender that is not shielded, which skips it.
			int idx = Array.IndexOf(this.supportedRacers, r);
			if (idx >= 0 && this.beamEffects[idx] != null) {
				this.beamEffects[idx].gameObject.SendMessage("OnlyShowLingeringEffects");
			}
		}
	}

	private void OnOtherRespawned(object sender, ActionEventArgs args) {
		var r = sender as IRacerBase;
		if (r != null && this.enabled) {
			int idx = Array.IndexOf(this.supportedRacers, r);
			if (idx >= 0) {
				// A new modifier is made on every respawn; the -1.0f duration is passed through
				// unchanged to the base modifier.
				this.mods[idx] = new DTSupportDamageModifier(r, this.damageFactor, -1.0f);
				r.ExternalModifiers.Add(this.mods[idx]);
				DTSupportDamageModifier mod = this.mods[idx];
				// If the effect has not arrived yet, changeAsset sets the material later for all
				// existing modifiers.
				if (this.effect != null) {
					mod.SetMaterial(this.effect.renderer.material);
				}
				if (this.beamEffects[idx] != null) {
					this.beamEffects[idx].gameObject.SendMessage("ReactivateEffects");
				}
			}
		}
	}

	void OnRacerDead(object sender, ActionEventArgs args) {
		for (int i = 0; i < this.supportedRacers.Length; i++) {
			// mods[i] can be null if that racer was never shielded; it is removed only if its list
			// still holds it.
			if (this.supportedRacers[i].ExternalModifiers.Contains(this.mods[i])) {
				this.supportedRacers[i].ExternalModifiers.Remove(this.mods[i]);
			}
		}
		if (this.effect != null) {
			this.effect.SendMessage("OnlyShowLingeringEffects");
		}
	}

	public void changeAsset(int key, UnityEngine.Object go) {
		GameObject effect = go as GameObject;
		// A delivered object that is not a GameObject, or that arrives while this component is
		// disabled, is destroyed.
		if (effect != null && this.enabled) {
			this.Effect = effect;

			// Example: with two shielded racers and an effect with three children, children 0 and
			// 1 become the beams for racers 0 and 1, and child 2 is switched off.
			for (int i = 0; i < effect.transform.childCount; i++) {
				if (i < this.beamEffects.Length) {
					this.beamEffects[i] = effect.transform.GetChild(i);
				} else {
					effect.transform.GetChild(i).gameObject.SetActiveRecursively(false);
				}
			}
			foreach (var mod in this.mods) {
				if (mod != null) {
					mod.SetMaterial(this.effect.renderer.material);
				}
			}
		} else {
			UnityEngine.Object.Destroy(go);
		}
	}
}
