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
public class BooleanParameters_DataMap : IGameModeParameters_DataMap
{
    /// <summary>
    /// Both constants are 1202100. The TemplateID entry is read separately and not checked against
    /// them.
    /// </summary>
    public const int BASE_TEMPLATEID = 1202100;
    public const int FIRST_TEMPLATEID = 1202100;


    public BooleanParameters_DataMap()
    {
    }
    
    /// <summary>
    /// Five of the nine entries are bools. A null or non-bool entry makes the cast throw here
    /// rather than defaulting to false.
    /// </summary>
    public BooleanParameters_DataMap(BinaryDataMap obj)
    {
		m_Default = (bool) obj["Default"];
		// DescriptionLV and LV are separate entries. A null in either replaces its string.Empty
		// initializer.
		m_DescriptionLV = (string) obj["DescriptionLV"];
		m_Hidden = (bool) obj["Hidden"];
		m_HideValue = (bool) obj["HideValue"];
		m_InArcade = (bool) obj["InArcade"];
		m_LV = (string) obj["LV"];
		m_ObjectName = (string) obj["ObjectName"];
		m_Optional = (bool) obj["Optional"];
		m_TemplateID = (int) obj["TemplateID"];
    }

    ~BooleanParameters_DataMap()
    {
    }


    /// <summary>
    /// Left false by the parameterless constructor, like every other bool here.
    /// </summary>
    private bool m_Default;
    private string m_DescriptionLV = string.Empty;
    private bool m_Hidden;
    private bool m_HideValue;
    private bool m_InArcade;
    private string m_LV = string.Empty;
    private string m_ObjectName = string.Empty;
    private bool m_Optional;
    private int m_TemplateID;

	/// <summary>
	/// Returns the Parameter Default
	/// <para>DataType: bool</para>
	/// </summary>
    public bool GetDefault()
    {
		// Default and HideValue are not overrides, so only code typed as BooleanParameters_DataMap
		// can read them.
		return m_Default;
    }

	/// <summary>
	/// Returns the Parameter DescriptionLV
	/// <para>DataType: string</para>
	/// </summary>
	public override string GetDescriptionLV()
    {
		return m_DescriptionLV;
    }

	/// <summary>
	/// Returns the Parameter Hidden
	/// <para>DataType: bool</para>
	/// </summary>
	public override bool GetHidden()
    {
		return m_Hidden;
    }

	/// <summary>
	/// Returns the Parameter HideValue
	/// <para>DataType: bool</para>
	/// </summary>
    public bool GetHideValue()
    {
		return m_HideValue;
    }

	/// <summary>
	/// Returns the Parameter InArcade
	/// <para>DataType: bool</para>
	/// </summary>
	public override bool GetInArcade()
    {
		return m_InArcade;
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
	/// Returns the Parameter ObjectName
	/// <para>DataType: string</para>
	/// </summary>
	public override string GetObjectName()
    {
		return m_ObjectName;
    }

	/// <summary>
	/// Returns the Parameter Optional
	/// <para>DataType: bool</para>
	/// </summary>
	public override bool GetOptional()
    {
		return m_Optional;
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
