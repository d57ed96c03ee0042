namespace QRCModuleInterface {

    /// <summary>
    /// Provides a way to change the <see cref="IRacerInputAdapter"/> of the <see cref="Racer"/>.
    /// </summary>
    public interface IRacerInputs {

        /// <summary>
        /// The <see cref="IRacerInputAdapter"/> of the current racer.
        /// </summary>
        IRacerInputAdapter InputAdapter { get; set; }
    }
}
