using QRCModuleInterface.Racer;

namespace QRCModuleInterface {
    /// <summary>
    /// Provides the source of damage for accounting.
    /// </summary>
    public interface IDamageSource {

        /// <summary>
        /// The racer that dealt the damage.
        /// </summary>
        IRacerBase Racer { get; }

        /// <summary>
        /// The name of the source. (e.g. Rocket, Mine, Collision)
        /// </summary>
        string Name { get; }

        /// <summary>
        /// The templateID of the source.
        /// </summary>
        int TemplateID { get; }
    }
}
