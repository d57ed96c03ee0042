/*
 * Runs the boost challenge match: each racer gets a DamageControlBehaviour that raises a boost
 * stage while the racer holds its speed and drops it on damage, and on every life its boosters and
 * weapons are blocked. ActivateRacer attaches and configures the behaviours, StartRacer and
 * StopRacer switch the stage logic on and off, and DeactivateRacer removes it. Results, medals and
 * stats are all read from the behaviour's MaxBoostStage, BoostCount and DebuffCount once play is
 * over.
 */
using System.Collections;
using System.Collections.Generic;

using LORVOLIA.GameIndependent.Shared.EventSystem;
using QRCModuleInterface;
using QRCModuleInterface.Racer;
using QRCModuleInterface.RacerModifiers;
using UnityEngine;

public class DamageControl : ARace
{
	/// <summary>
	/// Template ID enabled in SetupGui and matched in SetupGuiController, so both must use this
	/// value for the DamageControlGuiController to be attached.
	/// </summary>
	public readonly int DamageControlGuiID = 152010;

	protected float boostInterval;
	protected float requiredSpeedFraction;
	protected float topSpeedFraction;
	protected float accelerationFraction;
	
	/// <summary>
	/// The four custom entries are cast straight to float, so info must hold boxed floats under
	/// these keys; percent values become fractions, e.g. RequiredSpeed 80 becomes 0.8 and
	/// TopSpeedPlus 5 becomes 0.05.
	/// </summary>
	public DamageControl(IGameModeUtilities gameModeManager, IDictionary<string, object> info) : base(gameModeManager, info) {
		// setup custom params
		boostInterval = (float)info["BoostInterval"];
		requiredSpeedFraction = (float)info["RequiredSpeed"] / 100f;
		topSpeedFraction = (float)info["TopSpeedPlus"] / 100f;
		accelerationFraction = (float)info["AccelerationPlus"] / 100f;
		
		padConfig = -2; //some neutral default
	}

	protected override void ActivateRacer(IPlayer player) {
		base.ActivateRacer(player);
		
		RacerDeathRespawnBehaviour deathRespawnBehaviour = player.Racer.UnityObject.AddComponent<RacerDeathRespawnBehaviour>();
		deathRespawnBehaviour.Init(player, this);
		
		EndMatchByRoundsBehaviour endMatchBehaviour = player.Racer.UnityObject.AddComponent<EndMatchByRoundsBehaviour>();
		endMatchBehaviour.Init(this, player);
		
		// Each racer gets its own behaviour configured from the match values; it starts disabled
		// so no interval time accumulates before StartRacer enables it.
		var dcBehaviour = player.Racer.UnityObject.AddComponent<DamageControlBehaviour>();
		dcBehaviour.Init(player.Racer);
		dcBehaviour.boostInterval = boostInterval;
		dcBehaviour.topSpeedFraction = topSpeedFraction;
		dcBehaviour.accelerationFraction = accelerationFraction;
		dcBehaviour.requiredSpeedFraction = requiredSpeedFraction;
		dcBehaviour.enabled = false;

		player.Racer.SubscribeRacerEventHandler(RacerAttributesEventDispatcher.EventTypes.RACER_RESPAWNED, OnRacerRespawned);
		// Calling the handler directly applies the booster and weapon blocks for the first life;
		// later lives get them through the RACER_RESPAWNED subscription above.
		OnRacerRespawned(player.Racer, new ActionEventArgs());
	}

	/// <summary>
	/// Removes the respawn handler from every player's racer before the base end-of-match logic
	/// runs, so no further block modifiers are added.
	/// </summary>
	public override bool EndMatch() {
		foreach (IPlayer player in Players) {
			player.Racer.UnsubscribeRacerEventHandler(RacerAttributesEventDispatcher.EventTypes.RACER_RESPAWNED, OnRacerRespawned);
		}
		return base.EndMatch();
	}

	protected override void DeactivateRacer(IPlayer player) {
		IRacerBase racer = player.Racer;
		if (racer != null) {
			RemoveComponentSafe<RacerDeathRespawnBehaviour>(racer);
			RemoveComponentSafe<EndMatchByRoundsBehaviour>(racer);
			RemoveComponentSafe<DamageControlBehaviour>(racer);
		}

		base.DeactivateRacer(player);
	}

	protected override void SetupGui() {
		base.SetupGui();

		Hashtable guiEnabled = new Hashtable();
		guiEnabled.Add(DamageControlGuiID, true);
		guiEnabled.Add(RacerFullTimesGuiID, true);
		guiEnabled.Add(RacerPickupsGuiID, true);
		utilities.GetGUIEventDispatcher().TriggerEvent(this, GUIEventDispatcher.EventType.SETUP_GAMEMODE_GUI, new ActionEventArgs(guiEnabled));
	}

	/// <summary>
	/// The racer comes from the event sender, and any sender that is not an IRacerBase is ignored;
	/// one block goes on the external booster and one on each external weapon.
	/// </summary>
	private void OnRacerRespawned(object sender, ActionEventArgs args) {
		IRacerBase racer = sender as IRacerBase;
		if (racer != null) {
			// forbid damaging racer by blocking boosters and weapons
			racer.ExternalModifiers.Add(new BoosterBlockModifier(racer.ExternalBooster, -1f));
			foreach(var weapon in racer.ExternalWeapons) {
				racer.ExternalModifiers.Add(new WeaponBlockModifier(weapon, -1f));
			}
		}
	}

	protected override void StartRacer(IPlayer player) {
		base.StartRacer(player);

		var dcBehaviour = player.Racer.UnityObject.GetComponent<DamageControlBehaviour>();
		dcBehaviour.enabled = true;
	}

	protected override void StopRacer(IPlayer player) {
		base.StopRacer(player);

		var dcBehaviour = player.Racer.UnityObject.GetComponent<DamageControlBehaviour>();
		dcBehaviour.enabled = false;
	}

	protected override IComparer<IPlayer> GetPlayerSorter() {
		// no pos sorting
		return null;
	}

	protected override bool[] GetReverseResultSortingLogic() {
		bool[] logic = new bool[3];
		return logic;
	}

	/// <summary>
	/// Ranking uses the highest stage reached, not the stage at the finish, so losing stacks to
	/// damage never lowers an achieved result.
	/// </summary>
	protected override float GetResultForPlayer(IPlayer player) {
		var dcBehaviour = player.Racer.UnityObject.GetComponent<DamageControlBehaviour>();
		return dcBehaviour.MaxBoostStage;
	}

	protected override object[] GetResultDataForPlayer(IPlayer player) {
		object[] resultData = new object[2];

		// using full race time and not fullTime since that includes possible waiting time for others
		var timer = player.Racer.UnityObject.GetComponent<RacerTimer>();
		var dcBehaviour = player.Racer.UnityObject.GetComponent<DamageControlBehaviour>();
		resultData[0] = timer.EndTime;
		resultData[1] = dcBehaviour.MaxBoostStage;

		return resultData;
	}

	/// <summary>
	/// Targets are checked from gold downward so the best met tier wins; e.g. with bronze 3, silver
	/// 6 and gold 10, a max stage of 7 gives SILVER and 2 gives NONE.
	/// </summary>
	protected override RewardMedals GetRewardMedalForPlayer(IPlayer player) {
		RewardMedals medal = RewardMedals.NONE;
		var dcBehaviour = player.Racer.UnityObject.GetComponent<DamageControlBehaviour>();
		if(dcBehaviour.MaxBoostStage >= goldTarget)
			medal = RewardMedals.GOLD;
		else if(dcBehaviour.MaxBoostStage >= silverTarget)
			medal = RewardMedals.SILVER;
		else if(dcBehaviour.MaxBoostStage >= bronzeTarget)
			medal = RewardMedals.BRONZE;
		return medal;
	}

	public override void SetupGuiController(int templateId, GameObject go, IGuiHelper guiHelper) {
		if (templateId == DamageControlGuiID) {
			go.AddComponentIfNotAttached<DamageControlGuiController>();
		}
		base.SetupGuiController(templateId, go, guiHelper);
	}

	/// <summary>
	/// Adds 1 to count per call, and boost and debuff totals are taken only from the local user's
	/// racer, not from other players.
	/// </summary>
	protected override void UpdateStats(StatsUpdater updater) {
		updater.UpdateStatsValue("DamageControl", "count", 1, StatsUpdater.StatsUpdateMode.Add);
		var raceBehaviour = GetUserPlayer().Racer.UnityObject.GetComponent<DamageControlBehaviour>();
		updater.UpdateStatsValue("DamageControl", "boosts", raceBehaviour.BoostCount, StatsUpdater.StatsUpdateMode.Add);
		updater.UpdateStatsValue("DamageControl", "debuffs", raceBehaviour.DebuffCount, StatsUpdater.StatsUpdateMode.Add);
		base.UpdateStats(updater);
	}
}
