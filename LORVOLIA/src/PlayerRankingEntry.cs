using UnityEngine;
using QRCModuleInterface;
using LORVOLIA.GameIndependent.Shared.Lang;

/// <summary>
/// One line of the race ranking: the rank it shows, the player's name and the result texts the
/// game mode formats.
/// </summary>
public class PlayerRankingEntry : MonoBehaviour
{
	/// <summary>
	/// Rank shown by this line, counting from 1.
	/// </summary>
	public int RankSlot;

	public UILabel RankLabel;
	public UILabel NameLabel;
	public UILabel ResultLabel;

	public void SetPlayerData(MatchResultEntry entry, AGameModeMeta metaInf)
	{
		if (RankLabel != null)
		{
			RankLabel.text = RankSlot.ToString();
		}
		NameLabel.text = entry.Player != null ? entry.Player.Name : string.Empty;

		string[] dataStrings;
		string[] lvs = metaInf.GetResultDataLVs(entry.Data, out dataStrings);
		string result = string.Empty;
		for (int i = 0; i < lvs.Length; i++)
		{
			string value = i < dataStrings.Length ? dataStrings[i] : string.Empty;
			// A key that is not a language entry shows the formatted value instead.
			Lv lv = string.IsNullOrEmpty(lvs[i]) ? null : Lv.Get(lvs[i]);
			string text = (lv == null || lv.ID < 0) ? value : lv.SetValues(value).ToString();
			result += (i > 0 ? " " : string.Empty) + text;
		}
		ResultLabel.text = result;
	}
}
