using UnityEngine;

namespace QRCModuleInterface {

    /// <summary>
    /// Provides access to all the ship config options.
    /// </summary>
    public interface IShipConfigInfo {

        /// <summary>
        /// The name of the ship.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// The tier of the ship.
        /// </summary>
        int Tier { get; }

        /// <summary>
        /// The id of the manufacturer.
        /// </summary>
        int ManufacturerID { get; }

        /// <summary>
        /// The id of the body.
        /// </summary>
        int BodyID { get; }

        /// <summary>
        /// The id of the engine.
        /// </summary>
        int EngineID { get; }

        /// <summary>
        /// The id of the shield generator.
        /// </summary>
        int ShieldID { get; }

        /// <summary>
        /// The id of the booster.
        /// </summary>
        int BoosterID { get; }

        /// <summary>
        /// The id of the cooler.
        /// </summary>
        int CoolerID { get; }

        /// <summary>
        /// The id of the armor.
        /// </summary>
        int ArmorID { get; }

        /// <summary>
        /// The id of the main weapon.
        /// </summary>
        int MainWeaponID { get; }

        /// <summary>
        /// The id of the modification.
        /// </summary>
        int ModID { get; }

        /// <summary>
        /// The id of the skin.
        /// </summary>
        int SkinID { get; }

        /// <summary>
        /// The id of the theme.
        /// </summary>
        int ThemeID { get; }

        /// <summary>
        /// The id of the underside light.
        /// </summary>
        int ULightID { get; }

        /// <summary>
        /// The id of the first custom color.
        /// </summary>
        int PlayerColor1ID { get; }

        /// <summary>
        /// The id of the second custom color.
        /// </summary>
        int PlayerColor2ID { get; }

        /// <summary>
        /// The first custom color.
        /// </summary>
        Color PlayerColor1 { get; }

        /// <summary>
        /// The second custom color.
        /// </summary>
        Color PlayerColor2 { get; }

        /// <summary>
        /// Returns true, when the visual appearance of this component description equals the appearance of the component description of another implementation. Does not care about the component IDs, only check the ModIDs.
        /// </summary>
        /// <param name="other">The behaviour of which this functions should be compared to.</param>
        /// <returns>Trueiff both have the same ModIDs for their visual aspects.</returns>
        bool HasSameVisuals(IShipConfigInfo other);
    }
}
