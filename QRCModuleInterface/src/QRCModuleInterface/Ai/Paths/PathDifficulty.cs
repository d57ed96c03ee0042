namespace QRCModuleInterface.Ai.Paths {

    /// <summary>
    /// Defines how max speed shifts vary in a path: bigger is faster!
    /// </summary>
    public enum PathDifficulty {

        /// <summary>
        /// Smaller (ideal) max speed shifts. Best way (shortest way) with smallest possible max speed shifts.
        /// </summary>
        EASY = 0,

        /// <summary>
        /// Medium max speed shifts. For example two or more mid-size max speed shifts but shorter way or one max speed shift and longer way.
        /// </summary>
        MEDIUM = 1,

        /// <summary>
        /// Big max speed shifts. Maximum range possible for path finding, so pilot should take the outside of turns and slow down in advance.
        /// </summary>
        HARD = 2
    }
}
