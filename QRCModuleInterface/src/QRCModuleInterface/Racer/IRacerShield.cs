using QRCModuleInterface.RacerModifiers;

namespace QRCModuleInterface.Racer {

    /// <summary>
    /// Represents an abstract shield component of a <see cref="IRacerBase"/>.
    /// Simulates the reaction to incoming damage and avoids damage if there is still power left.
    /// Is the first part of a two-layer damage system.
    /// </summary>
    public interface IRacerShield {

        /// <summary>
        /// Is called when Shield takes damage and recieves approaching damage modification.
        /// </summary>
        /// <value>
        /// * 1st parameter is the damage value. <br/>
        /// * 2nd parameter is the damage source. <br/>
        /// </value>
        event FloatSourceModHandler ModifyIncomingDamage;

        /// <summary>
        /// Is called when Shield absorbs damage and overflow damage put to HP is modified.
        /// </summary>
        /// <value>
        /// * 1st parameter is the damage value. <br/>
        /// * 2nd parameter is the damage source.
        /// </value>
        event FloatSourceModHandler ModifyOverflowDamage;
    }
}
