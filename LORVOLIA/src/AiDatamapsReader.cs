/*
 * Builds the static AI behaviour tables of BehaviourCollection from the data maps held by
 * DataMapping. All record lists are fetched first, and then one loop per record type turns each
 * record into a data object stored under its template ID. The first seven loops copy plain values.
 * The last three link records together by looking up IDs in tables filled earlier, so they form a
 * chain: individual pickup behaviours, then pickup-to-individual links, then pickup behaviours.
 * Nothing here clears the tables, so a second call overwrites matching IDs and keeps entries whose
 * IDs are no longer in the data.
 */
using LORVOLIA.GameIndependent.Shared.DataMapping;
using QRCModuleInterface.Ai.BehaviourData;
using System;
using System.Collections.Generic;

public static class AiDatamapsReader
{
    /// <summary>
    /// Fills BehaviourCollection keyed by template ID; a later map with the same ID replaces the
    /// earlier one. The order of the loops matters: each table read by a later loop must already be
    /// filled when that loop runs.
    /// </summary>
    public static void ReadEm()
    {
        // The cast throws InvalidCastException if DataMapping.Instance is not an AssetMapper.
        List<AITypes_DataMap> aiTypes = DataMapping.Instance.GetAllDataMapsForType<AITypes_DataMap>();
        // Up to the first loop the method only fetches, so the order of these calls has no effect,
        // unlike the order of the loops below.
        List<BoostBehaviour_DataMap> boostBehaviours = DataMapping.Instance.GetAllDataMapsForType<BoostBehaviour_DataMap>();
        List<DefensiveBehaviour_DataMap> defensiveBehaviours = DataMapping.Instance.GetAllDataMapsForType<DefensiveBehaviour_DataMap>();
        List<EnergyBehaviour_DataMap> energyBehaviours = DataMapping.Instance.GetAllDataMapsForType<EnergyBehaviour_DataMap>();
        List<OffensiveBehaviour_DataMap> offensiveBehaviours = DataMapping.Instance.GetAllDataMapsForType<OffensiveBehaviour_DataMap>();
        List<PathfindingBehaviour_DataMap> pathfindingBehaviours = DataMapping.Instance.GetAllDataMapsForType<PathfindingBehaviour_DataMap>();
        List<PickupUsage_DataMap> pickupUsageBehaviours = DataMapping.Instance.GetAllDataMapsForType<PickupUsage_DataMap>();
        List<IndividualPickupBehaviour_DataMap> IndividualPickupBehaviours = DataMapping.Instance.GetAllDataMapsForType<IndividualPickupBehaviour_DataMap>();
        List<PickupBehaviourToIndividualPickupBehaviour_DataMap> individualPickupBehaviourToPickupBehaviours = DataMapping.Instance.GetAllDataMapsForType<PickupBehaviourToIndividualPickupBehaviour_DataMap>();
        List<PickupBehaviour_DataMap> pickupBehaviours = DataMapping.Instance.GetAllDataMapsForType<PickupBehaviour_DataMap>();

        // AiTypes is filled from its own records only and no later loop reads it, so this loop
        // does not depend on its position in the method.
        foreach (AITypes_DataMap dataAI in aiTypes)
        {
            // The text must name a SteeringAbility member, matching case, or Enum.Parse throws
            // ArgumentException and the rest of the load is skipped.
            QRCModuleInterface.Ai.SteeringAbility steeringAbility = (QRCModuleInterface.Ai.SteeringAbility)(int)Enum.Parse(typeof(QRCModuleInterface.Ai.SteeringAbility), dataAI.GetSteeringAbility());
            BehaviourCollection.AiTypes[dataAI.GetTemplateID()] = new AiTypeData(
                dataAI.GetProhibitTemperatureRise(),
                dataAI.GetUpdateTime(),
                steeringAbility,
                dataAI.GetTurnMod(),
                dataAI.GetSpeedMod(),
                dataAI.GetVisionScramblerDuration());
        }

        // The six loops from here through the pickup usage loop read nothing from
        // BehaviourCollection, so their order among themselves is free.
        foreach (BoostBehaviour_DataMap dataBoost in boostBehaviours)
        {
            BehaviourCollection.BoostBehaviours[dataBoost.GetTemplateID()] = new BoostBehaviourData(
                dataBoost.GetFrontDistance(),
                dataBoost.GetUsageProbability(),
                dataBoost.GetUsageTime());
        }

        foreach (DefensiveBehaviour_DataMap dataDefensive in defensiveBehaviours)
        {
            BehaviourCollection.DefensiveBehaviours[dataDefensive.GetTemplateID()] = new DefensiveBehaviourData(
                dataDefensive.GetEvadeNegativePads(),
                dataDefensive.GetEvadeOnHit(),
                dataDefensive.GetEvasionTime());
        }

        foreach (EnergyBehaviour_DataMap dataEnergy in energyBehaviours)
        {
            BehaviourCollection.EnergyBehaviours[dataEnergy.GetTemplateID()] = new EnergyBehaviourData(
                dataEnergy.GetUseEnergyPathWhenUnder(),
                dataEnergy.GetLookForEnergyWhenUnder(),
                dataEnergy.GetLeaveEnergyWhenOver(),
                dataEnergy.GetBoostOnEnergyPadAt(),
                dataEnergy.GetPreserveEnergy());
        }

        foreach (OffensiveBehaviour_DataMap dataOffensive in offensiveBehaviours)
        {
            BehaviourCollection.OffensiveBehaviours[dataOffensive.GetTemplateID()] = new OffensiveBehaviourData(
                dataOffensive.GetAttackRange(),
                dataOffensive.GetAttackAngle());
        }

        foreach (PathfindingBehaviour_DataMap dataPathfinding in pathfindingBehaviours)
        {
            BehaviourCollection.PathfindingBehaviours[dataPathfinding.GetTemplateID()] = new PathfindingBehaviourData(
                dataPathfinding.GetUseShortestPath(),
                dataPathfinding.GetUseEasyPath(),
                dataPathfinding.GetUseMediumPath(),
                dataPathfinding.GetUseHardPath());
        }

        foreach (PickupUsage_DataMap dataPickupUsage in pickupUsageBehaviours)
        {
            // Each usage record is stored whole; the individual pickup loop below reaches it
            // through the ID returned by GetPickupUsage.
            BehaviourCollection.PickupUsageBehaviours[dataPickupUsage.GetTemplateID()] = new PickupUsageData(
                    dataPickupUsage.GetTargetsInRange(),
                    dataPickupUsage.GetPositiveTriggerInRange(),
                    dataPickupUsage.GetRange(),
                    dataPickupUsage.GetNotFirst(),
                    dataPickupUsage.GetInsteadOfPrimaryWeapon(),
                    dataPickupUsage.GetTargetBehind(),
                    dataPickupUsage.GetFrontClear(),
                    dataPickupUsage.GetOnHit(),
                    dataPickupUsage.GetTemperatureOver(),
                    dataPickupUsage.GetProbability(),
                    dataPickupUsage.GetUseAfterExpired());
        }

        // Reads the usage, boost, energy, offensive, defensive and pathfinding tables, so it must
        // run after all six loops above. Every referenced ID has to be present there.
        foreach (IndividualPickupBehaviour_DataMap dataIPBehaviour in IndividualPickupBehaviours)
        {
            // The referenced IDs are not checked before lookup. If a lookup throws, the remaining
            // records and all later loops are skipped, while the tables filled so far keep their
            // entries.
            BehaviourCollection.IndividualPickupBehaviours[dataIPBehaviour.GetTemplateID()] = new IndividualPickupData(
                BehaviourCollection.PickupUsageBehaviours[dataIPBehaviour.GetPickupUsage()],
                BehaviourCollection.BoostBehaviours[dataIPBehaviour.GetChangeBoostBehaviour()],
                BehaviourCollection.EnergyBehaviours[dataIPBehaviour.GetChangeEnergyBehaviour()],
                BehaviourCollection.OffensiveBehaviours[dataIPBehaviour.GetChangeOffensiveBehaviour()],
                BehaviourCollection.DefensiveBehaviours[dataIPBehaviour.GetChangeDefensiveBehaviour()],
                BehaviourCollection.PathfindingBehaviours[dataIPBehaviour.GetChangePathfindingBehaviour()]);
        }

        // Depends on IndividualPickupBehaviours, filled by the loop just above.
        foreach (PickupBehaviourToIndividualPickupBehaviour_DataMap datapbToIpb in individualPickupBehaviourToPickupBehaviours)
        {
            // The link stores the pickup ID next to the individual behaviour found under
            // GetIndividualPickupBehaviourID, so several links can name the same individual
            // behaviour record.
            BehaviourCollection.PickupBehaviourToIndividualPickupBehaviours[datapbToIpb.GetTemplateID()] =
                new PickupBehaviourToIndividualPickupBehaviour(
                    datapbToIpb.GetPickupID(),
                    BehaviourCollection.IndividualPickupBehaviours[datapbToIpb.GetIndividualPickupBehaviourID()]);
        }

        // Runs last because it resolves IDs through the link table. The array keeps the order of
        // GetIndividualPickupBehaviours.
        foreach (PickupBehaviour_DataMap dataPickupBehaviour in pickupBehaviours)
        {
            // The array has one slot per ID the record lists, and slot i holds the link found
            // under the i-th ID: IDs {4, 9} give {links[4], links[9]}. An empty ID list gives a
            // zero-length array, and the PickupBehaviourData is still stored.
            PickupBehaviourToIndividualPickupBehaviour[] pBips = new PickupBehaviourToIndividualPickupBehaviour[dataPickupBehaviour.GetIndividualPickupBehaviours().Length];
            for (int i = 0; i < pBips.Length; i++)
            {
                pBips[i] = BehaviourCollection.PickupBehaviourToIndividualPickupBehaviours[dataPickupBehaviour.GetIndividualPickupBehaviours()[i]];
            }
            BehaviourCollection.PickupBehaviours[dataPickupBehaviour.GetTemplateID()] = new PickupBehaviourData(dataPickupBehaviour.GetExpireAfterSeconds(), pBips);
        }
    }
}
