/*
 * Boss component that absorbs a nearby NPC when its energy runs out. On the ENERGY_DEPLETED event,
 * with some NPC still alive, it records the time and raises BossEnergyDepleted. Once delay seconds
 * pass, Update searches each frame for the nearest racer in range, kills it and refills a fraction
 * of maximum energy. It then requests two effects, which changeAsset attaches to the victim and to
 * the boss.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using QRCModuleInterface;
using QRCModuleInterface.Racer;
using LORVOLIA.GameIndependent.Shared.EventSystem;

public class EnergySuckerBehavior : MonoBehaviour, IAssetObserver
{
	public IRacerBase LastTargetRacer { get; private set; }

	private IPlayer player;

	private IRacerBase rBase;

	private ARace race;

	public float delay;

	public float fraction;

	public float range;

	private GameObject loseEffect;

	private GameObject getEffect;

	/// <summary>
	/// -1 means no absorb is pending; otherwise this holds the Time.time when energy ran out.
	/// </summary>
	public float energyEmptyTime = -1.0f;

	private int energyLoseEffectID = -1;

	private int energyGetEffectID = -1;

	public event EventHandler<BossEnergyMessageEventArgs> BossEnergyDepleted;

	public void Init(IPlayer player, int loseEffectId, int getEffectId, float range, float absorbtionDelay, float absorbtionFraction, ARace match)
	{
		energyLoseEffectID = loseEffectId;
		energyGetEffectID = getEffectId;

		race = match;
		this.player = player;
		rBase = (this.player != null) ? this.player.Racer : null;
		if (rBase != null)
		{
			rBase.SubscribeRacerEventHandler(RacerAttributesEventDispatcher.EventTypes.ENERGY_DEPLETED, OnEnergyEmpty);
		}
		this.range = range;
		delay = absorbtionDelay;
		fraction = absorbtionFraction;
		energyEmptyTime = -1.0f;

		LastTargetRacer = null;
	}

	protected void OnDestroy()
	{
		BossEnergyDepleted = null;
		if (rBase != null)
		{
			rBase.UnsubscribeRacerEventHandler(RacerAttributesEventDispatcher.EventTypes.ENERGY_DEPLETED, OnEnergyEmpty);
			rBase = null;
		}
		player = null;
		race = null;
		LastTargetRacer = null;
		GameObject go;
		if (loseEffect != null)
		{
			go = loseEffect;
			UnityEngine.Object.Destroy(go);
			loseEffect = null;
		}
		if (getEffect != null)
		{
			go = getEffect;
			UnityEngine.Object.Destroy(go);
			getEffect = null;
		}
	}

	private void Update()
	{
		// The search repeats every frame until a racer comes within range; the timer stays set
		// meanwhile.
		if (energyEmptyTime >= 0.0f && Time.time - energyEmptyTime >= delay)
		{
			List<IPlayer> racers = race.GetPlayerPlacements();
			float closetDist = float.MaxValue;
			IRacerBase foundRacer = null;
			
			foreach(IPlayer p in racers)
			{
				// Skips the boss itself, the user, missing racers and dead ones.
				if (p != player && p != race.GetUserPlayer() && p.Racer != null && !p.Racer.IsDead)
				{
					float dist = Vector3.Distance(p.Racer.UnityObject.transform.position, rBase.UnityObject.transform.position);
					if (dist < range && dist < closetDist)
					{
						foundRacer = p.Racer;
						closetDist = dist;
					}
				}
			}

			if (foundRacer != null)
			{
				energyEmptyTime = -1.0f;
				LastTargetRacer = foundRacer;

				foundRacer.Die(new ESDamageSource(rBase));
				// With MaxEnergy 100 and fraction 0.3, the boss regains 30 energy.
				rBase.ExternalEngine.ChangeEnergy(rBase.ExternalEngine.MaxEnergy * fraction);
				
				LoadVisualEffects();
			}
		}
	}
	
	private void LoadVisualEffects()
	{
		AssetManager.Instance.GetGameObject(energyGetEffectID, this);
		AssetManager.Instance.GetGameObject(energyLoseEffectID, this);
	}

	private void OnEnergyEmpty(object sender, ActionEventArgs args)
	{
		// Ignores repeat events while an absorb is pending, and ignores the event when no NPC is
		// left to absorb.
		if (rBase != null && energyEmptyTime < 0 && AreNPCsAlive())
		{
			energyEmptyTime = Time.time;
			if (BossEnergyDepleted != null)
			{
				BossEnergyDepleted(this, new BossEnergyMessageEventArgs("LV_EnergySucker_Charge_Warning", delay));
			}
		}
	}

	private bool AreNPCsAlive()
	{
		// Starts at index 2, so the first two players are never counted as NPCs.
		for (int i = 2; i < race.Players.Count; ++i)
		{
			if (race.Players[i].Racer != null)
			{
				RacerDeathRespawnBehaviour respawn = race.Players[i].Racer.UnityObject.GetComponent<RacerDeathRespawnBehaviour>();
				if (respawn != null && respawn.FinalDeathTime < 0.0f)
				{
					return true;
				}
			}
		}
		
		return false;
	}

	/// <summary>
	/// Any key other than the lose ID is treated as the get effect. An asset that arrives while the
	/// component is disabled, or that is not a GameObject, is destroyed.
	/// </summary>
	public void changeAsset(int key, UnityEngine.Object go)
	{
		GameObject goGo = go as GameObject;
		if (enabled && goGo != null)
		{
			ESVisualEffect effect = goGo.AddComponent<ESVisualEffect>();
			if (key == energyLoseEffectID)
			{
				loseEffect = goGo;
				effect.followRotation = false;
				effect.target = LastTargetRacer;
			}
			else
			{
				getEffect = goGo;
				effect.followRotation = true;
				effect.target = rBase;
			}
		}
		else
		{
			UnityEngine.Object.Destroy(go);
		}
	}
}
