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
public class Armor_DataMap : IParts_DataMap
{
    /// <summary>
    /// Both constants are 50000, and neither is checked against the TemplateID read from the map.
    /// </summary>
    public const int BASE_TEMPLATEID = 50000;
    public const int FIRST_TEMPLATEID = 50000;


    public Armor_DataMap()
    {
    }
    
    /// <summary>
    /// Every field is overwritten here, so the 1f influence defaults below apply only to records
    /// built with the parameterless constructor. A null or wrongly typed number entry makes its
    /// cast throw.
    /// </summary>
    public Armor_DataMap(BinaryDataMap obj)
    {
		m_AccelerationInfluence = (float) obj["AccelerationInfluence"];
		// ArmorValue and Mass are read as int, so a float stored in either entry fails the cast
		// instead of being rounded.
		m_ArmorValue = (int) obj["ArmorValue"];
		m_BodyFilter = (int) obj["BodyFilter"];
		m_BundleName = (string) obj["BundleName"];
		m_CPPUnlock = (int) obj["CPPUnlock"];
		m_GuiImageID = (int) obj["GuiImageID"];
		m_LV = (string) obj["LV"];
		m_Manufacturer = (int) obj["Manufacturer"];
		m_Mass = (int) obj["Mass"];
		m_ObjectName = (string) obj["ObjectName"];
		m_SlideInfluence = (float) obj["SlideInfluence"];
		m_SteerInfluence = (float) obj["SteerInfluence"];
		m_TemplateID = (int) obj["TemplateID"];
    }

    ~Armor_DataMap()
    {
    }


    /// <summary>
    /// The three influence floats start at 1, while ArmorValue, Mass and the IDs start at 0.
    /// </summary>
    private float m_AccelerationInfluence = 1f;
    private int m_ArmorValue;
    private int m_BodyFilter;
    private string m_BundleName = string.Empty;
    private int m_CPPUnlock;
    private int m_GuiImageID;
    private string m_LV = string.Empty;
    private int m_Manufacturer;
    private int m_Mass;
    private string m_ObjectName = string.Empty;
    private float m_SlideInfluence = 1f;
    private float m_SteerInfluence = 1f;
    private int m_TemplateID;

	/// <summary>
	/// Returns the Parameter AccelerationInfluence
	/// <para>DataType: float</para>
	/// </summary>
    public float GetAccelerationInfluence()
    {
		// AccelerationInfluence, ArmorValue, Manufacturer, Mass, SlideInfluence and SteerInfluence
		// are not overrides. They can be read only through Armor_DataMap itself.
		return m_AccelerationInfluence;
    }

	/// <summary>
	/// Returns the Parameter ArmorValue
	/// <para>DataType: int</para>
	/// </summary>
    public int GetArmorValue()
    {
		return m_ArmorValue;
    }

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
	/// Returns the Parameter Mass
	/// <para>DataType: int</para>
	/// </summary>
    public int GetMass()
    {
		return m_Mass;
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
	/// Returns the Parameter SlideInfluence
	/// <para>DataType: float</para>
	/// </summary>
    public float GetSlideInfluence()
    {
		return m_SlideInfluence;
    }

	/// <summary>
	/// Returns the Parameter SteerInfluence
	/// <para>DataType: float</para>
	/// </summary>
    public float GetSteerInfluence()
    {
		return m_SteerInfluence;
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
