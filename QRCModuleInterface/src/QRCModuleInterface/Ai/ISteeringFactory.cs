using QRCModuleInterface.Racer;

namespace QRCModuleInterface.Ai {

    /// <summary>
    /// Create steering systems based on an engine, ability, or values.
    /// </summary>
    public interface ISteeringFactory {

        /// <summary>
        /// Creates an ISteeringInferenceSystem with respect to an IRacerEngine and a SteeringAbility.
        /// </summary>
        /// <param name="engine">The IRacerEngine the ship pilot is attached to.</param>
        /// <param name="ability">The racer's ability.</param>
        /// <returns>The created instance.</returns>
        ISteeringInferenceSystem CreateSteeringInferenceSystem(IRacerEngine engine, SteeringAbility ability);

        /// <summary>
        /// Creates an ISteeringInferenceSystem with respect to values.
        /// </summary>
        /// <param name="maxSpeed">Maximum top speed of the racer.</param>
        /// <param name="minTurn">Minimum turns of the racer.</param>
        /// <param name="ability">The racer's ability.</param>
        /// <returns>The created instance.</returns>
        ISteeringInferenceSystem CreateSteeringInferenceSystem(float maxSpeed, float minTurn, SteeringAbility ability);
    }
}
