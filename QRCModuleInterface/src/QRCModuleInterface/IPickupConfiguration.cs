namespace QRCModuleInterface {

    /// <summary>
    /// Configuration of the pickups a pickup trigger hands out.
    /// </summary>
    public interface IPickupConfiguration {

        /// <summary>
        /// Returns an <see cref="int"/> array with the <see cref="IPickup"/> ID list in order of appearance.
        /// </summary>
        /// <returns>The array.</returns>
        int[] GetAllItems();

        /// <summary>
        /// Returns an <see cref="int"/> array with the charges of an <see cref="IPickup"/> in order of appearance.
        /// </summary>
        int[] GetAllCharges();

        /// <summary>
        /// The tier of this pickup.
        /// </summary>
        int Tier { get; }

        /// <summary>
        /// Returns <c>true</c> if next pickup is to be selected randomly.
        /// </summary>
        bool IsRandom { get; }

        /// <summary>
        /// Returns <c>true</c> when the first pickup has been processed by an <see cref="Racer.IRacerBase"/>.
        /// </summary>
        bool IsActive { get; }

        /// <summary>
        /// Returns <c>true</c> when the pickup is turned off.
        /// </summary>
        bool IsTurnedOff { get; }

        /// <summary>
        /// Returns the ID of <see cref="IPickup"/> that is next to be processed.
        /// </summary>
        int CurrentItem { get; }

        /// <summary>
        /// Returns the charges for the current <see cref="IPickup"/>.
        /// </summary>
        int CurrentCharges { get; }

        /// <summary>
        /// Gets or sets the index for actual index of <see cref="IPickup"/> in the list.
        /// </summary>
        byte CurrentIndex { get; set; }

        /// <summary>
        /// Gets of sets the timestamp for the end of this object's inactivity period.
        /// </summary>
        double InactiveUntil { get; set; }

        /// <summary>
        /// Selects the <see cref="IPickup"/> for next processing.
        /// If <see cref="IsRandom"/> is <c>true</c>, it picks one at random, otherwise it iterates over the list of <see cref="IPickup"/>s.
        /// </summary>
        void NextItem();
    }
}
