namespace QRCModuleInterface {
    /// <summary>
    /// A <see cref="ITrigger"/> which boosts the speed of the racer passing it.
    /// </summary>
    public interface ISpeedboostTrigger : ITrigger {
    }
}
