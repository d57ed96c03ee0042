/*
 * Bundles, for one pickup, its usage conditions with a set of boost, energy, offensive, defensive
 * and pathfinding settings, all passed to the constructor and not reassignable from outside.
 * PickupBehaviourToIndividualPickupBehaviour pairs an instance with a pickup ID, and
 * PickupBehaviourData indexes those pairs by that ID.
 */
namespace QRCModuleInterface.Ai.BehaviourData
{
    public class IndividualPickupData
    {
        public PickupUsageData PickupUsage { get; private set; }
        public BoostBehaviourData ChangeBoostBehaviour { get; private set; }
        public EnergyBehaviourData ChangeEnergyBehaviour { get; private set; }
        public OffensiveBehaviourData ChangeOffensiveBehaviour { get; private set; }
        public DefensiveBehaviourData ChangeDefensiveBehaviour { get; private set; }
        public PathfindingBehaviourData ChangePathfindingBehaviour { get; private set; }
        

        /// <summary>
        /// Stores each argument as given, so any of them is null if the caller passes null.
        /// </summary>
        public IndividualPickupData(PickupUsageData pickupUsage, BoostBehaviourData changeBoostBehaviour, EnergyBehaviourData changeEnergyBehaviour, OffensiveBehaviourData changeOffensiveBehaviour, DefensiveBehaviourData changeDefensiveBehaviour, PathfindingBehaviourData changePathfindingBehaviour)
        {
            PickupUsage = pickupUsage;
            ChangeBoostBehaviour = changeBoostBehaviour;
            ChangeEnergyBehaviour = changeEnergyBehaviour;
            ChangeOffensiveBehaviour = changeOffensiveBehaviour;
            ChangeDefensiveBehaviour = changeDefensiveBehaviour;
            ChangePathfindingBehaviour = changePathfindingBehaviour;
        }

    }
}
