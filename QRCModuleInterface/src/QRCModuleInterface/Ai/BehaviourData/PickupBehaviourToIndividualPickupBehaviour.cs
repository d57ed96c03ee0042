/*
 * Immutable pair linking a pickup ID to its IndividualPickupData; PickupBehaviourData uses
 * PickupID as the dictionary key for each pair.
 */
namespace QRCModuleInterface.Ai.BehaviourData
{
    public class PickupBehaviourToIndividualPickupBehaviour
    {
        public int PickupID { get; private set; }
        public IndividualPickupData IndividualPickupData { get; private set; }

        public PickupBehaviourToIndividualPickupBehaviour(int pickupID, IndividualPickupData individualPickupData)
        {
            PickupID = pickupID;
            this.IndividualPickupData = individualPickupData;
        }
    }
}
