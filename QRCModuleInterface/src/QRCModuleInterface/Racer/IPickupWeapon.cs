namespace QRCModuleInterface.Racer {

    /// <summary>
    /// Represents a weapon an <see cref="IRacerBase"/> uses to fire <see cref="IPickup"/>s.
    /// </summary>
    public interface IPickupWeapon : IRacerWeapon {

        /// <summary>
        /// Triggers the firing of an <see cref="IPickup"/>s <see cref="IProjectile"/>.
        /// </summary>
        /// <param name="pickup">The <see cref="IPickup"/> that is being fired.</param>
        void FirePickup(IPickup pickup);
    }
}
