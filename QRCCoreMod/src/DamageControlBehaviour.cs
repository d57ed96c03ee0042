/*
 * Tracks one racer's boost stage: time accumulates each frame, and each time it passes
 * boostInterval the stage either rises, if the racer is fast enough, or stays put, with the
 * interval restarting either way. Damage or a respawn drops the stage to 0. Every stage change
 * rewrites one DamageControlBoostModifier on the racer and raises MaxBoostStage when exceeded.
 */
using UnityEngine;
using QRCModuleInterface.Racer;
using QRCModuleInterface.RacerModifiers;
using LORVOLIA.GameIndependent.Shared.EventSystem;

internal class DamageControlBehaviour : MonoBehaviour
{
	public IRacerBase rBase;
	public float boostInterval;
	public float requiredSpeedFraction;
	public float topSpeedFraction;
	public float accelerationFraction;

	public int boostStage = 0;
	public float intervalTime = 0;

	public int MaxBoostStage { get; private set; } = 0;
	public float TimeSinceLastBoostCheck { get { return intervalTime; } }
	public int BoostCount = 0;
	public int DebuffCount = 0;

	public void Init(IRacerBase racer) {
		rBase = racer;
		rBase?.SubscribeRacerEventHandler(RacerAttributesEventDispatcher.EventTypes.RACER_RESPAWNED, OnRacerRespawned);
		rBase?.SubscribeRacerEventHandler(RacerAttributesEventDispatcher.EventTypes.DAMAGE_RECIEVED, OnDamage);
	}

	/// <summary>
	/// Stage s gives factors 1 + s × fraction; e.g. stage 3 with topSpeedFraction 0.05 gives a 1.15
	/// top-speed multiplier. The modifier is created once and then updated in place, so repeated
	/// calls never stack a second one.
	/// </summary>
	private void UpdateModifier(int newStage) {
		intervalTime = 0;
		boostStage = newStage;
		if (newStage > MaxBoostStage)
			MaxBoostStage = newStage;
		if (rBase != null) {
			var speed = 1f + boostStage * topSpeedFraction;
			var acceleration = 1f + boostStage * accelerationFraction;
			var mod = rBase.ExternalModifiers.GetModifier<DamageControlBoostModifier>();
			if (mod == null) {
				mod = new DamageControlBoostModifier(rBase.ExternalEngine, speed, acceleration);
				rBase.ExternalModifiers.Add(mod);
			}
			else {
				mod.SetValues(speed, acceleration);
			}
		}
	}

	void OnDestroy() {
		if (rBase != null) {
			rBase.UnsubscribeRacerEventHandler(RacerAttributesEventDispatcher.EventTypes.RACER_RESPAWNED, OnRacerRespawned);
			rBase.UnsubscribeRacerEventHandler(RacerAttributesEventDispatcher.EventTypes.DAMAGE_RECIEVED, OnDamage);
		}
		rBase = null;
	}

	void OnRacerRespawned(object sender, ActionEventArgs args) {
		UpdateModifier(0);
	}

	/// <summary>
	/// A debuff is counted only once at least one boost has been earned; the reset to stage 0
	/// happens regardless.
	/// </summary>
	public void OnDamage(object sender, ActionEventArgs args) {
		if (BoostCount > 0) {
			DebuffCount++;
		}
		UpdateModifier(0);
	}

	void Update() {
		intervalTime += Time.deltaTime;

		if (intervalTime > boostInterval && rBase != null) {
			// The threshold is relative to the current top speed, e.g. requiredSpeedFraction 0.8
			// with a top speed of 200 needs 160 or more.
			if (rBase.ExternalEngine.CurrentSpeed >= rBase.ExternalEngine.CurrentTopSpeed * requiredSpeedFraction) {
				BoostCount++;
				UpdateModifier(boostStage + 1);
			}
			else
				UpdateModifier(boostStage);
		}
	}
}
