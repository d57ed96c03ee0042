namespace QRCModuleInterface.Ai {

    /// <summary>
    /// Defines how well an AI can steer.
    /// </summary>
    public enum SteeringAbility {

        /// <summary>
        /// Quite bad steering ability.
        /// </summary>
        POOR = 0,

        /// <summary>
        /// Medium steering ability.
        /// </summary>
        MEDIUM = 1,

        /// <summary>
        /// Very good steering ability.
        /// </summary>
        GOOD = 2
    }
}
