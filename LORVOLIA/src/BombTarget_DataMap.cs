using System;
using System.Xml.Serialization;
using System.Xml.Schema;
using LORVOLIA.GameIndependent.Shared;
using LORVOLIA.GameIndependent.Shared.DataMapping;
using LORVOLIA.GameIndependent.Shared.Utility;

/// <summary>
/// GeneratedCode!
/// </summary>
[Serializable]
public class BombTarget_DataMap : IChallenges_DataMap
{
    /// <summary>
    /// FIRST_TEMPLATEID is 80 above BASE_TEMPLATEID (1020180 - 1020100). The constructor does not
    /// compare either one with TemplateID.
    /// </summary>
    public const int BASE_TEMPLATEID = 1020100;
    public const int FIRST_TEMPLATEID = 1020180;


    public BombTarget_DataMap()
    {
    }
    
    /// <summary>
    /// Copies all 21 entries by exact cast, overwriting every field, so the initializers only shape
    /// parameterless records. Number and bool entries throw on null or on a different stored type.
    /// String and array entries pass null through.
    /// </summary>
    public BombTarget_DataMap(BinaryDataMap obj)
    {
		m_AILevel = (int) obj["AILevel"];
		// BombCountdown, BombDamage and Duration are floats, unlike the int level and ID entries,
		// so an int stored here fails the cast rather than converting.
		m_BombCountdown = (float) obj["BombCountdown"];
		m_BombDamage = (float) obj["BombDamage"];
		m_BossAILevel = (int) obj["BossAILevel"];
		m_BossConfig = (int[]) obj["BossConfig"];
		m_BossImageID = (int) obj["BossImageID"];
		m_Bronze = (float) obj["Bronze"];
		m_BronzeUnlocks = (int[]) obj["BronzeUnlocks"];
		m_Direction = (string) obj["Direction"];
		m_Duration = (float) obj["Duration"];
		m_Gold = (float) obj["Gold"];
		m_GoldUnlocks = (int[]) obj["GoldUnlocks"];
		m_LV = (string) obj["LV"];
		m_LV_Description = (string) obj["LV_Description"];
		m_MedalsRequired = (int) obj["MedalsRequired"];
		m_NumAI = (int) obj["NumAI"];
		m_Silver = (float) obj["Silver"];
		m_SilverUnlocks = (int[]) obj["SilverUnlocks"];
		m_TargetConfigID = (int) obj["TargetConfigID"];
		m_TemplateID = (int) obj["TemplateID"];
		m_TrackID = (int) obj["TrackID"];
    }

    ~BombTarget_DataMap()
    {
    }


    private int m_AILevel;
    private float m_BombCountdown = 1f;
    private float m_BombDamage = 1f;
    private int m_BossAILevel;
    /// <summary>
    /// BossConfig stays null on a parameterless record, like the three unlock arrays.
    /// </summary>
    private int[] m_BossConfig;
    private int m_BossImageID;
    private float m_Bronze = 1f;
    private int[] m_BronzeUnlocks;
    private string m_Direction = string.Empty;
    private float m_Duration = 1f;
    private float m_Gold = 1f;
    private int[] m_GoldUnlocks;
    private string m_LV = string.Empty;
    private string m_LV_Description = string.Empty;
    private int m_MedalsRequired;
    private int m_NumAI;
    private float m_Silver = 1f;
    private int[] m_SilverUnlocks;
    private int m_TargetConfigID;
    private int m_TemplateID;
    private int m_TrackID;

	/// <summary>
	/// Returns the Parameter AILevel
	/// <para>DataType: int</para>
	/// </summary>
    public int GetAILevel()
    {
		// Getters without override (AILevel, the bomb and boss values, Duration, NumAI and
		// TargetConfigID) exist only on this class and not on the base type.
		return m_AILevel;
    }

	/// <summary>
	/// Returns the Parameter BombCountdown
	/// <para>DataType: float</para>
	/// </summary>
    public float GetBombCountdown()
    {
		return m_BombCountdown;
    }

	/// <summary>
	/// Returns the Parameter BombDamage
	/// <para>DataType: float</para>
	/// </summary>
    public float GetBombDamage()
    {
		return m_BombDamage;
    }

	/// <summary>
	/// Returns the Parameter BossAILevel
	/// <para>DataType: int</para>
	/// </summary>
    public int GetBossAILevel()
    {
		return m_BossAILevel;
    }

	/// <summary>
	/// Returns the Parameter BossConfig
	/// <para>DataType: int[]</para>
	/// </summary>
    public int[] GetBossConfig()
    {
		// Returns the stored array, not a copy. A caller's changes are seen by every later reader
		// of this record.
		return m_BossConfig;
    }

	/// <summary>
	/// Returns the Parameter BossImageID
	/// <para>DataType: int</para>
	/// </summary>
    public int GetBossImageID()
    {
		return m_BossImageID;
    }

	/// <summary>
	/// Returns the Parameter Bronze
	/// <para>DataType: float</para>
	/// </summary>
	public override float GetBronze()
    {
		return m_Bronze;
    }

	/// <summary>
	/// Returns the Parameter BronzeUnlocks
	/// <para>DataType: int[]</para>
	/// </summary>
	public override int[] GetBronzeUnlocks()
    {
		// The unlock arrays follow the same shared-array rule as BossConfig.
		return m_BronzeUnlocks;
    }

	/// <summary>
	/// Returns the Parameter Direction
	/// <para>DataType: string</para>
	/// </summary>
	public override string GetDirection()
    {
		return m_Direction;
    }

	/// <summary>
	/// Returns the Parameter Duration
	/// <para>DataType: float</para>
	/// </summary>
    public float GetDuration()
    {
		return m_Duration;
    }

	/// <summary>
	/// Returns the Parameter Gold
	/// <para>DataType: float</para>
	/// </summary>
	public override float GetGold()
    {
		return m_Gold;
    }

	/// <summary>
	/// Returns the Parameter GoldUnlocks
	/// <para>DataType: int[]</para>
	/// </summary>
	public override int[] GetGoldUnlocks()
    {
		return m_GoldUnlocks;
    }

	/// <summary>
	/// Returns the Parameter LV
	/// <para>DataType: string</para>
	/// </summary>
	public override string GetLV()
    {
		return m_LV;
    }

	/// <summary>
	/// Returns the Parameter LV_Description
	/// <para>DataType: string</para>
	/// </summary>
	public override string GetLV_Description()
    {
		return m_LV_Description;
    }

	/// <summary>
	/// Returns the Parameter MedalsRequired
	/// <para>DataType: int</para>
	/// </summary>
	public override int GetMedalsRequired()
    {
		return m_MedalsRequired;
    }

	/// <summary>
	/// Returns the Parameter NumAI
	/// <para>DataType: int</para>
	/// </summary>
    public int GetNumAI()
    {
		return m_NumAI;
    }

	/// <summary>
	/// Returns the Parameter Silver
	/// <para>DataType: float</para>
	/// </summary>
	public override float GetSilver()
    {
		return m_Silver;
    }

	/// <summary>
	/// Returns the Parameter SilverUnlocks
	/// <para>DataType: int[]</para>
	/// </summary>
	public override int[] GetSilverUnlocks()
    {
		return m_SilverUnlocks;
    }

	/// <summary>
	/// Returns the Parameter TargetConfigID
	/// <para>DataType: int</para>
	/// </summary>
    public int GetTargetConfigID()
    {
		return m_TargetConfigID;
    }

	/// <summary>
	/// Returns the Parameter TemplateID
	/// <para>DataType: int</para>
	/// </summary>
	public override int GetTemplateID()
    {
		return m_TemplateID;
    }

	/// <summary>
	/// Returns the Parameter TrackID
	/// <para>DataType: int</para>
	/// </summary>
	public override int GetTrackID()
    {
		return m_TrackID;
    }
}
