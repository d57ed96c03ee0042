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
public class Campaign_DataMap : ICampaigns_DataMap
{
    /// <summary>
    /// FIRST_TEMPLATEID is 3 above BASE_TEMPLATEID (1006003 - 1006000). Neither one is compared
    /// with TemplateID.
    /// </summary>
    public const int BASE_TEMPLATEID = 1006000;
    public const int FIRST_TEMPLATEID = 1006003;


    public Campaign_DataMap()
    {
    }
    
    /// <summary>
    /// Every getter in this class is an override, so the whole record is readable through the base
    /// type. Ships and Tiers stay null on a parameterless record and are stored as given here, null
    /// included.
    /// </summary>
    public Campaign_DataMap(BinaryDataMap obj)
    {
		m_CellPrefab = (int) obj["CellPrefab"];
		m_GridConfig = (int) obj["GridConfig"];
		m_GuiBGImageID = (int) obj["GuiBGImageID"];
		m_GuiImageID = (int) obj["GuiImageID"];
		m_LV = (string) obj["LV"];
		m_LV_Description = (string) obj["LV_Description"];
		m_ManufacturerID = (int) obj["ManufacturerID"];
		m_Ships = (int[]) obj["Ships"];
		m_TemplateID = (int) obj["TemplateID"];
		m_Tiers = (int[]) obj["Tiers"];
    }

    ~Campaign_DataMap()
    {
    }


    private int m_CellPrefab;
    private int m_GridConfig;
    private int m_GuiBGImageID;
    private int m_GuiImageID;
    private string m_LV = string.Empty;
    private string m_LV_Description = string.Empty;
    private int m_ManufacturerID;
    private int[] m_Ships;
    private int m_TemplateID;
    private int[] m_Tiers;

	/// <summary>
	/// Returns the Parameter CellPrefab
	/// <para>DataType: int</para>
	/// </summary>
	public override int GetCellPrefab()
    {
		return m_CellPrefab;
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
	/// Returns the Parameter GuiBGImageID
	/// <para>DataType: int</para>
	/// </summary>
	public override int GetGuiBGImageID()
    {
		return m_GuiBGImageID;
    }

	/// <summary>
	/// Returns the Parameter GuiImageID
	/// <para>DataType: int</para>
	/// </summary>
	public override int GetGuiImageID()
    {
		return m_GuiImageID;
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
	/// Returns the Parameter ManufacturerID
	/// <para>DataType: int</para>
	/// </summary>
	public override int GetManufacturerID()
    {
		return m_ManufacturerID;
    }

	/// <summary>
	/// Returns the Parameter Ships
	/// <para>DataType: int[]</para>
	/// </summary>
	public override int[] GetShips()
    {
		// Returns the stored array, not a copy, so writing into it changes the campaign for all
		// callers.
		return m_Ships;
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
	/// Returns the Parameter Tiers
	/// <para>DataType: int[]</para>
	/// </summary>
	public override int[] GetTiers()
    {
		// Follows the same shared-array rule as Ships.
		return m_Tiers;
    }
}
