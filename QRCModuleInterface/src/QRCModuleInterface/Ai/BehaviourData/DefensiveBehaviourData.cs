/*
 * Immutable settings for defensive AI behaviour, all set once by the constructor;
 * DefensiveBehaviour reads EvadeOnHit and uses EvasionTime as the interval of its evasion timer.
 */
namespace QRCModuleInterface.Ai.BehaviourData
{
    public class DefensiveBehaviourData
    {
        public bool EvadeNegativePads { get; private set; }
        public bool EvadeOnHit { get; private set; }
        public int EvasionTime { get; private set; }

        public DefensiveBehaviourData(bool evadeNegativePads, bool evadeOnHit, int evasionTime)
        {
            EvadeNegativePads = evadeNegativePads;
            EvadeOnHit = evadeOnHit;
            EvasionTime = evasionTime;
        }
    }
}
