using QRCModuleInterface.Racer;
using QRCModuleInterface.RacerModifiers;

/// <summary>
/// Represents the boosting feature a racer can have.
/// 
/// Each concrete boosting implementation will have to extend this class.
/// </summary>
public abstract class ABoosterPart : RacerComponent, IRacerBooster {

    /// <summary>
    /// Used to change the energy use of the booster.
    /// </summary>
    public event FloatModHandler ModifyEnergyUse;

    /// <summary>
    /// Used to change if the player can boost; e.g. to require a minimum rank.
    /// </summary>
    public event BoolModHandler ModifyCanBoost;

    /// <summary>
    /// The multiplicator the boost has on a racer's speed.
    /// </summary>
    public float boostSpeedFactor = 1.3f;

    /// <summary>
    /// The multiplicator the boost has on a racer's acceleration.
    /// </summary>
    public float boostForceFactor = 2f;

    /// <summary>
    /// The heat increase of a boost.
    /// </summary>
    public float heatPerSecond = 30f;

    /// <summary>
    /// The energy cost of a boost.
    /// </summary>
    public float energyUsePerSecond = 20f;

    /// <summary>
    /// The start up cost of a boost.
    /// </summary>
    public float initiationCost = 0.3f;

    /// <summary>
    /// Returns whether this racer's booster is active.
    /// </summary>
    public abstract bool IsBoosting { get; }


    /// <summary>
    /// Activates/Deactivates the booster.
    /// </summary>
    /// <param name="state">The new booster state.</param>
    public abstract void SetBoosting(bool state);


    /// <summary>
    /// Calls ModifyEnergyUse.
    /// </summary>
    /// <param name="energyUse">See FloatModHandler</param>
    protected void CallModifyEnergyUse(ref float energyUse){
        // The value passes by ref so each listener can change it in turn; with no listeners it is
        // unchanged.
        if (ModifyEnergyUse != null)
        {
            ModifyEnergyUse(ref energyUse);
        }
    }

    /// <summary>
    /// Calls ModifyCanBoost.
    /// </summary>
    /// <param name="canBoost">See BoolModHandler</param>
    protected void CallModifyCanBoost(ref bool canBoost){
        // Listeners can override canBoost in turn; with no listeners the value stays as given.
        if (ModifyCanBoost != null)
        {
            ModifyCanBoost(ref canBoost);
        }
    }
}
