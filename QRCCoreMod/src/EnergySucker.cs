/*
 * Runs a boss mode built on DefeatTheEnemy with a single target. The player at index 1 is the boss
 * and gets EnergySuckerBehavior. Every player after it gets a GroupSpeedBehavior tied to the boss.
 * Medals depend on when the boss finally died. The boss-energy GUI subscribes to the boss
 * behaviour's depletion event. ESDamageSource names the boss as the killer when it absorbs a
 * racer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using QRCModuleInterface;
using QRCModuleInterface.Racer;
using UnityEngine;

/// <summary>
/// Damage source passed to Die when the boss absorbs a racer; its Racer is the boss.
/// </summary>
public class ESDamageSource : IDamageSource
{
	public ESDamageSource(IRacerBase racer)
	{
		Racer = racer;
	}

	public IRacerBase Racer { get; private set; }

	public string Name
	{
		get { return "energysucked"; }
	}

	public int TemplateID
	{
		get { return -1; }
	}
}

public class EnergySucker : DefeatTheEnemy
{
	public readonly int EnergyLoseEffectID = 1201003;
	public readonly int EnergyGetEffectID = 1201004;

	/// <summary>
	/// These defaults are all overwritten by the constructor.
	/// </summary>
	private float range = 30.0f;

	private float absorbDelay = 0.0f;

	private float absorbFraction = 0.3f;

	private float groupSpeedFraction = 0.0f;

	/// <summary>
	/// Each info value must be a boxed float. Percent settings are divided by 100, so 30 becomes
	/// 0.3.
	/// </summary>
	public EnergySucker(IGameModeUtilities utils, IDictionary<string, object> info) : base(utils, info)
	{
		numTargets = 1;
		range = (float)info["Range"];
		absorbDelay = (float)info["AbsorbtionDelay"];
		absorbFraction = (float)info["AbsorbtionPercent"] / 100.0f;
		groupSpeedFraction = (float)info["GroupSpeedPercent"] / 100.0f;
	}

	protected override void SetupGui()
	{
		base.SetupGui();

		Hashtable values = new Hashtable();
		values.Add(BossEnergyGuiID, true);
		utilities.GetGUIEventDispatcher().TriggerEvent(this, GUIEventDispatcher.EventType.SETUP_GAMEMODE_GUI, new LORVOLIA.GameIndependent.Shared.EventSystem.ActionEventArgs(values));
	}

	protected override void ActivateRacer(IPlayer player)
	{
		base.ActivateRacer(player);

		// Index 1 is the boss, and indexes above 1 are its escorts; index 0 gets neither
		// behaviour.
		if (Players.IndexOf(player) == 1)
		{
			var behavior = player.Racer.UnityObject.AddComponent<EnergySuckerBehavior>();
			behavior.Init(player, EnergyLoseEffectID, EnergyGetEffectID, range, absorbDelay, absorbFraction, this);
		}

		if (Players.IndexOf(player) > 1)
		{
			var speed = player.Racer.UnityObject.AddComponent<GroupSpeedBehavior>();
			speed.baseFraction = groupSpeedFraction;
            speed.Init(player, Players[1], this);
		}
	}

    protected override void DeactivateRacer(IPlayer player)
    {
        IRacerBase racer = player.Racer;
        if (racer != null)
        {
            RemoveComponentSafe<GroupSpeedBehavior>(racer);
			RemoveComponentSafe<EnergySuckerBehavior>(racer);
        }

        base.DeactivateRacer(player);
    }
	
	/// <summary>
	/// Keeps only players that have a respawn behaviour and are not finally dead (FinalDeathTime
	/// below 0); a player without the component is dropped.
	/// </summary>
	protected override List<IPlayer> FilterActivePlayers(List<IPlayer> source)
	{
		List<IPlayer> filtered = new List<IPlayer>();
		RacerDeathRespawnBehaviour respawn;

		foreach(IPlayer p in source)
		{
			respawn = p.Racer.UnityObject.GetComponent<RacerDeathRespawnBehaviour>();
			if (respawn != null && respawn.FinalDeathTime < 0.0f)
			{
				filtered.Add(p);
			}
		}

		return filtered;
	}

	/// <summary>
	/// No medal unless the boss has finally died. Any boss death earns bronze, and faster deaths
	/// earn more. With silver 120 and gold 90, a death at 100 gives SILVER.
	/// </summary>
	protected override RewardMedals GetRewardMedalForPlayer(IPlayer player)
	{
		RewardMedals medal = RewardMedals.NONE;

		if (Players.Count > 1)
		{
			RacerDeathRespawnBehaviour bossRespawn = Players[1].Racer.UnityObject.GetComponent<RacerDeathRespawnBehaviour>();

			if (bossRespawn != null && bossRespawn.FinalDeathTime >= 0.0f)
			{
				medal = RewardMedals.BRONZE;
				
				if (bossRespawn.FinalDeathTime <= silverTarget)
				{
		            if (bossRespawn.FinalDeathTime <= goldTarget)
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
        return new[]
               { 
		           true,
		           true,
				   true
			   };
    }
	
	public override void SetupGuiController(int templateId, GameObject go, IGuiHelper guiHelper)
	{
		base.SetupGuiController(templateId, go, guiHelper);

		if (templateId == BossEnergyGuiID)
		{
			BossEnergyGuiController bossController = go.AddComponentIfNotAttached<BossEnergyGuiController>();
            bossController.Init(guiHelper, this, Players.Count > 1 ? Players[1] : null);

			if (Players.Count > 1)
			{
				EnergySuckerBehavior suckBehavior = Players[1].Racer.UnityObject.GetComponent<EnergySuckerBehavior>();
				if (suckBehavior != null)
				{
					// Removing before adding keeps repeated GUI setup from subscribing the same
					// handler twice.
					suckBehavior.BossEnergyDepleted -= bossController.OnShowMessage;
					suckBehavior.BossEnergyDepleted += bossController.OnShowMessage;
				}
			}
		}
	}
	
	/// <summary>
	/// Returns one boss tag per target, and an empty array for a null list.
	/// </summary>
	protected override string[] GetTargetRacerTags(List<IPlayer> targetPlayers)
	{
		int targetsCount = (targetPlayers != null) ? targetPlayers.Count : 0;
		var tags = new string[targetsCount];

		for (int i = 0; i < tags.Length; ++i)
			tags[i] = "LV_TAG_BOSS";

		return tags;
	}
	
	/// <summary>
	/// Left empty, so this mode records no stats.
	/// </summary>
	protected override void UpdateStats(StatsUpdater updater)
	{
	}
	
	protected override MatchResult CreateResult()
    {
		// The result is built only for the user.
		return CreateResultForUser();
	}
}
