using QRCModuleInterface.RacerModifiers;

namespace QRCModuleInterface.Racer {

    /// <summary>
    /// Constitutes the component to control when and how <see cref="IRacerEngine.MaxEnergy"/> increases.
    /// </summary>
    public interface IRacerBooster {

        ///<summary>
        ///Event for manipulating the ability to boost.
        ///</summary>
        ///<value>
        ///canBoost is a reference to the boost state of the RacerBooster, a <em>true</em> value means racer can boost.
        ///</value>
        event BoolModHandler ModifyCanBoost;

        ///<summary>
        ///Event for manipulating the energy use while boosting.
        ///</summary>
        ///<value>
        ///value parameter will be the amount of energy used while boosting.
        ///</value>
        event FloatModHandler ModifyEnergyUse;

        /// <summary>
        /// Gets a value indicating whether this instance is boosting.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is boosting; otherwise, <c>false</c>.
        /// </value>
        bool IsBoosting { get; }

    }
}
