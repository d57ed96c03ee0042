namespace QRCModuleInterface.Racer {

    /// <summary>
    /// Interface for ship manufacturers giving different parameters, dependent on the type of equipment.
    /// </summary>
    public interface IManufacturerQuirk {


        /// <summary>
        /// Returns the time after which the target is switched automatically when target key is still pressed.
        /// </summary>
        /// <param name="pickupTemplateId">The templateid of the pickup from which the target is switched.</param>
        /// <returns>The effective time from key press to target switch.</returns>
        float GetEffectiveTargetedLockonTime(int pickupTemplateId);

        /// <summary>
        /// Returns the lifetime that should be used.
        /// </summary>
        /// <param name="baseLifeTime">The base lifetime of the object.</param>
        /// <param name="templateID">The template id of the object.</param>
        float GetEffectiveLifeTime(float baseLifeTime, int templateID);

        /// <summary>
        /// Returns the new heat value after all quirks are processed.
        /// </summary>
        /// <param name="cooling">The reference to the current heat value.</param>
        /// <param name="newHeat">The new heat value without quirks.</param>
        /// <returns>The new heat.</returns>
        float OnHeatChange(IRacerCooler cooling, float newHeat);

        /// <summary>
        /// Called every physics simulation step regardless of input. (even if boosting is impossible)
        /// </summary>
        /// <param name="engine">Reference to the <see cref="IRacerEngine"/> of the current <see cref="IRacerBase"/>.</param>
        void OnEnergyChange(IRacerEngine engine);

        /// <summary>
        /// Stub function Is called when DeathExplosion task is finished.
        /// </summary>
        /// <param name="racerBase">The max <see cref="IRacerBase"/>.</param>
        void OnDeathExplosion(IRacerBase racerBase);

        /// <summary>
        /// Returns the <see cref="ProjectileProperties.templateID"/> that should be used for <see cref="IRacerBase"/> DeathExplosion.
        /// </summary>
        int GetDeathExplosionId();

    }
}
