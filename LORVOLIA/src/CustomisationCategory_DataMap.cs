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
public class CustomisationCategory_DataMap : ICustomizationCategories_DataMap
{
    /// <summary>
    /// Both constants are 2000100, and the constructor never compares them with TemplateID.
    /// </summary>
    public const int BASE_TEMPLATEID = 2000100;
    public const int FIRST_TEMPLATEID = 2000100;


    public CustomisationCategory_DataMap()
    {
    }
    
    /// <summary>
    /// Five of the seven entries are strings, and a null entry replaces its string.Empty default.
    /// Only GuiImageID and TemplateID throw on a null or non-int entry.
    /// </summary>
    public CustomisationCategory_DataMap(BinaryDataMap obj)
    {
		m_BundleName = (string) obj["BundleName"];
		m_GuiImageID = (int) obj["GuiImageID"];
		m_LV = (string) obj["LV"];
		m_LV_Description = (string) obj["LV_Description"];
		m_ObjectName = (string) obj["ObjectName"];
		m_TemplateID = (int) obj["TemplateID"];
		m_TypeName = (string) obj["TypeName"];
    }

    ~CustomisationCategory_DataMap()
    {
    }


    private string m_BundleName = string.Empty;
    private int m_GuiImageID;
    private string m_LV = string.Empty;
    private string m_LV_Description = string.Empty;
    private string m_ObjectName = string.Empty;
    private int m_TemplateID;
    private string m_TypeName = string.Empty;

	/// <summary>
	/// Returns the Parameter BundleName
	/// <para>DataType: string</para>
	/// </summary>
	public override string GetBundleName()
    {
		return m_BundleName;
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
	/// Returns the Parameter TypeName
	/// <para>DataType: string</para>
	/// </summary>
	public override string GetTypeName()
    {
		// Every getter here is an override, so the full record is readable through the base type.
		return m_TypeName;
    }
}
