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
public class Booster_DataMap : IParts_DataMap
{
    /// <summary>
    /// Both constants are 30000, and nothing ties them to the TemplateID entry.
    /// </summary>
    public const int BASE_TEMPLATEID = 30000;
    public const int FIRST_TEMPLATEID = 30000;


    public Booster_DataMap()
    {
    }
    
    /// <summary>
    /// All 12 fields are overwritten here, so the 1f factor defaults hold only for the
    /// parameterless constructor. The cast does not convert between int and float, so each entry
    /// must already have its field's type.
    /// </summary>
    public Booster_DataMap(BinaryDataMap obj)
    {
		m_BodyFilter = (int) obj["BodyFilter"];
		m_BundleName = (string) obj["BundleName"];
		m_CPPUnlock = (int) obj["CPPUnlock"];
		// EnergyPerSecond and HeatPerSecond are read as int, and ForceFactor and SpeedFactor as
		// float. A stored value of 2.5 fits only the latter two.
		m_EnergyPerSecond = (int) obj["EnergyPerSecond"];
		m_ForceFactor = (float) obj["ForceFactor"];
		m_GuiImageID = (int) obj["GuiImageID"];
		m_HeatPerSecond = (int) obj["HeatPerSecond"];
		m_LV = (string) obj["LV"];
		m_Manufacturer = (int) obj["Manufacturer"];
		m_ObjectName = (string) obj["ObjectName"];
		m_SpeedFactor = (float) obj["SpeedFactor"];
		m_TemplateID = (int) obj["TemplateID"];
    }

    ~Booster_DataMap()
    {
    }


    private int m_BodyFilter;
    private string m_BundleName = string.Empty;
    private int m_CPPUnlock;
    private int m_EnergyPerSecond;
    /// <summary>
    /// ForceFactor and SpeedFactor start at 1, while energy and heat start at 0.
    /// </summary>
    private float m_ForceFactor = 1f;
    private int m_GuiImageID;
    private int m_HeatPerSecond;
    private string m_LV = string.Empty;
    private int m_Manufacturer;
    private string m_ObjectName = string.Empty;
    private float m_SpeedFactor = 1f;
    private int m_TemplateID;

	/// <summary>
	/// Returns the Parameter BodyFilter
	/// <para>DataType: int</para>
	/// </summary>
	public override int GetBodyFilter()
    {
		return m_BodyFilter;
    }

	/// <summary>
	/// Returns the Parameter BundleName
	/// <para>DataType: string</para>
	/// </summary>
	public override string GetBundleName()
    {
		return m_BundleName;
    }

	/// <summary>
	/// Returns the Parameter CPPUnlock
	/// <para>DataType: int</para>
	/// </summary>
	public override int GetCPPUnlock()
    {
		return m_CPPUnlock;
    }

	/// <summary>
	/// Returns the Parameter EnergyPerSecond
	/// <para>DataType: int</para>
	/// </summary>
    public int GetEnergyPerSecond()
    {
		// Not an override. EnergyPerSecond, ForceFactor, HeatPerSecond, Manufacturer and
		// SpeedFactor are reachable only through Booster_DataMap.
		return m_EnergyPerSecond;
    }

	/// <summary>
	/// Returns the Parameter ForceFactor
	/// <para>DataType: float</para>
	/// </summary>
    public float GetForceFactor()
    {
		return m_ForceFactor;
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
	/// Returns the Parameter HeatPerSecond
	/// <para>DataType: int</para>
	/// </summary>
    public int GetHeatPerSecond()
    {
		return m_HeatPerSecond;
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
	/// Returns the Parameter Manufacturer
	/// <para>DataType: int</para>
	/// </summary>
    public int GetManufacturer()
    {
		return m_Manufacturer;
    }

	/// <summary>
	/// Returns the Parameter ObjectName
	/// <para>DataType: string</para>
	/// </summary>
	public override string GetObjectName()
    {
		return m_ObjectName;
    }

	/// <summary>
	/// Returns the Parameter SpeedFactor
	/// <para>DataType: float</para>
	/// </summary>
    public float GetSpeedFactor()
    {
		return m_SpeedFactor;
    }

	/// <summary>
	/// Returns the Parameter TemplateID
	/// <para>DataType: int</para>
	/// </summary>
	public override int GetTemplateID()
    {
		return m_TemplateID;
    }
}
