/*
 * Immutable pair of attack range and attack angle values, both set once by the constructor.
 */
namespace QRCModuleInterface.Ai.BehaviourData
{
    public class OffensiveBehaviourData
    {
        public int AttackRange { get; private set; }
        public int AttackAngle { get; private set; }

        public OffensiveBehaviourData(int attackRange, int attackAngle)
        {
            AttackRange = attackRange;
            AttackAngle = attackAngle;
        }
    }
}
