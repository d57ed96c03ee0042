/*
 * Implements a boss match in which a single shielded boss must be killed within a time limit.
 * ShielderMeta builds Shielder from the parameter dictionary. Shielder treats Players[1] as the
 * boss and attaches ShielderBehaviour to it. The behaviour cycles through three ShieldEffect
 * slots, and each slot adds a ShielderModifier that scales the boss's incoming damage. The match
 * ends when the Duration timer fires or when the boss first dies, and the medal depends on how
 * early that death came. One shield slot calls back into Shielder.FireProjectiles, which makes the
 * boss fire a pickup on a cooldown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using LORVOLIA.GameIndependent.Shared.EventSystem;
using QRCModuleInterface;
using QRCModuleInterface.Racer;
using QRCModuleInterface.RacerModifiers;
using UnityEngine;

/// <summary>
/// The Shielder implementation
/// </summary>
public class Shielder : DefeatTheEnemy, ITimeLimitedRace
{
	/// <summary>
	/// Pickup id used both for the pool created on track load and for every reaction shot, so the
	/// two must stay equal.
	/// </summary>
	private const int SPESHUL_PICKUP_ID = 120055;

	private float[] shieldDurations;
	private float[] shieldDamageFactors;

	private IPlayer boss;

	private ShielderBehaviour shielderBehaviour;

	/// <summary>
	/// lastReactionFire starts at 0, so with the 5 second cooldown the first reaction shot is
	/// possible once Time.time reaches 5.
	/// </summary>
	private float lastReactionFire;
	private float reactionFireCooldown = 5f;

	/// <summary>
	/// How long the time limit is
	/// </summary>
	/// <value>
	/// The duration in seconds
	/// </value>
	public float Duration { get; protected set; }

	/// <summary>
	/// Initializes a new instance of the <see cref="Shielder"/> class.
	/// </summary>
	/// <param name="gameModeManager">The game mode manager.</param>
	/// <param name="info">The info.</param>
	public Shielder(IGameModeUtilities gameModeManager, IDictionary<string, object> info) : base(gameModeManager, info)
	{
		// The boss is the only kill target in this mode.
		numTargets = 1;
		// The unboxing casts need ShielderMeta's keys to be present with float and float[] values.
		// A missing key throws KeyNotFoundException, and a value of another type throws
		// InvalidCastException.
		Duration = (float) info["Duration"];
		shieldDurations = (float[]) info["ShieldDurations"];
		shieldDamageFactors = (float[]) info["ShieldDamageFactors"];
	}

	public override void OnTrackLoaded(ITrack track)
	{
		base.OnTrackLoaded(track);

		// Pre-creates 100 instances of the reaction-fire pickup so that FireProjectiles can draw
		// from the pool during the match.
		utilities.CreatePickupPool(SPESHUL_PICKUP_ID, 100);
	}

	public void FireProjectiles()
	{
		// This is a cooldown gate. If the last shot was at 12s, the next one fires only when
		// Time.time reaches 17s, and calls made before that are dropped, not queued.
		if (lastReactionFire + reactionFireCooldown <= Time.time)
		{
			lastReactionFire = Time.time;
			IWeaponPickup pickup = (IWeaponPickup)utilities.CreatePickup(SPESHUL_PICKUP_ID, tier);
			boss.Racer.PickupWeapon.FirePickup(pickup);
		}
	}

	protected override void OnRaceStart()
	{
		base.OnRaceStart();

		// Starts the time limit: after Duration seconds EndMatchbyTime ends the match, unless the
		// boss's death has ended it first.
		utilities.RunLater(EndMatchbyTime, Duration);
	}

	protected override void ActivateRacer(IPlayer player)
	{
		base.ActivateRacer(player);

		// The second player slot is taken as the boss. Only that racer gets the shield behaviour
		// and the death handler.
		if (player == Players[1])
		{
			boss = player;
			shielderBehaviour = boss.Racer.UnityObject.AddComponent<ShielderBehaviour>();
			shielderBehaviour.Init(boss.Racer, shieldDurations, shieldDamageFactors, this);
			// The boss's first death ends the match.
			boss.Racer.SubscribeRacerEventHandler(RacerAttributesEventDispatcher.EventTypes.RACER_DEAD, HandleBossDeath);
		}
	}

	protected override void DeactivateRacer(IPlayer player)
	{
		IRacerBase racer = player.Racer;
		if (racer != null)
		{
			// Removing the component makes Unity run ShielderBehaviour.OnDestroy, which destroys
			// the parented shield effect objects. The unsubscribe is done for every racer, not
			// just the boss.
			RemoveComponentSafe<ShielderBehaviour>(racer);
			racer.UnsubscribeRacerEventHandler(RacerAttributesEventDispatcher.EventTypes.RACER_DEAD, HandleBossDeath);
		}
		base.DeactivateRacer(player);
	}

	private void EndMatchbyTime()
	{
		// Sets HasFinished before EndMatch, as HandleBossDeath also does.
		HasFinished = true;
		EndMatch();
	}

	protected override RewardMedals GetRewardMedalForPlayer(IPlayer player)
	{
		RewardMedals medal = RewardMedals.NONE;
		// Medals are read from the boss's RacerDeathRespawnBehaviour. A negative FinalDeathTime
		// means the boss has not died, so no medal is given. For example, with silverTarget 60 and
		// goldTarget 40, a death at 50s gives SILVER, at 35s GOLD, and at 70s BRONZE.
		if (Players.Count > 1)
		{
			var target = Players[1].Racer.UnityObject.GetComponent<RacerDeathRespawnBehaviour>();
			if (target != null && target.FinalDeathTime >= 0f)
			{
				medal = RewardMedals.BRONZE;
				if (target.FinalDeathTime <= silverTarget)
				{
					if (target.FinalDeathTime <= goldTarget)
					{
						medal = RewardMedals.GOLD;
					}
					else
					{
						medal = RewardMedals.SILVER;
					}
				}
			}
		}
		return medal;
	}

	protected override bool[] GetReverseResultSortingLogic()
	{
		return new bool[]{true, true, true};
	}

	protected override IComparer<IPlayer> GetPlayerSorter()
	{
		// Results are ordered by RacerByLapsSorter.
		return new RacerByLapsSorter(this);
	}

	protected override void SetupGui()
	{
		base.SetupGui();
		Hashtable guiAdd = new Hashtable();
		guiAdd.Add(RacerPickupsGuiID, true);
		guiAdd.Add(TimeLimitGuiID, true);
		guiAdd.Add(BossEnergyGuiID, true);
		utilities.GetGUIEventDispatcher().TriggerEvent(this, GUIEventDispatcher.EventType.SETUP_GAMEMODE_GUI, new ActionEventArgs(guiAdd));
	}

	public override void SetupGuiController(int templateId, GameObject go, IGuiHelper guiHelper)
	{
		base.SetupGuiController(templateId, go, guiHelper);
		if (templateId == BossEnergyGuiID)
		{
			BossEnergyGuiController controller = go.AddComponentIfNotAttached<BossEnergyGuiController>();
			controller.Init(guiHelper, this, boss);
		}
	}

	protected override void StartCountdown()
	{
		base.StartCountdown();
		// Begins shield rotation 4 seconds after the countdown starts. It depends on ActivateRacer
		// having already created shielderBehaviour for the boss.
		utilities.RunLater(shielderBehaviour.StartShieldRotation, 4f);
	}

	private void HandleBossDeath(object sender, ActionEventArgs args)
	{
		// Unsubscribes first so a repeated RACER_DEAD event cannot end the match a second time. It
		// then stops the shields so no modifier stays on the dead boss.
		boss.Racer.UnsubscribeRacerEventHandler(RacerAttributesEventDispatcher.EventTypes.RACER_DEAD, HandleBossDeath);
		shielderBehaviour.StopShieldRotation();
		HasFinished = true;
		base.EndMatch();
	}

	protected override MatchResult CreateResult()
	{
		return CreateResultForUser();
	}

	#region ITimeLimitedRace implementation

	/// <summary>
	/// Explicit interface property that exposes the base RaceTime to the time-limit GUI contract.
	/// </summary>
	float ITimeLimitedRace.RaceTime
	{
		get {return RaceTime;}
	}

	#endregion
}

/// <summary>
/// Unity behaviour to make a racer rotate a number of different shield effects which modify damage.
/// Make sure to call Destroy() if the match ends prematurely. Otherwise you get Memory leaks.
/// </summary>
public class ShielderBehaviour : MonoBehaviour, IAssetObserver
{
	/// <summary>
	/// Asset ids are requested from AssetManager, which answers later through changeAsset.
	/// SHIELD_FX_IDS sets the slot order, and shieldDurations and shieldDamageFactors are indexed
	/// in that same order.
	/// </summary>
	private const int SHIELD_CHANGE_FX_ID = 1201019;
	private static readonly int[] SHIELD_FX_IDS	= new int[] {1201016, 1201017, 1201018};

	private float[] shieldDurations;
	private float[] shieldDamageFactors;
	private ShieldEffect[] shieldEffects;
	/// <summary>
	/// Slot of the active shield in shieldEffects. StartShieldRotation sets it to -1 so that the
	/// first ActivateNextShield moves it to 0.
	/// </summary>
	private int index;
	private GameObject shieldChangeEffect;
	private float shieldChangeEffectDuration;
	private IRacerBase racer;
	private float effectStartTime;
	/// <summary>
	/// Guards against running setup twice when Init is called again on the same component.
	/// </summary>
	private bool initialized;
	private bool started;

	private Shielder match;

	/// <summary>
	/// Init the specified racer, shield durations, damage factors and match.
    /// <param name="shieldDurations">How long each shield stays active</param>
    /// <param name="shieldDamageFactors">Factor applied to incoming damage for each shield</param>
    /// <param name="match">The match, used for FireProjectiles</param>
	/// </summary>
	public void Init(IRacerBase racer, float[] shieldDurations, float[] shieldDamageFactors, Shielder match)
	{
		// The first call stores the arguments and starts the asset loads. Both arrays need at
		// least three entries, or AddShieldEffect throws IndexOutOfRangeException.
		if (!initialized)
		{
			initialized = true;

			this.racer = racer;
			this.shieldDurations = shieldDurations;
			this.shieldDamageFactors = shieldDamageFactors;
			this.match = match;
			shieldEffects = new ShieldEffect[SHIELD_FX_IDS.Length];

			// The loop starts at 1 because slot 0 gets no asset. It is added right away with a
			// null object, and its Activate and Deactivate send the racer's SHIELD event in place
			// of showing an effect object.
			for (int i = 1; i < SHIELD_FX_IDS.Length; i++)
			{
				AssetManager.Instance.GetGameObject(SHIELD_FX_IDS[i], this);
			}

			AddShieldEffect(1201016, null);
			AssetManager.Instance.GetGameObject(SHIELD_CHANGE_FX_ID, this);
		}
		else
		{
			// A repeat Init only hides the shield effect objects and does not reset slots or
			// timers.
			foreach (var shield in shieldEffects)
			{
				if (shield.effect != null)
				{
					shield.effect.SetActiveRecursively(false);
				}
			}
		}
	}

	/// <summary>
	/// Destroys the effect objects parented to the racer and drops the racer and match references
	/// when the component is removed.
	/// </summary>
	private void OnDestroy()
	{
		if (shieldChangeEffect != null)
		{
            Destroy(shieldChangeEffect);
		}

		foreach (var fx in shieldEffects)
		{
			if (fx.effect != null)
			{
                Destroy(fx.effect);
			}
		}

		racer = null;
		match = null;
	}

	/// <summary>
	/// AssetManager callback. The change effect is parented to the racer at its origin, and its
	/// particle duration sets how long DoChangeEffect shows it. Any other key is treated as one of
	/// the shield ids.
	/// </summary>
	public void changeAsset(int key, UnityEngine.Object go)
	{
		if (key == SHIELD_CHANGE_FX_ID)
		{
			GameObject fx = (GameObject)go;
			shieldChangeEffect = fx;
			fx.transform.parent = racer.UnityObject.transform;
			fx.transform.localPosition = Vector3.zero;
			shieldChangeEffectDuration = fx.GetComponentInChildren<ParticleSystem>().duration;
		}
		else
		{
			AddShieldEffect(key, (GameObject)go);
		}
	}

	public void StartShieldRotation()
	{
		// Shuffles the slots by sorting them on random keys, so each match cycles the shields in a
		// new order that then repeats.
		shieldEffects = shieldEffects.OrderBy(fx => UnityEngine.Random.value).ToArray();
		index = -1;
		started = true;
		ActivateNextShield();
	}

	public void StopShieldRotation()
	{
		started = false;
		foreach (var effect in shieldEffects)
		{
			effect.Deactivate();
		}
	}

	private void AddShieldEffect(int id, GameObject gameObject)
	{
		if (gameObject != null)
		{
			gameObject.transform.parent = racer.UnityObject.transform;
			gameObject.transform.localPosition = Vector3.zero;
			gameObject.SetActiveRecursively(false);
		}

		// The slot is found from the id's position in SHIELD_FX_IDS. That position also selects
		// the duration and damage factor, so with the default damage factors the second id gets
		// factor 0.9.
		int index = SHIELD_FX_IDS.ToList().IndexOf(id);
		shieldEffects[index] = new ShieldEffect();
		shieldEffects[index].racer = racer;
		shieldEffects[index].modifierList = racer.ExternalModifiers;
		shieldEffects[index].duration = shieldDurations[index];
		shieldEffects[index].effect = gameObject;
		// Only the second shield id turns on reaction fire in its modifier.
		shieldEffects[index].modifier =	new ShielderModifier(racer, shieldDamageFactors[index],
				id == 1201017, match);
	}

	private void Update()
	{
		// Polls each frame. Once the current slot's duration has passed since effectStartTime, it
		// switches shields. Calls through shieldEffects[index] act on the stored struct, so the
		// active flag persists between frames.
		if (started && effectStartTime + shieldEffects[index].duration <= Time.time)
		{
			shieldEffects[index].Deactivate();
			ActivateNextShield();
		}
	}

	private void ActivateNextShield()
	{
		effectStartTime = Time.time;
		index++;
		// Wraps around after the last slot: with three slots the index goes 0, 1, 2, 0.
		if (index == shieldEffects.Length)
		{
			index = 0;
		}
		shieldEffects[index].Activate();
		StartCoroutine(DoChangeEffect());
	}

	/// <summary>
	/// Shows the change effect for one particle duration on each shield switch. It needs the
	/// SHIELD_CHANGE_FX_ID asset to have arrived through changeAsset.
	/// </summary>
	private IEnumerator DoChangeEffect()
	{
		shieldChangeEffect.SetActiveRecursively(true);
		yield return new WaitForSeconds(shieldChangeEffectDuration);
		shieldChangeEffect.SetActiveRecursively(false);
	}

	/// <summary>
	/// One rotating shield: its modifier, how long it lasts, and either a visual object or, when
	/// that is null, the racer SHIELD event used for display.
	/// </summary>
	private struct ShieldEffect
	{
		public IRacerBase racer;
		public IRacerModifierList modifierList;
		public float duration;
		public ARacerModifier modifier;
		public GameObject effect;
		private bool active;

		public void Activate()
		{
			// The active flag makes Activate and Deactivate idempotent, so the modifier is added
			// to or removed from the list at most once per activation.
			if (!active)
			{
				active = true;
				if (effect != null)
				{
					effect.SetActiveRecursively(true);
				}
				else
				{
					Hashtable eventData = new Hashtable();
					eventData["Enabled"] = true;
					racer.TriggerRacerEvent(RacerAttributesEventDispatcher.EventTypes.SHIELD, eventData);
				}
				modifierList.Add(modifier);
			}
		}

		public void Deactivate()
		{
			if (active)
			{
				active = false;
				if (effect != null)
				{
					effect.SetActiveRecursively(false);
				}
				else
				{
					Hashtable eventData = new Hashtable();
					eventData["Enabled"] = false;
					racer.TriggerRacerEvent(RacerAttributesEventDispatcher.EventTypes.SHIELD, eventData);
				}
				modifierList.Remove(modifier);
			}
		}
	}
}

public class ShielderMeta : DefeatTheEnemyMeta
{
	public override string NameLV{ get{ return "LV_BOSS_SHIELDER";} }
	public override string DescriptionLV{ get{ return "LV_BOSS_SHIELDER_DESC";} }
	public override int IconAssetId{ get{ return 224000;} }
	public override string InternalName{ get{ return "Shielder";} }
	public override bool IsAvailableInArcade{ get{ return false;} }
	public override string[] StatsKeys{ get{ return null;} }

	/// <summary>
	/// Fixes Laps and NpcRespawnLimit at 0, hides NumTargetAI, and adds the Duration parameter and
	/// the two shield arrays that the Shielder constructor reads.
	/// </summary>
	protected override IDictionary<string, GameModeParameter> GetParameterInfo()
	{
		IDictionary<string, GameModeParameter> parameterInfo = base.GetParameterInfo ();
		GameModeParameter laps = parameterInfo["Laps"];
		laps.SetFixed(0);
		parameterInfo["Laps"] = laps;
		GameModeParameter npcRespawnLimit = parameterInfo["NpcRespawnLimit"];
		npcRespawnLimit.SetFixed(0);
		parameterInfo["NpcRespawnLimit"] = npcRespawnLimit;
		GameModeParameter numTargetAI = parameterInfo["NumTargetAI"];
		numTargetAI.IsHidden = true;
		parameterInfo["NumTargetAI"] = numTargetAI;
		GameModeParameter duration = new GameModeParameter("Duration", DefaultParameterFormatting.FormatParamTime);
		parameterInfo["Duration"] = duration;
		// There are three entries, one per shield slot in SHIELD_FX_IDS order.
		GameModeParameter shieldDurations = new GameModeParameter("ShieldDurations", typeof(float[]), new float[] {5f, 5f, 5f}, null);
		parameterInfo["ShieldDurations"] = shieldDurations;
		// Default damage factors: the first shield takes no damage, the second takes 90%, and the
		// third takes 150%.
		GameModeParameter shieldDamageFactors = new GameModeParameter("ShieldDamageFactors", typeof(float[]), new float[] {0f, 0.9f, 1.5f}, null);
		parameterInfo["ShieldDamageFactors"] = shieldDamageFactors;
		SetTargetFormatter(parameterInfo, DefaultParameterFormatting.FormatParamHasToKill,
		                   DefaultParameterFormatting.FormatParamTimePrecise, DefaultParameterFormatting.FormatParamTimePrecise);
		return parameterInfo;
	}

	public override void SetNextMedalLVs (out string bronzeLv, out string silverLv, out string goldLv)
	{
		bronzeLv = "LV_NEXT_KILL_TARGET_BRONZE";
		silverLv = "LV_NEXT_BETTER_TIME_SILVER";
		goldLv = "LV_NEXT_BETTER_TIME_GOLD";
	}

	public override AGameMode CreateGameModeInstance(IGameModeUtilities utilities, IDictionary<string, object> info)
	{
		return new Shielder(utilities, info);
	}
}

/// <summary>
/// Modifier that scales incoming damage and may trigger reaction fire.
/// </summary>
public class ShielderModifier : ARacerModifier
{
	private IRacerBase racer;
	private float damageFactor;
	private bool reactionFire;
	private Shielder match;

	public ShielderModifier(IRacerBase target, float damageFactor, bool reactionFire, Shielder match)
	{
		racer = target;
		this.damageFactor = damageFactor;
		this.reactionFire = reactionFire;
		this.match = match;
		// Priority and character are kept in the base fields that ARacerModifier uses.
		character = ModifierCharacter.POSITIVE;
		priority = 4;
	}

	/// <summary>
	/// Modifies the incoming damage.
	/// </summary>

	private void ModDamage(ref float val, IDamageSource source)
	{
		if(IsEnabled)
		{
			// Scales the incoming damage in place, so with factor 1.5 a hit of 10 becomes 15.
			// Every hit on the reaction-fire shield also asks the match to fire, subject to the
			// match's cooldown.
			val = val * damageFactor;
			if (reactionFire)
			{
				match.FireProjectiles();
			}
		}
	}

	/// <summary>
	/// Called when it's added to a modifierlist
	/// </summary>
	public override void OnAdd(IRacerModifierList list)
	{
		// Hooks both armor and shield damage, so either kind of hit is scaled while the modifier
		// is in the list.
		racer.ExternalArmor.ModifyIncomingDamage += ModDamage;
		racer.ExternalShield.ModifyIncomingDamage += ModDamage;
	}

	/// <summary>
	/// Called when it's removed from a modifierlist
	/// </summary>
	public override void OnRemove(IRacerModifierList list)
	{
		// Must remove exactly the handlers added in OnAdd, or the racer keeps scaling damage after
		// the shield switches.
		racer.ExternalArmor.ModifyIncomingDamage -= ModDamage;
		racer.ExternalShield.ModifyIncomingDamage -= ModDamage;
	}

	public override int GetModifierTypeAsInt ()
	{
		return -1;
	}
}
