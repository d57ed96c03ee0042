using QRCModuleInterface.Racer;

namespace QRCModuleInterface.Ai {

    /// <summary>
    /// Autopilot that can be attached to an <see cref="IRacerBase"/>.
    /// </summary>
    public interface IAutopilot {

        /// <summary>
        /// Gets a value indicating whether this instance is working.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is working; otherwise, <c>false</c>.
        /// </value>
        bool Working { get; }

        /// <summary>
        /// Gets the autoplot's FieldOfVision.
        /// </summary>
        /// <value>
        /// The FieldOfVision.
        /// </value>
        FieldOfVision FieldOfVision { get; }

        /// <summary>
        /// Turns on the autopilot.
        /// </summary>
        void TurnOn();

        /// <summary>
        /// Turns off the autopilot.
        /// </summary>
        void TurnOff();
    }
}
