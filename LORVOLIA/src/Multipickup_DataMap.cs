/*
 * Holds one challenge record read from a BinaryDataMap. The map constructor copies twenty keyed
 * entries into fields, and the getters return them unchanged. Its distinctive entries are Pickup1
 * and Pickup2. The rest (medal values, unlock arrays, track, laps, AI and boss settings) match the
 * other challenge records. Callers holding the IChallenges_DataMap base type see only the override
 * getters.
 */
using System;
using LORVOLIA.GameIndependent.Shared;
using LORVOLIA.GameIndependent.Shared.DataMapping;

[Serializable()]
public class Multipickup_DataMap : IChallenges_DataMap
{
	public Multipickup_DataMap()
	{
	}
	/// <summary>
	/// Each entry is unboxed to its field's exact type. For instance, Pickup1 stored as a short
	/// would throw rather than widen, if the indexer yields boxed objects.
	/// </summary>
	public Multipickup_DataMap(BinaryDataMap obj)
	{
		m_AILevel = (int)obj["AILevel"];
		m_BossAILevel = (int)obj["BossAILevel"];
		m_BossConfig = (int[])obj["BossConfig"];
		m_BossImageID = (int)obj["BossImageID"];
		m_Bronze = (float)obj["Bronze"];
		m_BronzeUnlocks = (int[])obj["BronzeUnlocks"];
		m_Direction = (string)obj["Direction"];
		m_Gold = (float)obj["Gold"];
		m_GoldUnlocks = (int[])obj["GoldUnlocks"];
		m_Laps = (int)obj["Laps"];
		m_LV = (string)obj["LV"];
		m_LV_Description = (string)obj["LV_Description"];
		m_MedalsRequired = (int)obj["MedalsRequired"];
		m_NumAI = (int)obj["NumAI"];
		m_Pickup1 = (int)obj["Pickup1"];
		m_Pickup2 = (int)obj["Pickup2"];
		m_Silver = (float)obj["Silver"];
		m_SilverUnlocks = (int[])obj["SilverUnlocks"];
		m_TemplateID = (int)obj["TemplateID"];
		m_TrackID = (int)obj["TrackID"];
	}
	~Multipickup_DataMap()
	{
	}

	// static member variables
	public const int BASE_TEMPLATEID = 1020000;
	/// <summary>
	/// FIRST_TEMPLATEID is 9 above the shared base of 1020000, the lowest offset of the three
	/// challenge records.
	/// </summary>
	public const int FIRST_TEMPLATEID = 1020009;

	// private member variables
	private int m_AILevel;
	private int m_BossAILevel;
	/// <summary>
	/// Arrays stay null with the parameterless constructor.
	/// </summary>
	private int[] m_BossConfig;
	private int m_BossImageID;
	/// <summary>
	/// Float fields start at 1.0F until the map constructor replaces them.
	/// </summary>
	private float m_Bronze = 1.0F;
	private int[] m_BronzeUnlocks;
	private string m_Direction = String.Empty;
	private float m_Gold = 1.0F;
	private int[] m_GoldUnlocks;
	private int m_Laps;
	private string m_LV = String.Empty;
	private string m_LV_Description = String.Empty;
	private int m_MedalsRequired;
	private int m_NumAI;
	private int m_Pickup1;
	private int m_Pickup2;
	private float m_Silver = 1.0F;
	private int[] m_SilverUnlocks;
	private int m_TemplateID;
	private int m_TrackID;

	// getters
	public int GetAILevel()
	{
		return m_AILevel;
	}

	public int GetBossAILevel()
	{
		return m_BossAILevel;
	}

	/// <summary>
	/// The array comes back by reference, so edits by the caller persist in this record.
	/// </summary>
	public int[] GetBossConfig()
	{
		return m_BossConfig;
	}

	public int GetBossImageID()
	{
		return m_BossImageID;
	}

	public override float GetBronze()
	{
		return m_Bronze;
	}

	public override int[] GetBronzeUnlocks()
	{
		return m_BronzeUnlocks;
	}

	public override string GetDirection()
	{
		return m_Direction;
	}

	public override float GetGold()
	{
		return m_Gold;
	}

	public override int[] GetGoldUnlocks()
	{
		return m_GoldUnlocks;
	}

	public int GetLaps()
	{
		return m_Laps;
	}

	public override string GetLV()
	{
		return m_LV;
	}

	public override string GetLV_Description()
	{
		return m_LV_Description;
	}

	public override int GetMedalsRequired()
	{
		return m_MedalsRequired;
	}

	public int GetNumAI()
	{
		return m_NumAI;
	}

	/// <summary>
	/// Pickup1 and Pickup2 are bare ints; this class neither checks them nor resolves them to other
	/// records.
	/// </summary>
	public int GetPickup1()
	{
		return m_Pickup1;
	}

	public int GetPickup2()
	{
		return m_Pickup2;
	}

	public override float GetSilver()
	{
		return m_Silver;
	}

	public override int[] GetSilverUnlocks()
	{
		return m_SilverUnlocks;
	}

	public override int GetTemplateID()
	{
		return m_TemplateID;
	}

	public override int GetTrackID()
	{
		return m_TrackID;
	}

}
