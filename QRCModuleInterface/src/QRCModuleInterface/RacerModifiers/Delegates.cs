using QRCModuleInterface.Racer;
namespace QRCModuleInterface.RacerModifiers {

    /// <summary>
    /// Will be called when a modifier modifies a float.
    /// </summary>
    /// <param name="val">The float to be modified.</param>
    public delegate void FloatModHandler(ref float val);

    /// <summary>
    /// Will be called when a modifier modifies a bool.
    /// </summary>
    /// <param name="val">The bool to be modified.</param>
    public delegate void BoolModHandler(ref bool val);

    /// <summary>
    /// Will be called when a modifier modifies a damage.
    /// </summary>
    /// <param name="val">The damage to be modified.</param>
    /// <param name="source">The damage source information. Informs about the pickup that generated the damage.</param>
    public delegate void FloatSourceModHandler(ref float val, IDamageSource source);

    /// <summary>
    /// Will be called when a modifier modifies a float and a bool.
    /// </summary>
    /// <param name="val1">The float to be modified.</param>
    /// <param name="val2">The bool to be modified.</param>
    public delegate void FloatBoolModHandler(ref float val1, ref bool val2);
}
