/*
 * Three integers for one boost profile, set once in the constructor; AiType picks a profile from
 * BehaviourCollection.BoostBehaviours, and a pickup may substitute another.
 */
namespace QRCModuleInterface.Ai.BehaviourData
{
    public class BoostBehaviourData
    {
        public int FrontDistance { get; private set; }

        public int UsageProbability { get; private set; }

        public int UsageTime { get; private set; }

        public BoostBehaviourData(int frontDistance, int usageProbability, int usageTime)
        {
            FrontDistance = frontDistance;
            UsageProbability = usageProbability;
            UsageTime = usageTime;
        }
    }
}
