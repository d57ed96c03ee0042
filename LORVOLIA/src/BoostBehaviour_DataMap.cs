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
public class BoostBehaviour_DataMap : IAI_DataMap
{
    /// <summary>
    /// Both constants are 300100, and neither is compared with the TemplateID read from the map.
    /// </summary>
    public const int BASE_TEMPLATEID = 300100;
    public const int FIRST_TEMPLATEID = 300100;


    public BoostBehaviour_DataMap()
    {
    }
    
    /// <summary>
    /// Every entry here is a string or an int. Strings accept null from the map. Ints throw on null
    /// or on any other stored type.
    /// </summary>
    public BoostBehaviour_DataMap(BinaryDataMap obj)
    {
		m_BundleName = (string) obj["BundleName"];
		m_DefaultObject = (string) obj["DefaultObject"];
		m_FrontDistance = (int) obj["FrontDistance"];
		m_LV = (string) obj["LV"];
		m_Name = (string) obj["Name"];
		m_ObjectName = (string) obj["ObjectName"];
		m_TemplateID = (int) obj["TemplateID"];
		// UsageProbability and UsageTime are ints, so fractional values cannot be stored in them.
		m_UsageProbability = (int) obj["UsageProbability"];
		m_UsageTime = (int) obj["UsageTime"];
    }

    ~BoostBehaviour_DataMap()
    {
    }


    private string m_BundleName = string.Empty;
    private string m_DefaultObject = string.Empty;
    private int m_FrontDistance;
    private string m_LV = string.Empty;
    private string m_Name = string.Empty;
    private string m_ObjectName = string.Empty;
    private int m_TemplateID;
    private int m_UsageProbability;
    private int m_UsageTime;

	/// <summary>
	/// Returns the Parameter BundleName
	/// <para>DataType: string</para>
	/// </summary>
	public override string GetBundleName()
    {
		return m_BundleName;
    }

	/// <summary>
	/// Returns the Parameter DefaultObject
	/// <para>DataType: string</para>
	/// </summary>
	public override string GetDefaultObject()
    {
		return m_DefaultObject;
    }

	/// <summary>
	/// Returns the Parameter FrontDistance
	/// <para>DataType: int</para>
	/// </summary>
    public int GetFrontDistance()
    {
		// FrontDistance, Name, UsageProbability and UsageTime are not overrides, so code holding
		// only the base type cannot see them.
		return m_FrontDistance;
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
	/// Returns the Parameter Name
	/// <para>DataType: string</para>
	/// </summary>
    public string GetName()
    {
		return m_Name;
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

	/// <summary>
	/// Returns the Parameter UsageProbability
	/// <para>DataType: int</para>
	/// </summary>
    public int GetUsageProbability()
    {
		return m_UsageProbability;
    }

	/// <summary>
	/// Returns the Parameter UsageTime
	/// <para>DataType: int</para>
	/// </summary>
    public int GetUsageTime()
    {
		return m_UsageTime;
    }
}
