/*
 * A BasicAi for testing that is switched on and off from inspector fields and can pass through the
 * racer's own inputs. In LateUpdate, setting putToWork loads the AI type for typeId, installs this
 * AI as the racer's input adapter, keeps the previous adapter, and turns on. Clearing putToWork
 * turns the AI off and restores that adapter. Each input getter forwards to the kept adapter when
 * manual is set, otherwise to the base AI.
 */
using UnityEngine;
using System;
using QRCModuleInterface;
using QRCModuleInterface.Racer;
using QRCModuleInterface.Ai;
using System.Linq;
using QRCModuleInterface.Ai.Behaviours;
using QRCModuleInterface.RacerModifiers;

using LORVOLIA.GameIndependent.Shared.DataMapping;

public class TestAi : BasicAi
{
    /// <summary>
    /// Id looked up in DataMapping for the AITypes_DataMap that supplies the behaviours.
    /// </summary>
    public int typeId = 300005;
    public TrackDirection direction = TrackDirection.FORWARD;
    public bool putToWork = false;
    public bool manual = false;
    public bool dropPickups = false;

    /// <summary>
    /// The racer's input adapter from before this AI took over; null until LateUpdate installs the
    /// AI.
    /// </summary>
    IRacerInputAdapter manualInputs;

    public override float GetVertical()
    {
        if (manual) return manualInputs.GetVertical();
        return base.GetVertical();
    }

    public override float GetHorizontal()
    {
        if (manual) return manualInputs.GetHorizontal();
        return base.GetHorizontal();
    }

    public override bool GetFireWeapon()
    {
        if (manual) return manualInputs.GetFireWeapon();
        return base.GetFireWeapon();
    }

    public override bool GetContinueFireWeapon()
    {
        if (manual) return manualInputs.GetContinueFireWeapon();
        return base.GetContinueFireWeapon();
    }

    public override float GetAirbrakeLeft()
    {
        if (manual) return manualInputs.GetAirbrakeLeft();
        return base.GetAirbrakeLeft();
    }

    public override float GetAirbrakeRight()
    {
        if (manual) return manualInputs.GetAirbrakeRight();
        return base.GetAirbrakeRight();
    }

    public override bool GetBoost()
    {
        if (manual) return manualInputs.GetBoost();
        return base.GetBoost();
    }

    public override bool GetUsePickup()
    {
        if (manual) return manualInputs.GetUsePickup();
        // With dropPickups set, pickups are never used and always dropped.
        if (dropPickups) return false;
        return base.GetUsePickup();
    }

    public override bool GetDropPickup()
    {
        if (manual) return manualInputs.GetDropPickup();
        if (dropPickups) return true;
        return base.GetDropPickup();
    }

    public override int GetActivePickup()
    {
        if (manual) return manualInputs.GetActivePickup();
        return base.GetActivePickup();
    }

    public override bool GetNextPickup()
    {
        if (manual) return manualInputs.GetNextPickup();
        return base.GetNextPickup();
    }

    /// <summary>
    /// Hands the base AI the speed boost, pit and pickup pads from the first AbstractTrackBehaviour
    /// found in the scene, with no enemy racers.
    /// </summary>
    void OnEnable()
    {
        racer = GetComponent<ARacerBase>();
        steeringFactory = FuzzySteeringFactory.INSTANCE;
        var trackBehaviour = (AbstractTrackBehaviour)UnityEngine.Object.FindObjectOfType(typeof(AbstractTrackBehaviour));

        SetBoosterTriggers(trackBehaviour.TriggerPads.Where(pad => pad is ISpeedboostTrigger).Select(pad => pad.gameObject).ToArray());
        SetEnergyTriggers(trackBehaviour.TriggerPads.Where(pad => pad is IPitTrigger).Select(pad => pad.gameObject).ToArray());
        SetPickupTriggers(trackBehaviour.TriggerPads.Where(pad => pad is IPickupTrigger).Select(pad => pad.gameObject).ToArray());
        SetEnemyRacers(new IRacerBase[] { });
    }

    void LateUpdate()
    {
        if (Working)
        {
            // While working, keep distance follows the racer's max nominal speed, and stuck
            // respawn is off in manual mode.
            tractor.keepDistance = racer.ExternalEngine.MaxNominalSpeed;
            tractor.doStuckRepsawn = !manual;
        }

        // Acts only when putToWork and Working disagree, so each switch runs once.
        if (putToWork && !Working)
        {
            this.SetTrackDirection(direction);
            var dataMap = DataMapping.Instance.GetAssetDataMappingForID<AITypes_DataMap>(typeId);

            // A missing data map leaves the AI off, and the lookup repeats each frame while
            // putToWork stays set.
            if (dataMap != null)
            {
                aiType = new QRCModuleInterface.Ai.BehaviourData.AiType(typeId, dataMap.GetBoostBehaviour(), dataMap.GetDefensiveBehaviour(), dataMap.GetEnergyBehaviour(), dataMap.GetOffensiveBehaviour(), dataMap.GetPathfindingBehaviour(), dataMap.GetPickupBehaviour());
                var inputs = racer.UnityObject.GetComponent<RacerInputs>();
                manualInputs = inputs.InputAdapter;
                // The previous adapter is kept before this AI replaces it, so manual mode and
                // turning off can use it.
                inputs.InputAdapter = this;

                this.TurnOn();
            }
        }
        else if (!putToWork && Working)
        {
            this.TurnOff();
            var inputs = racer.UnityObject.GetComponent<RacerInputs>();
            // Restores the adapter saved when the AI was installed.
            inputs.InputAdapter = manualInputs;


        }
    }
}
