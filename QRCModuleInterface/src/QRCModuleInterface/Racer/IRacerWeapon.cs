using UnityEngine;
using QRCModuleInterface.RacerModifiers;

namespace QRCModuleInterface.Racer {

    /// <summary>
    /// Represents a weapon component on a <see cref="IRacerBase"/>,
    /// which instantiates <see cref="IProjectile"/>s during its energy cycle.
    /// </summary>
    public interface IRacerWeapon {

        ///<summary>
        ///Event for manipulating the ability to shoot.
        ///</summary>
        ///<value>
        ///<see cref="canShoot"/> is a reference to the shooting state of the RacerWeapon, a <em>true</em> value means racer can shoot.
        ///</value>
        event BoolModHandler ModifyCanShoot;

        /// <summary>
        /// The translation point for a projectile.
        /// </summary>
        Transform MuzzleTransform { get; set; }

        /// <summary>
        /// Gets a value indicating whether this instance is enabled.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is enabled; otherwise, <c>false</c>.
        /// </value>
        bool IsEnabled { get; }
    }
}
