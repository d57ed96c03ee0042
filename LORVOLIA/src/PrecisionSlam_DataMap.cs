/*
 * Holds one challenge record read from a BinaryDataMap. The map constructor copies twenty-three
 * keyed entries into fields, and the getters return them unchanged. It shares the entries of the
 * other challenge records: Bronze, Silver and Gold values with their unlock arrays, plus track,
 * laps, AI and boss settings. On top of these it adds Duration, HeadStart, SlamDuration, SlamSpeed
 * and TargetConfigID. Those five, like the lap, AI and boss getters, are reachable only through
 * this concrete type, not through IChallenges_DataMap.
 */
using System;
using LORVOLIA.GameIndependent.Shared;
using LORVOLIA.GameIndependent.Shared.DataMapping;

[Serializable()]
public class PrecisionSlam_DataMap : IChallenges_DataMap
{
	public PrecisionSlam_DataMap()
	{
	}
	/// <summary>
	/// Duration, HeadStart, SlamDuration and SlamSpeed are all read as int. Nothing here relates
	/// Duration to SlamDuration or rejects zero or negative values.
	/// </summary>
	public PrecisionSlam_DataMap(BinaryDataMap obj)
	{
		m_AILevel = (int)obj["AILevel"];
		m_BossAILevel = (int)obj["BossAILevel"];
		m_BossConfig = (int[])obj["BossConfig"];
		m_BossImageID = (int)obj["BossImageID"];
		m_Bronze = (float)obj["Bronze"];
		m_BronzeUnlocks = (int[])obj["BronzeUnlocks"];
		m_Direction = (string)obj["Direction"];
		m_Duration = (int)obj["Duration"];
		m_Gold = (float)obj["Gold"];
		m_GoldUnlocks = (int[])obj["GoldUnlocks"];
		m_HeadStart = (int)obj["HeadStart"];
		m_Laps = (int)obj["Laps"];
		m_LV = (string)obj["LV"];
		m_LV_Description = (string)obj["LV_Description"];
		m_MedalsRequired = (int)obj["MedalsRequired"];
		m_NumAI = (int)obj["NumAI"];
		m_Silver = (float)obj["Silver"];
		m_SilverUnlocks = (int[])obj["SilverUnlocks"];
		m_SlamDuration = (int)obj["SlamDuration"];
		m_SlamSpeed = (int)obj["SlamSpeed"];
		m_TargetConfigID = (int)obj["TargetConfigID"];
		m_TemplateID = (int)obj["TemplateID"];
		m_TrackID = (int)obj["TrackID"];
	}
	~PrecisionSlam_DataMap()
	{
	}

	// static member variables
	public const int BASE_TEMPLATEID = 1020000;
	/// <summary>
	/// FIRST_TEMPLATEID is 80 above the shared base of 1020000, the highest offset of the three
	/// challenge records.
	/// </summary>
	public const int FIRST_TEMPLATEID = 1020080;

	// private member variables
	private int m_AILevel;
	private int m_BossAILevel;
	/// <summary>
	/// Array fields stay null on an instance built with the parameterless constructor.
	/// </summary>
	private int[] m_BossConfig;
	private int m_BossImageID;
	/// <summary>
	/// Float medal values start at 1.0F until the map constructor overwrites them.
	/// </summary>
	private float m_Bronze = 1.0F;
	private int[] m_BronzeUnlocks;
	private string m_Direction = String.Empty;
	private int m_Duration;
	private float m_Gold = 1.0F;
	private int[] m_GoldUnlocks;
	private int m_HeadStart;
	private int m_Laps;
	private string m_LV = String.Empty;
	private string m_LV_Description = String.Empty;
	private int m_MedalsRequired;
	private int m_NumAI;
	private float m_Silver = 1.0F;
	private int[] m_SilverUnlocks;
	private int m_SlamDuration;
	private int m_SlamSpeed;
	/// <summary>
	/// TargetConfigID is a bare int that this class does not resolve to any other record.
	/// </summary>
	private int m_TargetConfigID;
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
	/// The array is handed out by reference, so changes made by the caller persist in this record.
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

	public int GetDuration()
	{
		return m_Duration;
	}

	public override float GetGold()
	{
		return m_Gold;
	}

	public override int[] GetGoldUnlocks()
	{
		return m_GoldUnlocks;
	}

	public int GetHeadStart()
	{
		return m_HeadStart;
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

	public override float GetSilver()
	{
		return m_Silver;
	}

	public override int[] GetSilverUnlocks()
	{
		return m_SilverUnlocks;
	}

	public int GetSlamDuration()
	{
		return m_SlamDuration;
	}

	public int GetSlamSpeed()
	{
		return m_SlamSpeed;
	}

	public int GetTargetConfigID()
	{
		return m_TargetConfigID;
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
