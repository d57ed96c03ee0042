/*
 * Bundles one entry from each of seven BehaviourCollection tables, chosen by integer keys in the
 * constructor; AFuzzyPilot reads these entries as the defaults that pickup overrides replace.
 */
namespace QRCModuleInterface.Ai.BehaviourData
{
    public class AiType
    {
        public AiTypeData AiTypeData { get; set; }

        public BoostBehaviourData BoostBehaviour { get; set; }

        public DefensiveBehaviourData DefensiveBehaviour { get; set; }

        public EnergyBehaviourData EnergyBehaviour { get; set; }

        public OffensiveBehaviourData OffensiveBehaviour { get; set; }

        public PathfindingBehaviourData PathfindingBehaviour { get; set; }

        public PickupBehaviourData PickupBehaviour { get; set; }

        /// <summary>
        /// Every key must already be in its table: -1 yields a null entry, and a key that was never
        /// added makes the Dictionary indexer throw KeyNotFoundException.
        /// </summary>
        public AiType(int aiTypeData, int boostBehaviour, int defensiveBehaviour, int energyBehaviour, int offensiveBehaviour, int pathfindingBehaviour, int pickupBehaviour)
        {
            AiTypeData = BehaviourCollection.AiTypes[aiTypeData];
            BoostBehaviour = BehaviourCollection.BoostBehaviours[boostBehaviour];
            DefensiveBehaviour = BehaviourCollection.DefensiveBehaviours[defensiveBehaviour];
            EnergyBehaviour = BehaviourCollection.EnergyBehaviours[energyBehaviour];
            OffensiveBehaviour = BehaviourCollection.OffensiveBehaviours[offensiveBehaviour];
            PathfindingBehaviour = BehaviourCollection.PathfindingBehaviours[pathfindingBehaviour];
            PickupBehaviour = BehaviourCollection.PickupBehaviours[pickupBehaviour];
        }
    }
}
