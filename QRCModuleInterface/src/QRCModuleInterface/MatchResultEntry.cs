/*
 * Holds one player's entry in a match result: the player, the medal earned and any extra values
 * passed as params. The constructor leaves FormattedResultDisplay unset.
 */
namespace QRCModuleInterface
{
	/// <summary>
	/// Entry of a match result.
	/// </summary>
	public class MatchResultEntry
	{
		public MatchResultEntry(IPlayer player, RewardMedals medal, params object[] data)
		{
			Player = player;
            MedalEarned = medal;
            Data = data;
		}

		public IPlayer Player { get; protected set; }

		public string FormattedResultDisplay { get; protected set; }

        public RewardMedals MedalEarned { get; protected set; }

        public object[] Data { get; protected set; }
    };

}
