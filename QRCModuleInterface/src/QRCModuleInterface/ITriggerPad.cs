using UnityEngine;

namespace QRCModuleInterface {

    /// <summary>
    /// Represents a generic trigger pad on the track.
    /// </summary>
    public interface ITriggerPad : ITrigger {

        /// <summary>
        /// The attached visual effect to visualize the pad. Adds will not be visible. (Pickup pads will not contain a visual representative)
        /// </summary>
        GameObject VisualObject { get; }

        /// <summary>
        /// Pad specific configuration.
        /// </summary>
        float[] Config { get; set; }
    }
}
