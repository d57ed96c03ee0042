using QRCModuleInterface.RacerModifiers;

namespace QRCModuleInterface.Racer {

    /// <summary>
    /// The engine makes a <see cref="IRacerBase"/> push forward and lets it coast.
    /// The top speeds are easily adjustable.
    /// </summary>
    public interface IRacerEngine {

        /// <summary>
        /// Is called when engine gets ordered to change its top speed.
        /// </summary>
        /// <value>
        /// * The parameter of the action shows the value by which <see cref="IRacerEngine.MaximumSpeed"/> should be added.
        /// </value>
        event FloatModHandler ModifyTopSpeed;

        /// <summary>
        /// Is called when Steering is changing.
        /// </summary>
        /// <value>
        /// * The parameter of the action shows the value by which <see cref="IRacerEngine.Steering"/> should be added.
        /// </value>
        event FloatModHandler ModifySteering;

        /// <summary>
        /// Is called when the force created by pressing boost is calculated.
        /// </summary>
        /// <value>
        /// * The parameter of the action shows the value by which the force should be changed.
        /// </value>
        event FloatModHandler ModifyEngineForce;

        /// <summary>
        /// Is called when the force is applied to rigid body.
        /// </summary>
        /// <value>
        /// * The parameter of the action shows the value by which the force should be changed.
        /// </value>
        event FloatModHandler ModifyForwardForce;

        /// <summary>
        /// Is called when the braking force is being applied to the rigidbody.
        /// </summary>
        /// <value>
        /// * The parameter of the action shows the value by which the force should be changed.
        /// </value>
        event FloatModHandler ModifyBrakeForce;

        /// <summary>
        /// The maximum amount of power the racer can accelerate the vehicle with.
        /// </summary>
        int MaxEnergy { get; }

        /// <summary>
        /// The current amount of power the vehicle can accelerate with.
        /// </summary>
        int CurrentEnergy { get; }

        /// <summary>
        /// The nominal maximum speed the vehicle is racing at.
        /// </summary>
        float MaxNominalSpeed { get; }

        /// <summary>
        /// The absolute maximum speed that may be reached, e.g., due to speed increasing modifiers.
        /// </summary>
        float CurrentTopSpeed { get; }

        /// <summary>
        /// The current speed the vehicle is racing at.
        /// </summary>
        float CurrentSpeed { get; }

        /// <summary>
        /// The array of speeds gears can have.
        /// </summary>
        float[] GearSpeeds { get; set; }

        /// <summary>
        /// The minimum speed the vehicle can steer at.
        /// </summary>
        float MinTurn { get; set; }

        /// <summary>
        /// The maximum speed the vehicle can steer at.
        /// </summary>
        float MaxTurn { get; set; }

        /// <summary>
        /// Returns the force which is currently being added.
        /// </summary>
        float CurrentAccelerationForce { get; }

        /// <summary>
        /// Changes the energy to the supplied amount.
        /// </summary>
        /// <param name="changeAmount">The amount of energy to set.</param>
        void ChangeEnergy(float changeAmount);

    }
}
