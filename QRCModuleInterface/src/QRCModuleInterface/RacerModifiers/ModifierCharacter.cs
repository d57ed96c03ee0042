namespace QRCModuleInterface.RacerModifiers {
    /// <summary>
    /// Defines characters of <see cref="ARacerModifier"/>s, i.e. if modifiers of the same kind can be applied at the same time.
    /// </summary>
    public enum ModifierCharacter {

        /// <summary>
        /// No special character.
        /// </summary>
        NONE,

        /// <summary>
        /// Positive modifier. I.e. only one positive modifier lasts.
        /// </summary>
        POSITIVE,

        /// <summary>
        /// Negative modifier. I.e. only one negative modifier lasts.
        /// </summary>
        NEGATIVE,

        /// <summary>
        /// Track characteristics.
        /// </summary>
        TRACK
    }
}
