namespace QRCModuleInterface {

    /// <summary>
    /// Represents a <see cref="IPickup"/> which parameterizes the firing of a <see cref="IRacerWeapon"/>.
    /// </summary>
    public interface IWeaponPickup : IPickup {

        /// <summary>
        /// The <see cref="ProjectileProperties"/> that are used for the firing of the <see cref="IRacerWeapon"/>.
        /// </summary>
        ProjectileProperties Properties { get; set; }
    }
}
