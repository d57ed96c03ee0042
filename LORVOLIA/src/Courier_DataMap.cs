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
public class Courier_DataMap : IChallenges_DataMap
{
    /// <summary>
    /// Both constants are 1013000, and neither is checked against TemplateID. In the other
    /// challenge maps shown, the first ID sits above the base.
    /// </summary>
    public const int BASE_TEMPLATEID = 1013000;
    public const int FIRST_TEMPLATEID = 1013000;


    public Courier_DataMap()
    {
    }
    
    /// <summary>
    /// Copies all 20 entries by exact cast, overwriting every field. Float entries (Bronze, Silver,
    /// Gold, Duration and the two loss rates) must hold floats, and int entries must hold ints.
    /// Null is accepted only for strings and arrays.
    /// </summary>
    public Courier_DataMap(BinaryDataMap obj)
    {
		m_AILevel = (int) obj["AILevel"];
		m_Bronze = (float) obj["Bronze"];
		m_BronzeUnlocks = (int[]) obj["BronzeUnlocks"];
		m_Direction = (string) obj["Direction"];
		m_Duration = (float) obj["Duration"];
		m_Gold = (float) obj["Gold"];
		m_GoldUnlocks = (int[]) obj["GoldUnlocks"];
		m_HideRanking = (bool) obj["HideRanking"];
		m_ItemId = (int) obj["ItemId"];
		m_LV = (string) obj["LV"];
		m_LV_Description = (string) obj["LV_Description"];
		m_MedalsRequired = (int) obj["MedalsRequired"];
		m_NumAI = (int) obj["NumAI"];
		// NumObjects and ItemId are ints, so a float stored in either entry fails the cast.
		m_NumObjects = (int) obj["NumObjects"];
		m_Silver = (float) obj["Silver"];
		m_SilverUnlocks = (int[]) obj["SilverUnlocks"];
		m_SpeedLossRate = (float) obj["SpeedLossRate"];
		m_SteerLossRate = (float) obj["SteerLossRate"];
		m_TemplateID = (int) obj["TemplateID"];
		m_TrackID = (int) obj["TrackID"];
    }

    ~Courier_DataMap()
    {
    }


    private int m_AILevel;
    private float m_Bronze = 1f;
    private int[] m_BronzeUnlocks;
    private string m_Direction = string.Empty;
    private float m_Duration = 1f;
    private float m_Gold = 1f;
    private int[] m_GoldUnlocks;
    private bool m_HideRanking;
    private int m_ItemId;
    private string m_LV = string.Empty;
    private string m_LV_Description = string.Empty;
    private int m_MedalsRequired;
    private int m_NumAI;
    private int m_NumObjects;
    private float m_Silver = 1f;
    private int[] m_SilverUnlocks;
    /// <summary>
    /// Together with SteerLossRate, this defaults to 1, so a parameterless record has both rates at
    /// 1 rather than 0.
    /// </summary>
    private float m_SpeedLossRate = 1f;
    private float m_SteerLossRate = 1f;
    private int m_TemplateID;
    private int m_TrackID;

	/// <summary>
	/// Returns the Parameter AILevel
	/// <para>DataType: int</para>
	/// </summary>
    public int GetAILevel()
    {
		// Not an override, like Duration, HideRanking, ItemId, NumAI, NumObjects and the two loss
		// rates. The base type exposes none of them.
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
		// Returns the stored array, not a copy. The gold and silver unlock getters behave the same
		// way.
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
	/// Returns the Parameter HideRanking
	/// <para>DataType: bool</para>
	/// </summary>
    public bool GetHideRanking()
    {
		return m_HideRanking;
    }

	/// <summary>
	/// Returns the Parameter ItemId
	/// <para>DataType: int</para>
	/// </summary>
    public int GetItemId()
    {
		return m_ItemId;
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
	/// Returns the Parameter NumObjects
	/// <para>DataType: int</para>
	/// </summary>
    public int GetNumObjects()
    {
		return m_NumObjects;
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
	/// Returns the Parameter SpeedLossRate
	/// <para>DataType: float</para>
	/// </summary>
    public float GetSpeedLossRate()
    {
		return m_SpeedLossRate;
    }

	/// <summary>
	/// Returns the Parameter SteerLossRate
	/// <para>DataType: float</para>
	/// </summary>
    public float GetSteerLossRate()
    {
		return m_SteerLossRate;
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
