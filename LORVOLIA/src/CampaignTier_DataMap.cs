using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Xml.Schema;
using LORVOLIA.GameIndependent.Shared;
using LORVOLIA.GameIndependent.Shared.DataMapping;
using LORVOLIA.GameIndependent.Shared.Utility;

/// <summary>
/// GeneratedCode!
/// </summary>
[Serializable]
public class CampaignTier_DataMap : ICampaignTiers_DataMap
{
    /// <summary>
    /// FIRST_TEMPLATEID is 15 above BASE_TEMPLATEID (1007015 - 1007000). Neither one is checked
    /// against TemplateID.
    /// </summary>
    public const int BASE_TEMPLATEID = 1007000;
    public const int FIRST_TEMPLATEID = 1007015;


    public CampaignTier_DataMap()
    {
    }
    
    public CampaignTier_DataMap(BinaryDataMap obj)
    {
		m_CellPrefab = (int) obj["CellPrefab"];
		// The entry must already be a Dictionary<int, int>, since another key or value type fails
		// the cast. A null entry is stored as null.
		m_Challenges = (Dictionary<System.Int32 ,System.Int32 >) obj["Challenges"];
		m_GridConfig = (int) obj["GridConfig"];
		m_LV = (string) obj["LV"];
		m_LV_Description = (string) obj["LV_Description"];
		m_TemplateID = (int) obj["TemplateID"];
		m_Unlockables = (int[]) obj["Unlockables"];
    }

    ~CampaignTier_DataMap()
    {
    }


    private int m_CellPrefab;
    private Dictionary<Int32,Int32> m_Challenges;
    private int m_GridConfig;
    private string m_LV = string.Empty;
    private string m_LV_Description = string.Empty;
    private int m_TemplateID;
    private int[] m_Unlockables;

	/// <summary>
	/// Returns the Parameter CellPrefab
	/// <para>DataType: int</para>
	/// </summary>
	public override int GetCellPrefab()
    {
		return m_CellPrefab;
    }

	/// <summary>
	/// Returns the Parameter Challenges
	/// <para>DataType: Dictionary<System.Int32 ,System.Int32 ></para>
	/// </summary>
	public override Dictionary<System.Int32 ,System.Int32 > GetChallenges()
    {
		// Returns the stored dictionary, so adding or removing entries changes this tier for every
		// caller.
		return m_Challenges;
    }

	/// <summary>
	/// Returns the Parameter GridConfig
	/// <para>DataType: int</para>
	/// </summary>
	public override int GetGridConfig()
    {
		return m_GridConfig;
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
	/// Returns the Parameter TemplateID
	/// <para>DataType: int</para>
	/// </summary>
	public override int GetTemplateID()
    {
		return m_TemplateID;
    }

	/// <summary>
	/// Returns the Parameter Unlockables
	/// <para>DataType: int[]</para>
	/// </summary>
	public override int[] GetUnlockables()
    {
		// Also returns the stored array rather than a copy.
		return m_Unlockables;
    }
}
