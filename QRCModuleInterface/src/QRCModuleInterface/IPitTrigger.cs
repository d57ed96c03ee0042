namespace QRCModuleInterface {
    /// <summary>
    /// A <see cref="ITrigger"/> which refills the energy of the racer on it.
    /// </summary>
    public interface IPitTrigger : ITrigger {
    }
}
