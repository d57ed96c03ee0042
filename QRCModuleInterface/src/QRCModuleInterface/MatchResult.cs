using System.Collections;
using System.Collections.Generic;

namespace QRCModuleInterface
{
	/// <summary>
	/// Manages the result of a match.
	/// </summary>
	public class MatchResult : IEnumerable<KeyValuePair<int, MatchResultEntry>>
	{
		/// <summary>
		/// Keyed by rank; ranks need not be contiguous and enumeration order is not sorted by rank.
		/// </summary>
		private Dictionary<int, MatchResultEntry> matchRanking;
		
		public MatchResult()
		{
			matchRanking = new Dictionary<int, MatchResultEntry>();
		}
		
		public int Count
		{
			get
			{
				return matchRanking.Count;
			}
		}
		
		public MatchResultEntry this[int i]
		{
			get
			{
				return matchRanking[i];
			}
			set
			{
				// Setting by index replaces an existing rank, while Add throws on a duplicate
				// rank.
				if (matchRanking.ContainsKey(i))
				{
					matchRanking[i] = value;
				}
				else
				{
					matchRanking.Add(i, value);
				}
			}
		}

		/// <summary>
		/// Adds the entry to the match result.
		/// </summary>
		/// <param name="i">Ranking of player.</param>
		/// <param name="entry">Created MatchResultEntry for this ranking.</param>
		
		public void Add(int i, MatchResultEntry entry)
		{
			matchRanking.Add(i, entry);
		}
		
		public IEnumerator<KeyValuePair<int, MatchResultEntry>> GetEnumerator()
		{
			return matchRanking.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
