namespace QRCModuleInterface {

    /// <summary>
    /// Represents a racer input.
    /// </summary>
    public interface IRacerInputAdapter {

        /// <summary>
        /// Gets the vertical axis.
        /// </summary>
        float GetVertical();

        /// <summary>
        /// Gets the horizontal axis.
        /// </summary>
        float GetHorizontal();

        /// <summary>
        /// Gets the left airbrake.
        /// </summary>
        float GetAirbrakeLeft();

        /// <summary>
        /// Gets the right airbrake.
        /// </summary>
        float GetAirbrakeRight();

        /// <summary>
        /// True if this instance should boost, otherwise false.
        /// </summary>
        bool GetBoost();

        /// <summary>
        /// True if the weapon should fire, otherwise false.
        /// </summary>
        bool GetFireWeapon();

        /// <summary>
        /// True if the weapon should fire while the firing button is pressed down, otherwise false.
        /// </summary>
        bool GetContinueFireWeapon();

        /// <summary>
        /// True if the racer should dash left.
        /// </summary>
        bool GetDashLeft();

        /// <summary>
        /// True if the racer should dash right.
        /// </summary>
        bool GetDashRight();

        /// <summary>
        /// True if the racer should use his pickup.
        /// </summary>
        bool GetUsePickup();

        /// <summary>
        /// Returns the index of the pickup selected by player or AI. -1 if no index was selected.
        /// </summary>
        int GetActivePickup();

        /// <summary>
        /// True if the racer should select next pickup in line.
        /// </summary>
        bool GetNextPickup();

        /// <summary>
        /// True if the racer should drop the current pickup.
        /// </summary>
        bool GetDropPickup();
    }
}
