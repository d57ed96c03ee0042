/*
 * Process-wide lookup tables from integer keys to behaviour data, which AiType reads in its
 * constructor. The static constructor runs once before first use and leaves each table holding
 * only key -1 mapped to null. As a result -1 acts as a "none" key, and every other key must be
 * added before an AiType asks for it. The setters are private, but the dictionaries stay writable
 * through IDictionary, so entries can be added through these properties.
 */
using System.Collections.Generic;

namespace QRCModuleInterface.Ai.BehaviourData
{
    public static class BehaviourCollection
    {
        public static IDictionary<int, AiTypeData> AiTypes { get; private set; }

        public static IDictionary<int, BoostBehaviourData> BoostBehaviours { get; private set; }

        public static IDictionary<int, DefensiveBehaviourData> DefensiveBehaviours { get; private set; }

        public static IDictionary<int, EnergyBehaviourData> EnergyBehaviours { get; private set; }

        /// <summary>
        /// AiType reads none of IndividualPickupBehaviours, PickupUsageBehaviours or
        /// PickupBehaviourToIndividualPickupBehaviours; its seven properties come from the other
        /// tables.
        /// </summary>
        public static IDictionary<int, IndividualPickupData> IndividualPickupBehaviours { get; private set; }

        public static IDictionary<int, OffensiveBehaviourData> OffensiveBehaviours { get; private set; }

        public static IDictionary<int, PathfindingBehaviourData> PathfindingBehaviours { get; private set; }

        public static IDictionary<int, PickupBehaviourData> PickupBehaviours { get; private set; }

        public static IDictionary<int, PickupUsageData> PickupUsageBehaviours { get; private set; }

        public static IDictionary<int, PickupBehaviourToIndividualPickupBehaviour> PickupBehaviourToIndividualPickupBehaviours { get; private set; }

        static BehaviourCollection()
        {
            AiTypes = new Dictionary<int, AiTypeData>();
            // 0 - 1 is -1; storing null under it lets an AiType lookup with -1 succeed and leave
            // that part null.
            AiTypes[0 - 1] = null;

            BoostBehaviours = new Dictionary<int, BoostBehaviourData>();
            BoostBehaviours[0 - 1] = null;

            DefensiveBehaviours = new Dictionary<int, DefensiveBehaviourData>();
            DefensiveBehaviours[0 - 1] = null;

            EnergyBehaviours = new Dictionary<int, EnergyBehaviourData>();
            EnergyBehaviours[0 - 1] = null;

            IndividualPickupBehaviours = new Dictionary<int, IndividualPickupData>();
            IndividualPickupBehaviours[0 - 1] = null;

            OffensiveBehaviours = new Dictionary<int, OffensiveBehaviourData>(); ;
            OffensiveBehaviours[0 - 1] = null;

            PathfindingBehaviours = new Dictionary<int, PathfindingBehaviourData>();
            PathfindingBehaviours[0 - 1] = null;

            PickupBehaviours = new Dictionary<int, PickupBehaviourData>();
            PickupBehaviours[0 - 1] = null;

            PickupUsageBehaviours = new Dictionary<int, PickupUsageData>();
            PickupUsageBehaviours[0 - 1] = null;

            PickupBehaviourToIndividualPickupBehaviours = new Dictionary<int, PickupBehaviourToIndividualPickupBehaviour>();
            PickupBehaviourToIndividualPickupBehaviours[0 - 1] = null;
        }
    }
}
