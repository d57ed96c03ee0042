/*
 * Immutable energy thresholds for the AI, all set once by the constructor. BoostBehaviour boosts
 * only when current energy reaches PreserveEnergy, and on a pit trigger it also needs
 * BoostOnEnergyPadAt. PathfindingBehaviour prefers an energy path while energy is below
 * UseEnergyPathWhenUnder.
 */
namespace QRCModuleInterface.Ai.BehaviourData
{
    public class EnergyBehaviourData
    {
        public int UseEnergyPathWhenUnder { get; private set; }
        public int LookForEnergyWhenUnder { get; private set; }
        public int LeaveEnergyWhenOver { get; private set; }
        public int BoostOnEnergyPadAt { get; private set; }
        public int PreserveEnergy { get; private set; }

        public EnergyBehaviourData(int useEnergyPathWhenUnder, int lookForEnergyWhenUnder, int leaveEnergyWhenOver, int boostOnEnergyPadAt, int preserveEnergy)
        {
            UseEnergyPathWhenUnder = useEnergyPathWhenUnder;
            LookForEnergyWhenUnder = lookForEnergyWhenUnder;
            LeaveEnergyWhenOver = leaveEnergyWhenOver;
            BoostOnEnergyPadAt = boostOnEnergyPadAt;
            PreserveEnergy = preserveEnergy;
        }
    }
}
