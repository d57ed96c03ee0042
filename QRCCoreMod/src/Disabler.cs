/*
 * Runs a race variant in which every racer other than the user carries a trigger sphere of
 * configurable radius, and that sphere blocks the user's booster and weapons. ActivateRacer gives
 * the user a DisableTargetBehaviour and every other racer a DisablerBehaviour, and DeactivateRacer
 * removes both kinds. SetupGui also requests the disabler template, which SetupGuiController
 * answers by attaching the noise controller. A medal requires first place, and the finish time
 * decides whether it becomes silver or gold.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using QRCModuleInterface;

using LORVOLIA.GameIndependent.Shared.EventSystem;

using UnityEngine;

public class Disabler : SingleRace {
    public readonly int DisablerGuiID = 152012;

    private float range = 30;

    public Disabler(IGameModeUtilities utils, IDictionary<string, object> info) : base(utils, info) {
        // Range must be present in info and must be boxed as a float. Unboxing with this cast
        // throws for a missing key or for any other boxed type, such as int or double.
        this.range = (float)info["Range"];
    }

    protected override void ActivateRacer(IPlayer player) {
        base.ActivateRacer(player);

        if (player.Equals(GetUserPlayer())) {
            DisableTargetBehaviour dtb = player.Racer.UnityObject.AddComponent<DisableTargetBehaviour>();
            dtb.Init(player.Racer);
        } else {
            DisablerBehaviour db = player.Racer.UnityObject.AddComponent<DisablerBehaviour>();
            GameObject trigger = new GameObject("DisablerTrigger");

            // Passing false makes the collider radius equal to range instead of scaling the
            // trigger object.
            db.Init(this.range, trigger, false);
        }
    }

    protected override void DeactivateRacer(IPlayer player) {
        QRCModuleInterface.Racer.IRacerBase rBase = player.Racer;
        if (rBase != null) {
            RemoveComponentSafe<DisablerBehaviour>(rBase);
            // Both removals run for every racer, because each racer carries only one of the two
            // components.
            RemoveComponentSafe<DisableTargetBehaviour>(rBase);
        }

        base.DeactivateRacer(player);
    }

    protected override void SetupGui() {
        base.SetupGui();

        Hashtable initialization = new Hashtable();
        initialization.Add(DisablerGuiID, true);

        utilities.GetGUIEventDispatcher().TriggerEvent(
            this,
            GUIEventDispatcher.EventType.SETUP_GAMEMODE_GUI,
            new ActionEventArgs(initialization)
        );
    }

    protected override RewardMedals GetRewardMedalForPlayer(IPlayer player)
    {
		RewardMedals result = RewardMedals.NONE;
		// Index 0 of the placements is first place, and first place earns bronze. A time between 0
		// and silverTarget upgrades it: with silver 60 and gold 45, a time of 50 gives silver and
		// 40 gives gold. A negative end time stays bronze.
		if (GetPlayerPlacements(true, false)[0].Equals(player)) {
			result = RewardMedals.BRONZE;
			float time = player.Racer.UnityObject.GetComponent<RacerTimer>().EndTime;
			if (time >= 0.0f && time <= this.silverTarget)
	        	result = time <= this.goldTarget ? RewardMedals.GOLD : RewardMedals.SILVER;
		}

		return result;
    }

	protected override bool[] GetReverseResultSortingLogic() {
		return new bool[] { true, true, true };
	}

	public override void SetupGuiController(int templateId, GameObject go, IGuiHelper guiHelper) {
		base.SetupGuiController(templateId, go, guiHelper);
		// Only the disabler template receives the noise controller.
		if (templateId == DisablerGuiID) {
			go.AddComponentIfNotAttached<DisableTargetGuiController>();
		}
	}

	protected override MatchResult CreateResult() {
		// Results are built for the user only.
		return CreateResultForUser();
	}
}
