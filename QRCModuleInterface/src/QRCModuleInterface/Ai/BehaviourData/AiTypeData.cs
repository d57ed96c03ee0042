/*
 * Immutable tuning for one AI type, read by AFuzzyPilot: the temperature limit for firing, the
 * steering ability, the turn and speed multipliers applied to the engine, and the airbrake lockout
 * after a vision scrambler.
 */
namespace QRCModuleInterface.Ai.BehaviourData
{
    public class AiTypeData
    {
        /// <summary>
        /// Compared with the temperature as a percentage, so a value of 80 blocks firing from 80
        /// percent upward.
        /// </summary>
        public int ProhibitTemperatureRise { get; private set; }

        public float UpdateTime { get; private set; }

        public SteeringAbility SteeringAbility { get; private set; }

        public float TurnModificator { get; private set; }

        public float SpeedModificator { get; private set; }

        /// <summary>
        /// Used as the Timer interval, in real-time seconds.
        /// </summary>
        public float VisionScramblerDuration { get; private set; }

        public AiTypeData(int prohibitTemperatureRise, float updateTime, SteeringAbility steeringAbility,
            float turnModificator, float speedModificator, float visionScramblerDuration)
        {
            ProhibitTemperatureRise = prohibitTemperatureRise;
            UpdateTime = updateTime;
            SteeringAbility = steeringAbility;
            TurnModificator = turnModificator;
            SpeedModificator = speedModificator;
            VisionScramblerDuration = visionScramblerDuration;
        }
    }
}
