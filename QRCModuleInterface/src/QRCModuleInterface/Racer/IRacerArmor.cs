using QRCModuleInterface.RacerModifiers;

namespace QRCModuleInterface.Racer {

    /// <summary>
    /// Represents a damage applied to an <see cref="IRacerArmor"/>.
    /// </summary>
    /// <param name="damage">The damage.</param>
    /// <param name="source">The cause of the damage.</param>
    public delegate void ReceivedDamage(float damage, IDamageSource source);

    /// <summary>
    /// Keeps track on the <see cref="IRacerBase"/>'s current health.
    /// </summary>
    public interface IRacerArmor {

        /// <summary>
        /// Invoked when an <see cref="IRacerArmor"/> applied to certain damage.
        /// </summary>
        event ReceivedDamage OnReceivedDamage;

        ///<summary>
        ///Is called when Armor takes Damage and modifies the incoming Damage.
        ///</summary>
        ///<value>The damage, is the damage value to modify.</value>
        ///<value>The source, is the "origin" of the damage taken, holding racer, ammunition, and their respective IDs.</value>
        event FloatSourceModHandler ModifyIncomingDamage;



        /// <summary>
        /// The maximum amount of health the racer can sustain.
        /// </summary>
        int MaxArmor { get; }

        /// <summary>
        /// The current amount of health the racer has left.
        /// </summary>
        int CurrentArmor { get; }

        /// <summary>
        /// Changes the armor to the supplied amount.
        /// </summary>
        /// <param name="changeAmount">The amount of health to set.</param>
        /// <param name="source">The cause of the damage.</param>
        void ChangeArmor(float changeAmount, IDamageSource source);
    }
}
