using System.Linq;
using UnityEngine;

namespace QRCModuleInterface {
    /// <summary>
    /// Represents a trigger which applies an effect if passed.
    /// </summary>
    public interface ITrigger {

        /// <summary>
        /// The attached GameObject.
        /// </summary>
        GameObject UnityObject { get; }

        /// <summary>
        /// The pad identification (for -adds on the blue/red pads).
        /// </summary>
        int PadId { get; }

        /// <summary>
        /// The position of this trigger.
        /// </summary>
        Vector3 Position { get; }

        /// <summary>
        /// Defines if it is a normal oneway trigger where the checkpoint is checked, if it is triggered from forward (searching for checkpoint), if it is triggered from backward (going back to last checkpoint) or if it simply does not care about the direction.
        /// </summary>
        TriggerDirectionMode DirectionMode { get; }
    }
}
