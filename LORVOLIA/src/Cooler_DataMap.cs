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
public class Cooler_DataMap : IParts_DataMap
{
    /// <summary>
    /// Both constants are 40000, and neither is checked against the TemplateID entry.
    /// </summary>
    public const int BASE_TEMPLATEID = 40000;
    public const int FIRST_TEMPLATEID = 40000;


    public Cooler_DataMap()
    {
    }
    
    /// <summary>
    /// All 11 fields are overwritten here, so the 1f cooling defaults apply only to the
    /// parameterless constructor.
    /// </summary>
    public Cooler_DataMap(BinaryDataMap obj)
    {
		m_BodyFilter = (int) obj["BodyFilter"];
		m_BundleName = (string) obj["BundleName"];
		// CoolingDelay and CoolingPerSecond are floats, but MaxTemperature is an int. A float
		// stored for MaxTemperature fails its cast.
		m_CoolingDelay = (float) obj["CoolingDelay"];
		m_CoolingPerSecond = (float) obj["CoolingPerSecond"];
		m_CPPUnlock = (int) obj["CPPUnlock"];
		m_GuiImageID = (int) obj["GuiImageID"];
		m_LV = (string) obj["LV"];
		m_Manufacturer = (int) obj["Manufacturer"];
		m_MaxTemperature = (int) obj["MaxTemperature"];
		m_ObjectName = (string) obj["ObjectName"];
		m_TemplateID = (int) obj["TemplateID"];
    }

    ~Cooler_DataMap()
    {
    }


    private int m_BodyFilter;
    private string m_BundleName = string.Empty;
    private float m_CoolingDelay = 1f;
    private float m_CoolingPerSecond = 1f;
    private int m_CPPUnlock;
    private int m_GuiImageID;
    private string m_LV = string.Empty;
    private int m_Manufacturer;
    /// <summary>
    /// MaxTemperature starts at 0, not at 1 like the cooling values.
    /// </summary>
    private int m_MaxTemperature;
    private string m_ObjectName = string.Empty;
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
	/// Returns the Parameter CoolingDelay
	/// <para>DataType: float</para>
	/// </summary>
    public float GetCoolingDelay()
    {
		// CoolingDelay, CoolingPerSecond, Manufacturer and MaxTemperature are not overrides, so
		// reading them needs the concrete type.
		return m_CoolingDelay;
    }

	/// <summary>
	/// Returns the Parameter CoolingPerSecond
	/// <para>DataType: float</para>
	/// </summary>
    public float GetCoolingPerSecond()
    {
		return m_CoolingPerSecond;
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
	/// Returns the Parameter Manufacturer
	/// <para>DataType: int</para>
	/// </summary>
    public int GetManufacturer()
    {
		return m_Manufacturer;
    }

	/// <summary>
	/// Returns the Parameter MaxTemperature
	/// <para>DataType: int</para>
	/// </summary>
    public int GetMaxTemperature()
    {
		return m_MaxTemperature;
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
	/// Returns the Parameter TemplateID
	/// <para>DataType: int</para>
	/// </summary>
	public override int GetTemplateID()
    {
		return m_TemplateID;
    }
}
