/*
 * Holds a pickup expiry time and a lookup from pickup ID to that pickup's behaviour, built from an
 * array in the constructor.
 */
using QRCModuleInterface.Ai.BehaviourData;
using System.Collections.Generic;

namespace QRCModuleInterface.Ai.BehaviourData
{
    public class PickupBehaviourData
    {
        public int ExpireAfterSeconds { get; private set; }
        public IDictionary<int, PickupBehaviourToIndividualPickupBehaviour> PickupBehaviourToIndividualPickupBehaviours { get; private set; }

        public PickupBehaviourData(int expireAfterSeconds, PickupBehaviourToIndividualPickupBehaviour[] pickupBehaviourToIndividualPickupBehaviours)
        {
            ExpireAfterSeconds = expireAfterSeconds;

            PickupBehaviourToIndividualPickupBehaviours = new Dictionary<int, PickupBehaviourToIndividualPickupBehaviour>(pickupBehaviourToIndividualPickupBehaviours.Length);
            foreach (PickupBehaviourToIndividualPickupBehaviour p in pickupBehaviourToIndividualPickupBehaviours)
            {
                // Indexer assignment rather than Add, so when two entries share a PickupID the
                // later one in the array replaces the earlier instead of throwing.
                PickupBehaviourToIndividualPickupBehaviours[p.PickupID] = p;
            }
        }
    }
}
