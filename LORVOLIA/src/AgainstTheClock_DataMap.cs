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
public class AgainstTheClock_DataMap : IChallenges_DataMap
{
    /// <summary>
    /// Public constants are copied into calling code at compile time, so a changed value reaches
    /// other assemblies only after they are rebuilt.
    /// </summary>
    public const int BASE_TEMPLATEID = 1012000;
    /// <summary>
    /// FIRST_TEMPLATEID is 12 above BASE_TEMPLATEID (1012012 - 1012000). Neither constant is
    /// checked against the TemplateID read from the map.
    /// </summary>
    public const int FIRST_TEMPLATEID = 1012012;


    /// <summary>
    /// Leaves every field at its initializer: floats at 1, strings empty and unlock arrays null.
    /// </summary>
    public AgainstTheClock_DataMap()
    {
    }
    
    /// <summary>
    /// Every field is overwritten here, so the initializers below only shape records from the
    /// parameterless constructor. A number or bool entry that is null or of another type makes its
    /// cast throw. A null string or array entry is stored as null.
    /// </summary>
    public AgainstTheClock_DataMap(BinaryDataMap obj)
    {
		m_AILevel = (int) obj["AILevel"];
		m_Bronze = (float) obj["Bronze"];
		m_BronzeUnlocks = (int[]) obj["BronzeUnlocks"];
		m_Direction = (string) obj["Direction"];
		m_Gold = (float) obj["Gold"];
		m_GoldUnlocks = (int[]) obj["GoldUnlocks"];
		m_HideRanking = (bool) obj["HideRanking"];
		m_LoseInterval = (float) obj["LoseInterval"];
		m_LV = (string) obj["LV"];
		m_LV_Description = (string) obj["LV_Description"];
		m_MedalsRequired = (int) obj["MedalsRequired"];
		m_NumAI = (int) obj["NumAI"];
		m_Silver = (float) obj["Silver"];
		m_SilverUnlocks = (int[]) obj["SilverUnlocks"];
		m_TemplateID = (int) obj["TemplateID"];
		m_TrackID = (int) obj["TrackID"];
    }

    ~AgainstTheClock_DataMap()
    {
    }


    private int m_AILevel;
    private float m_Bronze = 1f;
    private int[] m_BronzeUnlocks;
    private string m_Direction = string.Empty;
    private float m_Gold = 1f;
    private int[] m_GoldUnlocks;
    private bool m_HideRanking;
    private float m_LoseInterval = 1f;
    private string m_LV = string.Empty;
    private string m_LV_Description = string.Empty;
    private int m_MedalsRequired;
    private int m_NumAI;
    private float m_Silver = 1f;
    private int[] m_SilverUnlocks;
    private int m_TemplateID;
    private int m_TrackID;

	/// <summary>
	/// Returns the Parameter AILevel
	/// <para>DataType: int</para>
	/// </summary>
    public int GetAILevel()
    {
		// Not an override, like HideRanking, LoseInterval and NumAI. Code holding only the base
		// type must cast to reach them.
		return m_AILevel;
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
		// Returns the stored array, not a copy, so writing into it changes this record for every
		// caller. The gold and silver unlock getters work the same way.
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
	/// Returns the Parameter HideRanking
	/// <para>DataType: bool</para>
	/// </summary>
    public bool GetHideRanking()
    {
		return m_HideRanking;
    }

	/// <summary>
	/// Returns the Parameter LoseInterval
	/// <para>DataType: float</para>
	/// </summary>
    public float GetLoseInterval()
    {
		return m_LoseInterval;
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
