using QRCModuleInterface.RacerModifiers;

namespace QRCModuleInterface.Racer {

    /// <summary>
    /// Keeps track of the <see cref="IRacerBase"/> heat level and may trigger negative effect when becomming hot.
    /// </summary>
    public interface IRacerCooler {

        /// <summary>
        /// Invoked when a <see cref="IRacerCooler"/> modifies a temperature value.
        /// * 1st parameter is the temperature change. <br/>
        /// * Second parameter is a <see cref="bool"/> whether the temperature change will be increasing. 
        /// (<c>true</c> for increase.)
        /// </summary>
        event FloatBoolModHandler ModifyTemperatureChange;

        /// <summary>
        /// The maximum amount of heat this racer can absorb.
        /// </summary>
        int MaxTemperature { get; }

        /// <summary>
        /// The current heat the vehicle has..
        /// </summary>
        int CurrentTemperature { get; }

        /// <summary>
        /// Returns or sets a value that represents the overheat state of this <see cref="IRacerCooler"/>.
        /// </summary>
        bool IsOverHeated { get; set; }

        /// <summary>
        /// Changes the heat to the supplied amount.
        /// </summary>
        /// <param name="changeVal">The amount of heat to set.</param>
        void ChangeTemperature(float changeVal, bool resetDelay);

    }
}
