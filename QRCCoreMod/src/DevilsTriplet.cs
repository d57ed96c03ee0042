/*
 * A defeat-the-enemy mode whose roles come from a player's index in Players: 1 is the boss, 2 the
 * shield minion and 3 the smoke minion. Activation gives indexes 1 to 3 a heat aura and gives the
 * user's racer a heat target. The shield minion shields the boss and, if present, the smoke
 * minion, and both minions get a group speed behavior linked to the boss. StartRacer then starts
 * the auras and the smoke and gives the boss its fire storm pickups, which are refilled on every
 * respawn. Medals depend only on when the boss died for good.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using QRCModuleInterface;
using LORVOLIA.GameIndependent.Shared.EventSystem;
using LORVOLIA.GameIndependent.Shared.Utility;
using QRCModuleInterface.RacerModifiers;
using QRCModuleInterface.Racer;
using System.Linq;

public class DevilsTriplet : DefeatTheEnemy {

	IRacerBase shieldNPC;
	IRacerBase smokeNPC;
	readonly int fireStormPickupId = 120052;
	readonly int damageShieldId = 1201006;
	readonly int smokeEffectId = 1201007;
	readonly int heatAuraId = 1201008;

	float smokeInterval = 8.0f;
	float smokeDuration = 5.0f;
	float damageFraction = 0.5f;
	float range = 10.0f;
	float heatup = 10.0f;
	float groupSpeedFraction = 0.0f;

	public DevilsTriplet(IGameModeUtilities utils, IDictionary<string, object> info)
		: base(utils, info) {
		// Only the boss counts as the target.
		this.numTargets = 1;
		// Each value is unboxed straight to float, so a missing key or a value of another type
		// throws here.
		this.smokeInterval = (float)info["SmokeInterval"];
		this.smokeDuration = (float)info["SmokeDuration"];
		// Percent becomes a fraction, e.g. 50 becomes 0.5.
		this.damageFraction = (float)info["SupportDamageFactor"] / 100.0f;
		this.range = (float)info["Range"];
		this.heatup = (float)info["HeatupPerSecond"];
		this.groupSpeedFraction = (float)info["GroupSpeedPercent"] / 100.0f;
	}

	public override Dictionary<int, int> GetAdditionalPickupPools() {
		Dictionary<int, int> res = base.GetAdditionalPickupPools();
		// An entry the base pools already hold is kept as it is.
		if (!res.ContainsKey(fireStormPickupId)) {
			res.Add(fireStormPickupId, 1);
		}
		return res;
	}

	protected override void ActivateRacer(IPlayer player) {
		base.ActivateRacer(player);

		// Only the user's racer can take heat, since auras act only on objects with a
		// DTHeatupTargetBehaviour.
		bool isOwnPlayer = player.Equals(this.GetUserPlayer());
		if (isOwnPlayer) {
			var heatTrigger = player.Racer.UnityObject.AddComponent<DTHeatupTargetBehaviour>();
			heatTrigger.Init(player.Racer.ExternalCooler);
		}
		// Index 0 and indexes from 4 up get no aura.
		if (this.Players.IndexOf(player) > 0 && this.Players.IndexOf(player) < 4) {
			DTHeatupZoneBehavior auraBehavior = player.Racer.UnityObject.AddComponent<DTHeatupZoneBehavior>();
			auraBehavior.Init(player, this.range, this.heatup, this.heatAuraId, false);
		}
		if (this.Players.IndexOf(player) == 1) {
			// boss
			player.Racer.SubscribeRacerEventHandler(RacerAttributesEventDispatcher.EventTypes.RACER_RESPAWNED, OnBossRespawned);
		}
		if (this.Players.IndexOf(player) == 2) {
			// shield dude
			player.Racer.UnityObject.name = "Racer Shield Minion";
			var shieldSup = player.Racer.UnityObject.AddComponent<DTDamageReductionSupportBehavior>();
			var supported = new List<IRacerBase>();
			supported.Add(this.Players[1].Racer);
			// The smoke minion is shielded only if a fourth player exists.
			if (this.Players.Count > 3) {
				supported.Add(this.Players[3].Racer);
			}
			shieldSup.Init(player, supported.ToArray(), this.damageShieldId, this.damageFraction);
			this.shieldNPC = player.Racer;
		}
		if (this.Players.IndexOf(player) == 3) {
			// smoke dude
			player.Racer.UnityObject.name = "Racer Smoker Minion";
			var smokeCmp = player.Racer.UnityObject.AddComponent<BossSmokerBehavior>();
			smokeCmp.Init(player.Racer, this.smokeEffectId, this.smokeInterval, this.smokeDuration);
			this.smokeNPC = player.Racer;
		}
		if (this.Players.IndexOf(player) == 2 || this.Players.IndexOf(player) == 3) {
			var group = player.Racer.UnityObject.AddComponent<GroupSpeedBehavior>();
			group.baseFraction = this.groupSpeedFraction;
			group.Init(player, this.Players[1], this);
		}
	}
	protected override void StartRacer(IPlayer player) {
		base.StartRacer(player);

		if (this.Players.IndexOf(player) == 1) {
			// The boss gets no respawn event at its first start, so the handler is called directly
			// to hand out its pickups.
			OnBossRespawned(player.Racer, new ActionEventArgs());
		}
		if (this.Players.IndexOf(player) > 0 && this.Players.IndexOf(player) < 4) {
			// GetComponent relies on ActivateRacer having added the component, so activation must
			// come before start.
			DTHeatupZoneBehavior auraBehavior = player.Racer.UnityObject.GetComponent<DTHeatupZoneBehavior>();
			auraBehavior.StartHeat();
		}
		if (this.Players.IndexOf(player) == 3) {
			BossSmokerBehavior smokeCmp = player.Racer.UnityObject.GetComponent<BossSmokerBehavior>();
			smokeCmp.StartSmoke();
		}
	}
	protected override void DeactivateRacer(IPlayer player) {
		var r = player.Racer;
		if (r != null) {
			// Every component this mode may have added is removed, plus the boss's respawn
			// subscription, before the base deactivation runs.
			RemoveComponentSafe<GroupSpeedBehavior>(r);
			RemoveComponentSafe<DTDamageReductionSupportBehavior>(r);
			RemoveComponentSafe<BossSmokerBehavior>(r);
			RemoveComponentSafe<DTHeatupTargetBehaviour>(r);
			RemoveComponentSafe<DTHeatupZoneBehavior>(r);
			if (this.Players.IndexOf(player) == 1) {
				r.UnsubscribeRacerEventHandler(RacerAttributesEventDispatcher.EventTypes.RACER_RESPAWNED, OnBossRespawned);
			}
		}
		base.DeactivateRacer(player);
	}

	void OnBossRespawned(object sender, ActionEventArgs args) {
		var racer = sender as IRacerBase;
		if (racer != null) {
			racer.ExternalPickups.AddPickup(this.fireStormPickupId, 99);
		}
	}

	protected override System.Collections.Generic.IComparer<IPlayer> GetPlayerSorter() {
		return new RacerByLapsSorter(this);
	}

	/// <summary>
	/// Players lacking a RacerDeathRespawnBehaviour are dropped, and so are those whose
	/// FinalDeathTime is set, that is, not negative.
	/// </summary>
	protected override List<IPlayer> FilterActivePlayers(List<IPlayer> source) {
		List<IPlayer> players = new List<IPlayer>();
		foreach (IPlayer p in source) {
			var drb = p.Racer.UnityObject.GetComponent<RacerDeathRespawnBehaviour>();
			if (drb != null && drb.FinalDeathTime < 0.0f) {
				players.Add(p);
			}
		}
		return players;
	}

	/// <summary>
	/// Example: with silverTarget 120 and goldTarget 90, a boss final death at 80 gives gold, 100
	/// silver and 130 bronze; a living boss gives none. Every player gets the same medal.
	/// </summary>
	protected override RewardMedals GetRewardMedalForPlayer(IPlayer player) {
		RewardMedals medal = RewardMedals.NONE;
		if (this.Players.Count > 1) {
			var targetCmp = this.Players[1].Racer.UnityObject.GetComponent<RacerDeathRespawnBehaviour>();
			if (targetCmp != null && targetCmp.FinalDeathTime >= 0.0f) {
				// defeated
				medal = RewardMedals.BRONZE;
				if (targetCmp.FinalDeathTime <= this.silverTarget) {
					if (targetCmp.FinalDeathTime <= this.goldTarget) {
						medal = RewardMedals.GOLD;
					} else {
						medal = RewardMedals.SILVER;
					}
				}
			}
		}
		return medal;
	}
	protected override bool[] GetReverseResultSortingLogic() {
		return new bool[] { true, true, true };
	}

	protected override string[] GetTargetRacerTags(List<IPlayer> targetPlayers) {
		// One boss tag is made per target player; a null list gives an empty array.
		int count = (targetPlayers != null ? targetPlayers.Count : 0);
		string[] tags = new string[count];
		for (int i = 0; i < tags.Length; i++) {
			tags[i] = "LV_TAG_BOSS";
		}
		return tags;
	}

	/// <summary>
	/// Left empty, so this mode records no stats.
	/// </summary>
	protected override void UpdateStats(StatsUpdater updater) { }

	protected override MatchResult CreateResult() {
		return this.CreateResultForUser();
	}
}
