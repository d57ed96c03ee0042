using QRCModuleInterface.Racer;

namespace QRCModuleInterface {

    /// <summary>
    /// Provides <see cref="IProjectile"/> with navigation-specific operations for targeted missiles.
    /// Projects a virtual path using the next <see cref="ICheckpoint"/>s and instantiates <see cref="IProjectile"/>s to mark it visually.
    /// </summary>
    public interface IProjectileNavigation {

        /// <summary>
        /// Setup the race for this <see cref="IProjectileNavigation"/>.
        /// </summary>
        /// <param name="racers">The <see cref="IRacerBase"/>s for projecting the virtual path.</param>
        /// <param name="direction">The projecting direction.</param>
        void SetupRace(IRacerBase[] racers, TrackDirection direction);
    }
}
