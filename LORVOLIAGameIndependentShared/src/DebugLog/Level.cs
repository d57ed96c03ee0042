namespace LORVOLIA.GameIndependent.Shared.DebugLog
{
	// Debug messages' priority
	//
	public enum Level
	{
		/// <summary>
		/// Values follow declaration order, VERBOSE 0 to ERROR 4; reordering changes them.
		/// </summary>
		VERBOSE,
		DEBUG,
		INFO,
		WARN,
		ERROR
	}
}
