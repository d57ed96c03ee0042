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
public class CellPrefab_DataMap : ICellMenus_DataMap
{
    /// <summary>
    /// Both constants are 1000000, and the constructor does not check TemplateID against them.
    /// </summary>
    public const int BASE_TEMPLATEID = 1000000;
    public const int FIRST_TEMPLATEID = 1000000;


    public CellPrefab_DataMap()
    {
    }
    
    /// <summary>
    /// A null name entry overwrites the string.Empty default with null. A null or non-int
    /// TemplateID makes the cast throw.
    /// </summary>
    public CellPrefab_DataMap(BinaryDataMap obj)
    {
		m_BundleName = (string) obj["BundleName"];
		m_ObjectName = (string) obj["ObjectName"];
		m_TemplateID = (int) obj["TemplateID"];
    }

    ~CellPrefab_DataMap()
    {
    }


    private string m_BundleName = string.Empty;
    private string m_ObjectName = string.Empty;
    private int m_TemplateID;

	/// <summary>
	/// Returns the Parameter BundleName
	/// <para>DataType: string</para>
	/// </summary>
	public override string GetBundleName()
    {
		return m_BundleName;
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
