/*
 * Holds one challenge record read from a BinaryDataMap. The map constructor copies twenty keyed
 * entries into fields, and the getters hand them back unchanged. It has Bronze, Silver and Gold
 * values with an unlock array for each, plus track, lap, AI and boss settings. Of the three
 * challenge records here, only this one also has EnergyAmount and Range. Only the override getters
 * are visible through the IChallenges_DataMap base type; the rest need this concrete type.
 */
using System;
using LORVOLIA.GameIndependent.Shared;
using LORVOLIA.GameIndependent.Shared.DataMapping;

[Serializable()]
public class Leaker_DataMap : IChallenges_DataMap
{
	public Leaker_DataMap()
	{
	}
	/// <summary>
	/// Floats are cast with (float), so under unboxing a value stored as a double, such as 0.5,
	/// throws instead of converting. Casting a null entry to int[] yields null, which the matching
	/// getter then returns as is.
	/// </summary>
	public Leaker_DataMap(BinaryDataMap obj)
	{
		m_AILevel = (int)obj["AILevel"];
		m_BossAILevel = (int)obj["BossAILevel"];
		m_BossConfig = (int[])obj["BossConfig"];
		m_BossImageID = (int)obj["BossImageID"];
		m_Bronze = (float)obj["Bronze"];
		m_BronzeUnlocks = (int[])obj["BronzeUnlocks"];
		m_Direction = (string)obj["Direction"];
		m_EnergyAmount = (float)obj["EnergyAmount"];
		m_Gold = (float)obj["Gold"];
		m_GoldUnlocks = (int[])obj["GoldUnlocks"];
		m_Laps = (int)obj["Laps"];
		m_LV = (string)obj["LV"];
		m_LV_Description = (string)obj["LV_Description"];
		m_MedalsRequired = (int)obj["MedalsRequired"];
		m_NumAI = (int)obj["NumAI"];
		m_Range = (float)obj["Range"];
		m_Silver = (float)obj["Silver"];
		m_SilverUnlocks = (int[])obj["SilverUnlocks"];
		m_TemplateID = (int)obj["TemplateID"];
		m_TrackID = (int)obj["TrackID"];
	}
	~Leaker_DataMap()
	{
	}

	// static member variables
	public const int BASE_TEMPLATEID = 1020000;
	/// <summary>
	/// FIRST_TEMPLATEID sits 60 above BASE_TEMPLATEID (1020060 − 1020000). The Multipickup and
	/// PrecisionSlam records share the same base, with offsets 9 and 80.
	/// </summary>
	public const int FIRST_TEMPLATEID = 1020060;

	// private member variables
	private int m_AILevel;
	private int m_BossAILevel;
	/// <summary>
	/// Array fields have no initializer, so they stay null on an instance built with the
	/// parameterless constructor.
	/// </summary>
	private int[] m_BossConfig;
	private int m_BossImageID;
	/// <summary>
	/// Float fields start at 1.0F rather than 0 until the map constructor overwrites them.
	/// </summary>
	private float m_Bronze = 1.0F;
	private int[] m_BronzeUnlocks;
	private string m_Direction = String.Empty;
	private float m_EnergyAmount = 1.0F;
	private float m_Gold = 1.0F;
	private int[] m_GoldUnlocks;
	private int m_Laps;
	private string m_LV = String.Empty;
	private string m_LV_Description = String.Empty;
	private int m_MedalsRequired;
	private int m_NumAI;
	private float m_Range = 1.0F;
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
	/// Array getters return the field's own reference. A caller that writes into the array
	/// therefore changes what every later call sees.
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

	/// <summary>
	/// EnergyAmount and Range are plain floats stored without any range check.
	/// </summary>
	public float GetEnergyAmount()
	{
		return m_EnergyAmount;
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

	public float GetRange()
	{
		return m_Range;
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
