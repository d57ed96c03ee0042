using UnityEngine;

namespace QRCModuleInterface {

    /// <summary>
    /// A <see cref="ITrigger"/> which gives a <see cref="IRacerPickups"/> <see cref="IPickup"/>s.
    /// </summary>
    public interface IPickupTrigger : ITrigger {

        /// <summary>
        /// If true, this <see cref="IPickupTrigger"/> is currently active.
        /// </summary>
        bool IsActive { get; }

        /// <summary>
        /// The visual hologram of the inside of the <see cref="IPickupTrigger"/>.
        /// </summary>
        GameObject Hologram { get; set; }

        /// <summary>
        /// Fills this <see cref="IPickupTrigger"/> with pickups.
        /// </summary>
        /// <param name="itemIds">The ids of the pickups.</param>
        /// <param name="charges">The amount of uses of each <see cref="IPickup"/>.</param>
        /// <param name="tier">The tier of the <see cref="IPickupTrigger"/>.</param>
        /// <param name="random">If true, will rotate through the pickups randomly.</param>
        void FillWith(int[] itemIds, int[] charges, int tier, bool random);
    }
}
