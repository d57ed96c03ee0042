using QRCModuleInterface.Racer;
using UnityEngine;

namespace QRCModuleInterface {
    /// <summary>
    /// Generic <see cref="IProjectile"/> implementation.
    /// </summary>
    public interface IProjectile {

        /// <summary>
        /// The <see cref="ProjectileProperties"/> of this <see cref="IProjectile"/>.
        /// </summary>
        ProjectileProperties Properties { get; }

        /// <summary>
        /// This <see cref="IProjectile"/>'s attached <see cref="UnityEngine.GameObject"/>. Will be <c>null</c> until <see cref="IsActive"/> is <c>true</c>.
        /// </summary>
        GameObject UnityObject { get; }

        /// <summary>
        /// Setup this <see cref="IProjectile"/> to prepare it for firing.
        /// </summary>
        /// <param name="projectileProps">The properties of this <see cref="IProjectile"/>.</param>
        /// <param name="weapon">The <see cref="IRacerWeapon"/> that fired this <see cref="IProjectile"/> or <c>null</c> if there is no weapon.</param>
        /// <param name="owner">The owner of this <see cref="IProjectile"/>.</param>
        void Init(ProjectileProperties projectileProps, IRacerWeapon weapon, IRacerBase owner);

        /// <summary>
        /// Fire this <see cref="IProjectile"/>.
        /// </summary>
        /// <param name="direction">The track direction in which this <see cref="IProjectile"/> should fly after the start.</param>
        /// <param name="racers">The target <see cref="IRacerBase"/>s of this <see cref="IProjectile"/>. May be <c>null</c> if this <see cref="IProjectile"/> don't seek targets.</param>
        void StartProjectile(TrackDirection direction, IRacerBase[] racers);
    }
}
