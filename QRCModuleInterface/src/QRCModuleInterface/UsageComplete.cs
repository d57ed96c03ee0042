namespace QRCModuleInterface {

    /// <summary>
    /// A delegate to be called after a pickup was used.
    /// </summary>
    /// <param name="templateId">The template id of the pickup that was used.</param>
    /// <param name="successful">A flag indicating whether the use was successful.</param>
    /// <param name="createdProjectile">An array, containing the <see cref="IProjectile"/>s created by the use of a pickup.</param>
    public delegate void UsageComplete(int templateId, bool successful, params IProjectile[] createdProjectile);
}
