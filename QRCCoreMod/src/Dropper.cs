/*
 * Runs a boss race in which the player at index 1 of Players is the boss. The boss keeps dropping
 * pickups behind it. Each pickup the user's racer hits raises BuffCount, and both the user and the
 * boss then get larger top speed and steering multipliers. Effects arrive asynchronously through
 * changeAsset, so each effect is parented to its racer from whichever of changeAsset or
 * ActivateRacer runs last. The countdown lasts 4 + headStart seconds, but the boss is started
 * after 4. Results and medals come from each racer's timer end time, and lower is better.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using QRCModuleInterface;
using QRCModuleInterface.Racer;
using QRCModuleInterface.RacerModifiers;
using UnityEngine;

public class Dropper : ARace, IBuffRace, IAssetObserver
{
	/// <summary>
	/// Asset IDs requested in OnTrackLoaded and told apart by key in changeAsset.
	/// </summary>
	private const int GET_EFFECT_ID = 1201014;
	private const int DROP_EFFECT_ID = 1201015;
	private const int EXPLOSION_ID = 1201020;
	/// <summary>
	/// Pickup prefabs: CreatePools makes one pool per ID, and SpawnDropObject picks one of them
	/// uniformly at random for each drop.
	/// </summary>
	private static readonly int[] ITEM_IDS = new int[]
	{
		1201011,
		1201012,
		1201013
	};

	/// <summary>
	/// Extra seconds added to the 4-second countdown, during which the boss already drives (see
	/// StartCountdown).
	/// </summary>
	private float headStart;

	/// <summary>
	/// Seconds between boss drops, passed to DropperRacerBehaviour and also used to size the pools.
	/// </summary>
	private float dropInterval;

	// This number is for gameplay actual calculation of TopSpeed and Steering, "1 + x%"
	private float speedPlus;

	/// <summary>
	/// Stored as a fraction like speedPlus, so a setting of 10 becomes 0.1.
	/// </summary>
	private float steeringPlus;

	/// <summary>
	/// Seconds a dropped pickup lives, passed to DropBehaviour.Init and used in pool sizing.
	/// </summary>
	private float lifeTime;

	/// <summary>
	/// Set in ActivateRacer to the player at index 1 and null until then.
	/// </summary>
	private IPlayer boss;

	/// <summary>
	/// Null until changeAsset delivers the asset.
	/// </summary>
	private GameObject getEffect;

	private GameObject dropEffect;

	private float getEffectDuration;

	private float dropEffectDuration;

	private GameObject explosion;

	/// <summary>
	/// Pickups collected by the user this match, shared by both buffed racers and reset in
	/// StartMatch.
	/// </summary>
	public int BuffCount { get; private set; }

	/// <summary>
	/// Each value is unboxed with a float cast, so every key must be present and hold a boxed
	/// float, or this throws.
	/// </summary>
	public Dropper(IGameModeUtilities gameModeManager, IDictionary<string, object> info) : base(gameModeManager, info)
	{
		headStart = (float)info["HeadStart"];
		dropInterval = (float)info["DropInterval"];
		speedPlus = (float)info["TopSpeedPlus"] / 100f;
		steeringPlus = (float)info["SteeringPlus"] / 100f;
		lifeTime = (float)info["LifeTime"];
	}

	/// <summary>
	/// Pools must exist before the boss drops anything; the three asset requests are answered later
	/// through changeAsset.
	/// </summary>
	public override void OnTrackLoaded(ITrack track)
	{
		base.OnTrackLoaded(track);
		CreatePools();

		AssetManager.Instance.GetGameObject(DROP_EFFECT_ID, this);
		AssetManager.Instance.GetGameObject(GET_EFFECT_ID, this);
		AssetManager.Instance.GetGameObject(EXPLOSION_ID, this);
	}

	/// <summary>
	/// Only the user's racer counts: any other racer gets false and changes nothing. A hit buffs
	/// the user and the boss to the same level, so with speedPlus 0.1 the third pickup sets both
	/// top speeds to ×1.3.
	/// </summary>
	public bool HitTarget(GameObject racer)
	{
		if (racer == GetUserPlayer().Racer.UnityObject)
		{
			++BuffCount;
			ApplyBuff(GetUserPlayer().Racer);
			ApplyBuff(boss.Racer);

			// The effect stays visible for one particle-system duration and is then hidden again.
			getEffect.SetActiveRecursively(true);
			utilities.RunLater(delegate
			{
				getEffect.SetActiveRecursively(false);
			}, getEffectDuration, false);
			
			return true;
		}

		return false;
	}

	public void TriggerExplosion(Transform t)
	{
		// Clones the explosion template at the given pose and tells the clone to stop and destroy
		// itself one second later.
		var newExplosion = (GameObject)UnityEngine.Object.Instantiate(explosion, t.position, t.rotation);
		newExplosion.SetActiveRecursively(true);
		utilities.RunLater( () => { newExplosion.SendMessage("StopAndDestroySelf"); }, 1.0f, false);
	}

	public void SpawnDropObject(Transform t)
	{
		// Items come from the pool, so a reused object may already carry a DropBehaviour, which
		// AddComponentIfNotAttached reuses rather than duplicating.
		var tmp = utilities.GetAssetPoolFarm().SpawnObject(ITEM_IDS[UnityEngine.Random.Range(0, ITEM_IDS.Length)], t.position);
		tmp.GameObject.transform.rotation = t.rotation;
		tmp.GameObject.layer = LayerMask.NameToLayer("Ignore Raycast");
		DropBehaviour behaviour = tmp.GameObject.AddComponentIfNotAttached<DropBehaviour>();
		behaviour.Init(this, tmp, lifeTime);
	}

	/// <summary>
	/// IAssetObserver callback. Each asset is hidden on arrival. If its racer is not yet active,
	/// SetEffectParent leaves it unparented and ActivateRacer attaches it later. The explosion is
	/// kept only as a template to clone.
	/// </summary>
	public void changeAsset(int key, UnityEngine.Object go)
	{
		var effect = (GameObject)go;
		effect.SetActiveRecursively(false);
		
		if (key == DROP_EFFECT_ID)
		{
			dropEffect = effect;
			dropEffectDuration = dropEffect.GetComponent<ParticleSystem>().duration;
			SetEffectParent(dropEffect, boss);
		}
		else if (key == GET_EFFECT_ID)
		{
			getEffect = effect;
			getEffectDuration = getEffect.GetComponent<ParticleSystem>().duration;
			SetEffectParent(getEffect, GetUserPlayer());
		}
		else if (key == EXPLOSION_ID)
		{
			explosion = (GameObject)go;
		}
	}

	/// <summary>
	/// Does nothing for a null effect, so it can run before the asset loads. Otherwise it hides the
	/// effect, then either pins it at the racer's origin or detaches it when no racer exists.
	/// </summary>
	private void SetEffectParent(GameObject effect, IPlayer player)
	{
		if (effect != null)
		{
			effect.SetActiveRecursively(false);

			if (player != null && player.Racer != null)
			{
				effect.transform.parent = player.Racer.UnityObject.transform;
				effect.transform.localPosition = Vector3.zero;
			}
			else
			{
				effect.transform.parent = null;
			}
		}
	}

    /// <summary>
    /// Every racer gets a respawn counter. The user also gets round-based match ending and the
    /// pickup effect. Both the user and the boss listen for respawns, so their buffs are restored.
    /// </summary>
    protected override void ActivateRacer(IPlayer player)
    {
        base.ActivateRacer(player);

        CountingRacerDeathRespawnBehaviour respawn = player.Racer.UnityObject.AddComponent<CountingRacerDeathRespawnBehaviour>();
        respawn.Init(player, this);
        if (player == GetUserPlayer())
        {
            EndMatchByRoundsBehaviour end = player.Racer.UnityObject.AddComponent<EndMatchByRoundsBehaviour>();
            end.Init(this, player);

			SetEffectParent(getEffect, GetUserPlayer());

			player.Racer.SubscribeRacerEventHandler(RacerAttributesEventDispatcher.EventTypes.RACER_RESPAWNED, OnRacerRespawned);
		}

		// Index 1 in Players is the boss.
		if (Players.IndexOf(player) == 1)
		{
			boss = player;
			SetEffectParent(dropEffect, boss);

			player.Racer.SubscribeRacerEventHandler(RacerAttributesEventDispatcher.EventTypes.RACER_RESPAWNED, OnRacerRespawned);
		}
    }

	public override bool StartMatch()
	{
		// BuffCount is reset only when the base match actually starts.
		bool value = base.StartMatch();
		if (value)
		{
			BuffCount = 0;
		}
		return value;
	}

    protected override void StartRacer(IPlayer player)
    {
        base.StartRacer(player);

		// StartCountdown starts the boss explicitly, so this check stops a second call from adding
		// a second drop behaviour.
		if (Players.IndexOf(player) == 1)
		{
			GameObject racer = player.Racer.UnityObject;
			if (racer.GetComponent<DropperRacerBehaviour>() == null)
			{
				var behaviour = racer.AddComponent<DropperRacerBehaviour>();
				behaviour.Init(player.Racer, this, dropInterval);
			}
		}
    }

    protected override void DeactivateRacer(IPlayer player)
    {
        // Components and the respawn handler are removed before the base teardown; a player
        // without a racer is skipped.
        IRacerBase racer = player.Racer;
        if (racer != null)
        {
			RemoveComponentSafe<DropperRacerBehaviour>(racer);
            RemoveComponentSafe<CountingRacerDeathRespawnBehaviour>(racer);
            RemoveComponentSafe<EndMatchByRoundsBehaviour>(racer);
			racer.UnsubscribeRacerEventHandler(RacerAttributesEventDispatcher.EventTypes.RACER_RESPAWNED, OnRacerRespawned);
        }

        base.DeactivateRacer(player);
    }

	/// <summary>
	/// Reapplies the current buff level to the racer that sent the event, so its multipliers keep
	/// matching BuffCount after respawning.
	/// </summary>
	private void OnRacerRespawned(object sender, LORVOLIA.GameIndependent.Shared.EventSystem.ActionEventArgs args)
	{
		var racer = sender as IRacerBase;
		if (racer != null)
		{
			ApplyBuff(racer);
		}
	}

    public override void OnLeavingTrack()
    {
		// Detaches both effects from the racers, then despawns every live pickup in the scene
		// before the base teardown.
		SetEffectParent(dropEffect, null);
		SetEffectParent(getEffect, null);

        List<DropBehaviour> items = UnityEngine.Object.FindObjectsOfType(typeof(DropBehaviour)).Cast<DropBehaviour>().ToList();
        foreach (DropBehaviour behaviour in items)
        {
            behaviour.Despawn();
        }

        base.OnLeavingTrack();
    }

    protected override void StartCountdown()
    {
        // With headStart 3 the countdown lasts 7 seconds, and the boss is started at 4 seconds, 3
        // seconds before the countdown ends.
        SetupCountdown(4 + headStart);
		utilities.RunLater(() => 
		{
			StartRacer(boss);
		}, 4, false);
    }

    protected override float GetResultForPlayer(IPlayer player)
    {
        return player.Racer.UnityObject.GetComponent<RacerTimer>().EndTime;
    }

    protected override RewardMedals GetRewardMedalForPlayer(IPlayer player)
    {
        RewardMedals medal = RewardMedals.NONE;
        float time = GetResultForPlayer(player);
        // A lower time is better, so each target is an upper bound on the finish time. A race not
        // finished has no time (-1) and earns no medal.
        if (time < 0)
        {
            return medal;
        }
        // Checked from the best medal down: with gold 60, silver 75 and a time of 70, the result
        // is SILVER.
        if (goldTarget >= time)
        {
            medal = RewardMedals.GOLD;
        }
        else if (silverTarget >= time)
        {
            medal = RewardMedals.SILVER;
        }
        else if (bronzeTarget >= time)
        {
            medal = RewardMedals.BRONZE;
        }
        return medal;
    }

    protected override bool[] GetReverseResultSortingLogic()
    {
        return new bool[]
		{ 
			true,
			true,
			true
		};
    }

    protected override object[] GetResultDataForPlayer(IPlayer player)
    {
        // A single result column, the finish time, which DropperMeta formats with
        // FormatFinishTimeResult.
        return new object[]
        {
            player.Racer.UnityObject.GetComponent<RacerTimer>().EndTime
        };
    }

    protected override IComparer<IPlayer> GetPlayerSorter()
    {
        return new RacerByLapsSorter(this);
    }

	protected override void SetupGui()
	{
		base.SetupGui();

		Hashtable values = new Hashtable();
		values.Add(RacerFullTimesGuiID, true);
		values.Add(RacerPickupsGuiID, true);
		values.Add(RacerLapsGuiID, true);
		values.Add(BufferCounterGuiID, true);

		utilities.GetGUIEventDispatcher().TriggerEvent(this, GUIEventDispatcher.EventType.SETUP_GAMEMODE_GUI, new LORVOLIA.GameIndependent.Shared.EventSystem.ActionEventArgs(values));
	}

	/// <summary>
	/// Sized so each item pool could hold every pickup alive at once. For example, lifeTime 10 and
	/// dropInterval 3 give ceil(3.33) + 3 = 7 objects per ID.
	/// </summary>
	private void CreatePools()
	{
		int amount = Mathf.CeilToInt(lifeTime / dropInterval) + 3;
		foreach(int id in ITEM_IDS)
		{
			utilities.GetAssetPoolFarm().CreatePool(id, amount, true);
		}
	}

	/// <summary>
	/// The multiplier is computed from the whole BuffCount, not added step by step, so reapplying
	/// is idempotent. With speedPlus 0.05 and BuffCount 4 it is 1.2. The modifier is created once
	/// per racer and only updated afterwards.
	/// </summary>
	private void ApplyBuff(IRacerBase racer)
	{
		float speed = 1.0f + speedPlus * BuffCount;
		float steering = 1.0f + steeringPlus * BuffCount;
		DropperModifier dropMod = racer.ExternalModifiers.GetModifier<DropperModifier>();
		if (dropMod == null)
		{
			dropMod = new DropperModifier(racer.ExternalEngine, speed, steering);
			racer.ExternalModifiers.Add(dropMod);
		}
		else
		{
			dropMod.SetValues(speed, steering);
		}
	}
}
