using UnityEngine;
using QRCModuleInterface.RacerModifiers;

namespace QRCModuleInterface.Racer {
    /// <summary>
    /// Keeps the <see cref="IRacerBase"/> above the ground and binds the racer to the racing track mapped in a datamap.
    /// </summary>
    public interface IRacerGravMechanics {

        ///<summary>
        ///Gets the ground check height offset.
        ///</summary>
        ///<value>
        ///currentOffset is the offset value from which to measure hover height and ground check
        ///</value>
        event FloatModHandler ModifyHoverHeight;

        ///<summary>
        ///Gets the repulsors enabled state
        ///</summary>
        ///<value>
        ///enabled is the state of repulsors, a <em>true</em> value means the repulsors are on.
        ///</value>
        event BoolModHandler ModifyRepulsorsEnabled;

        /// <summary>
        /// Gets a value indicating whether this instance is grounded.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is grounded; otherwise, <c>false</c>.
        /// </value>
        bool IsGrounded { get; }

        /// <summary>
        /// Gets the ground point.
        /// </summary>
        /// <value>
        /// The ground point.
        /// </value>
        Vector3 GroundPoint { get; }

        /// <summary>
        /// Gets the ground normal.
        /// </summary>
        /// <value>
        /// The ground normal.
        /// </value>
        Vector3 GroundNormal { get; }
    }
}
