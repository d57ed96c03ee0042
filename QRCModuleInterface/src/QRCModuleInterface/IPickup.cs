using QRCModuleInterface.Racer;

namespace QRCModuleInterface {

    /// <summary>
    /// Represents a pickup from the datamap.
    /// </summary>
    public interface IPickup {

        /// <summary>
        /// The template id of this pickup.
        /// </summary>
        int TemplateId { get; }

        /// <summary>
        /// The category of this pickup.
        /// </summary>
        PickupCategories Category { get; }

        /// <summary>
        /// The name of the sprite file.
        /// </summary>
        string SpriteName { get; }

        /// <summary>
        /// The last time something was used that contained this modifier.
        /// </summary>
        double LastUseTime { get; }

        /// <summary>
        /// A flag that determines if the <see cref="IPickup"/> is used.
        /// </summary>
        bool UsageInProgress { get; }

        /// <summary>
        /// If true this pickup can be dropped. Returns false if <see cref="IPickup"/> doesn't needs to be dropped.
        /// </summary>
        bool CanBeDropped { get; }

        /// <summary>
        /// Cleans up the object.
        /// </summary>
        void Dispose();

        /// <summary>
        /// Handles using this pickup.
        /// </summary>
        /// <param name="owner">The owner.</param>
        /// <param name="weapon">The IRacerWeapon which fires this<see cref="IPickup"/>'s <see cref="IProjectile"/> (if any)</param>
        /// <param name="callback">A <see cref="UsageComplete"/> delegate that should be called after using this <see cref="IPickup"/>.</param>
        void Use(IRacerBase owner, IRacerWeapon weapon, UsageComplete callback);

        /// <summary>
        /// Only called if the pickup is not <see cref="ISelfPickup"/>.
        /// Activates the components for drawing the pickup's trail when it is dropped.
        /// </summary>
        /// <param name="owner">The link to the pickup's racer.</param>
        void Activate(IRacerBase owner);

        /// <summary>
        /// Only called if the pickup is not <see cref="ISelfPickup"/>.
        /// Deactivates the components for drawing the pickup's trail.
        /// </summary>
        void Deactivate();
    }
}
