using System;

namespace QRCModuleInterface {

    /// <summary>
    /// Represents a <see cref="IPickup"/> which is only active for the player using it.
    /// </summary>
    public interface ISelfPickup : IPickup {

        /// <summary>
        /// The <see cref="Type"/> of the modifier wich will be added to a <see cref="IRacerModifierList"/> of a <see cref="IRacerBase"/>.
        /// </summary>
        Type ModifierType { get; }
    }
}
