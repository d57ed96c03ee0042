namespace QRCModuleInterface.Racer {

    /// <summary>
    /// Represents the <see cref="IPickup"/>s of a <see cref="IRacerBase"/>.
    /// </summary>
    public interface IRacerPickups {

        ///<summary>
        ///Holds total amount of slots in which pickups can be stored.
        ///</summary>
        int SlotCount { get; }

        /// <summary>
        /// The current index of <see cref="IPickup"/> selected by player or AI.
        /// </summary>
        int CurrentIndex { get; set; }

        /// <summary>
        /// For offensive or manipulative self <see cref="IPickup"/>s, targets are contained in <see cref="CheckpointsAhead"/>
        /// if they are still raced against.
        /// </summary>
        int TargettedPlayerID { get; }

        /// <summary>
        /// Returns the currently selected <see cref="IPickup"/> by the player or AI.
        /// </summary>
        IPickup SelectedPickup { get; }

        /// <summary>
        /// Returns the <see cref="IPickup"/> at a given index.
        /// </summary>
        /// <param name="index">The index at which the <see cref="IPickup"/> is.</param>
        /// <returns>The <see cref="IPickup"/> at the given index.</returns>
        IPickup GetPickup(int index);

        /// <summary>
        /// Gets the charges for a pickup at a given index.
        /// </summary>
        /// <param name="index">The index of the pickup.</param>
        /// <returns>The charges of the pickup.</returns>
        int GetCharges(int index);

        /// <summary>
        /// Called when a pickup was used.
        /// </summary>
        /// <param name="index">The index of the pickup.</param>
        void PickupUsed(int index);

        /// <summary>
        /// Adds a new pickup to this pickup machine, there can be only 2 pickups (same pickup) at a time.
        /// When adding a pickup and the maximum amount for this slot are reached, then true is still returned, but the number of charges is not added.
        /// </summary>
        /// <param name="itemId">The <see cref="IPickup"/> which should be used by this slot.</param>
        /// <param name="charges">The amount of pickup instances to add. Must be at least 1.</param>
        /// <returns>True iff the pickup was added, false otherwise.</returns>
        bool AddPickup(int itemId, int charges);

        /// <summary>
        /// Removes selected <see cref="IPickup"/>.
        /// </summary>
        /// <param name="force">If true, can drop item as time since last use is not considered.</param>
        void DropActivePickup(bool force);

        /// <summary>
        /// Drops an item with a given index.
        /// </summary>
        /// <param name="index">The index of <see cref="IPickup"/> to drop.</param>
        /// <param name="force">True if drop should be forced, False otherwise.</param>
        void DropPickup(int index, bool force);

        /// <summary>
        /// Selects the next in line <see cref="IPickup"/>.
        /// </summary>
        void SelectNextPickup();
    }
}
